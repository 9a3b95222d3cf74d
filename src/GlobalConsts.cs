public static class GlobalConsts
{
	/// <summary>
	/// Skills may aim by themselves where the level allows it.
	/// </summary>
	public static bool AutoHitGuideEnabled = true;
}
