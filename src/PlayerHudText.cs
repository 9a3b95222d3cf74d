
/// <summary>
/// Holds the two types that the HUD text files alias as ObjType and DebugOption; no value of
/// either is used.
/// </summary>
public static class PlayerHudText
{
	public enum ObjType
	{
	}

	public enum DebugOption
	{
	}
}
