/*
 * Keeps one cached effect spanning two soldiers each frame until end returns true, then hands it
 * back to ObjectCache. Connect starts Link as a coroutine hosted by the from soldier, so its life
 * follows that component. Link checks end before each frame, so an end already true recycles the
 * effect at once.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Stretches an effect between two soldiers, at height above their feet, until end says so.
/// </summary>
public static class FXConnector
{
	public static void Connect(string fxName, Soldier from, Soldier to, float height, Func<bool> end)
	{
		from.StartCoroutine(Link(fxName, from, to, height, end));
	}

	private static IEnumerator Link(string fxName, Soldier from, Soldier to, float height, Func<bool> end)
	{
		GameObject fx = SingletonBehaviour<ObjectCache>.instance.CreateObject(fxName, true) as GameObject;
		while (!end())
		{
			Vector3 a = from.transform.position + Vector3.up * height;
			Vector3 b = to.transform.position + Vector3.up * height;
			fx.transform.position = (a + b) * 0.5f;
			if (b != a)
			{
				fx.transform.rotation = Quaternion.LookRotation(b - a);
			}
			// The z scale equals the distance between the two points, so for a at (0,1,0) and b at
			// (3,1,4) the effect sits at (1.5,1,2) with z scale 5.
			fx.transform.localScale = new Vector3(1f, 1f, (b - a).magnitude);
			yield return null;
		}
		SingletonBehaviour<ObjectCache>.instance.Recycle(fx);
	}
}
