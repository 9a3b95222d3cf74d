/// <summary>
/// Returns the unlockVipLevel integer stored for a wuJiangCount, using the count as text for the
/// row key.
/// </summary>
public sealed class ExploreWuJiangCountTbl
{
	public const string tblName = "explorewujiangcount";

	public const string wuJiangCount = "wuJiangCount";

	public const string unlockVipLevel = "unlockVipLevel";

	public static int getUnlockVip(int wuJiangCount)
	{
		return ResTableFullNameWrapper.GetIntItem("explorewujiangcount", wuJiangCount.ToString(), "unlockVipLevel");
	}
}
