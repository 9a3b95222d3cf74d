using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Test script: Start launches nothing, so none of these coroutines run unless started elsewhere.
/// Update and LateUpdate log every frame.
/// </summary>
public sealed  class testCoroutine : MonoBehaviour {
	#region RunningUpdate

	class Info
	{
		public bool running;
	}

	Info info;

	void Start()
	{
	}

	/// <summary>
	/// Checks the flag once per frame, so clearing running ends the loop on the next resume.
	/// </summary>
	IEnumerator CoroutineX(Info info)
	{
		while( info.running )
		{
			Debug.Log("runningX");
			yield return null;
		}
	}
    void Update()
    {
        Debug.Log("update");
    }
    void LateUpdate()
    {
        Debug.Log("LateUpdate");
    }
	#endregion

	#region NestedRun

	IEnumerator CoroutineC()
	{
		Debug.Log("I'm CoroutineC. 1");
		yield return null; // Wait for the next frame

		Debug.Log("I'm CoroutineC. 2");
		yield return null; // Wait for the next frame

		Debug.Log("I'm CoroutineC. 3");
	}

	IEnumerator CoroutineA()
	{
		Debug.Log("I'm CoroutineA. 1");
		yield return null; // Wait for the next frame

		Debug.Log("I'm CoroutineA. 2");
		// A ends only after B has finished, one frame after B's log.
		yield return StartCoroutine(CoroutineB()); // Wait until the coroutine B is finished
	}

	IEnumerator CoroutineB()
	{
		Debug.Log("I'm CoroutineB.");
		yield return null; // Wait for the next frame
	}

	IEnumerator CoroutineD()
	{
		// E logs first; D logs once E has completed.
		yield return this.StartCoroutine (this.CoroutineE ());

		Debug.Log("I'm CoroutineD");
	}
	
	IEnumerator CoroutineE()
	{
		Debug.Log("I'm CoroutineE");

		yield return null;
	}

	IEnumerator Forever()
	{
		// Never ends by itself; it runs until stopped or its object is deactivated or destroyed.
		while (true)
		{
			Debug.Log("Forever");
			yield return null;
		}
	}

	#endregion
}
