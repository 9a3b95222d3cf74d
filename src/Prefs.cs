/*
 * Writes a string to PlayerPrefs and saves at once, putting the value on disk immediately.
 */
using UnityEngine;

public static class Prefs
{
	public static void Set(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
		PlayerPrefs.Save();
	}
}
