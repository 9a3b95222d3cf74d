/*
 * Thin static wrappers over PlayerPrefs that use keys exactly as given and return defaults for
 * missing keys; nothing is scoped per user.
 */
using UnityEngine;

/// <summary>
/// Device-wide settings over PlayerPrefs; bools are kept as 0/1.
/// </summary>
public static class LocalPrefs
{
	public static string GetString(string key, string defaultValue = null)
	{
		// The HasKey check lets a null default come back for a missing key, where
		// PlayerPrefs.GetString alone gives an empty string.
		return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key) : defaultValue;
	}

	public static void SetString(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
	}

	public static bool GetBool(string key, bool defaultValue = false)
	{
		// Any stored nonzero int reads as true.
		return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
	}

	public static void SetBool(string key, bool value)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}

	public static int GetInt(string key, int defaultValue = 0)
	{
		return PlayerPrefs.GetInt(key, defaultValue);
	}

	public static void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
	}

	public static void SaveToDisk()
	{
		PlayerPrefs.Save();
	}
}
