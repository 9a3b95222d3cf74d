/*
 * A single shared instance whose OnLoadComplete only logs that the main city has loaded.
 */
using UnityEngine;

public sealed class NativeBridge
{
	public static readonly NativeBridge instance = new NativeBridge();

	public void OnLoadComplete()
	{
		Debug.Log("NativeBridge: main city loaded");
	}
}
