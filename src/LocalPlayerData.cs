/*
 * Prefixes every key with the stored user name and a dot, so each account's settings sit side by
 * side in PlayerPrefs. SetCurrentUser should run before any reads or writes, because UserKey reads
 * the name again on every call.
 */
using UnityEngine;

/// <summary>
/// Per-user settings over PlayerPrefs: each key is stored under the current user's name, which
/// itself is kept across runs.
/// </summary>
public static class LocalPlayerData
{
	private const string currentUserKey = "CurrentUser";

	/// <summary>
	/// Held in memory only, unlike the user name, so it starts empty each run.
	/// </summary>
	public static string CurrentZoneName = string.Empty;

	public static string CurrentUserName
	{
		get
		{
			return PlayerPrefs.GetString(currentUserKey, string.Empty);
		}
	}

	public static void SetCurrentUser(string userName)
	{
		PlayerPrefs.SetString(currentUserKey, userName);
	}

	private static string UserKey(string key)
	{
		// Example: user "ann" and key "sound" give the stored key "ann.sound".
		return CurrentUserName + "." + key;
	}

	public static string GetString(string key, string defaultValue)
	{
		return PlayerPrefs.GetString(UserKey(key), defaultValue);
	}

	public static void SetString(string key, string value)
	{
		PlayerPrefs.SetString(UserKey(key), value);
	}

	public static bool GetBool(string key, bool defaultValue)
	{
		// Bools are kept as 0 or 1 ints, and any nonzero value reads as true.
		return PlayerPrefs.GetInt(UserKey(key), defaultValue ? 1 : 0) != 0;
	}

	public static void SetBool(string key, bool value)
	{
		PlayerPrefs.SetInt(UserKey(key), value ? 1 : 0);
	}

	public static void DeleteKey(string key)
	{
		PlayerPrefs.DeleteKey(UserKey(key));
	}

	/// <summary>
	/// Writes may not reach disk until this is called.
	/// </summary>
	public static void SaveToDisk()
	{
		PlayerPrefs.Save();
	}
}
