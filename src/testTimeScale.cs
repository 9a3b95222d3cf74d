/*
 * Logs the time elapsed between successive calls of Update, LateUpdate, FixedUpdate and a
 * coroutine that resumes each frame, after Start has set Time.timeScale to zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public sealed class testTimeScale : MonoBehaviour
{
	private float updateTime;
	private float coroutineTime;
	private float fixedUpdateTime;
	private float lateUpdateTime;

	void Start()
	{
		// At timeScale zero Time.time stops advancing, so later deltas log zero and FixedUpdate
		// stops being called.
		Time.timeScale = 0;
		StartCoroutine(CoroutineA());
	}
	
	void Update () 
	{
		float time = Time.time;
		// The field starts at 0, so the first log shows Time.time itself.
		float deltaTime = time - this.updateTime;
		Debug.Log("Update: " + deltaTime + "sec");
		this.updateTime = time;
	}
	
	//使用yield return null则Update之后执行，使用yield return new WaitForEndOfFrame();则LateUpdate之后执行,使用yield return new WaitForFixedUpdate()则FixedUpdate之后执行。
	IEnumerator CoroutineA()
	{
		while (true)
		{
			float time = Time.time;
			float deltaTime = time - this.coroutineTime;
			Debug.Log("CoroutineA: " + deltaTime + "sec");
			this.coroutineTime = time;
			yield return null;
		}
	}
	void FixedUpdate()
	{
		float time = Time.time;
		float deltaTime = time - this.fixedUpdateTime;
		Debug.Log("FixedUpdate: " + deltaTime + "sec");
		this.fixedUpdateTime = time;
	}
	void LateUpdate()
	{
		float time = Time.time;
		float deltaTime = time - this.lateUpdateTime;
		Debug.Log("LateUpdate: " + deltaTime + "sec");
		this.lateUpdateTime = time;
	}
}
