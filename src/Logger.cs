/// <summary>
/// Thin wrappers over the Unity console; Debug and Info both go to Debug.Log, and only Error uses
/// Debug.LogError.
/// </summary>
public static class Logger
{
	public static void Debug(string message)
	{
		UnityEngine.Debug.Log(message);
	}

	public static void Info(string message)
	{
		UnityEngine.Debug.Log(message);
	}

	public static void Error(string message)
	{
		UnityEngine.Debug.LogError(message);
	}
}
