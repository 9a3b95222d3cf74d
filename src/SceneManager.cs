/*
 * Gives the name of the currently loaded scene through Application.loadedLevelName.
 */
using UnityEngine;

public static class SceneManager
{
	public static string CurrentScene
	{
		get { return Application.loadedLevelName; }
	}
}
