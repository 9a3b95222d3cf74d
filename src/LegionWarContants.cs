/// <summary>
/// Holds a single compile-time integer constant, PVP_TYPE, equal to 1.
/// </summary>
public static class LegionWarContants
{
	public const int PVP_TYPE = 1;
}
