/// <summary>
/// Static lookups into the "pvepassreward" resource table. Each method uses the levelId, converted
/// to a string, as the row key and reads one column: star and color as integers, desc and itemId as
/// strings.
/// </summary>
public sealed class PassRewardTbl
{
	public const string tblName = "pvepassreward";

	public const string star = "star";

	public const string color = "color";

	public const string desc = "desc";

	public static int getStar(int levelId)
	{
		return ResTableFullNameWrapper.GetIntItem("pvepassreward", levelId.ToString(), "star");
	}

	public static int getColor(int levelId)
	{
		return ResTableFullNameWrapper.GetIntItem("pvepassreward", levelId.ToString(), "color");
	}

	public static string getDesc(int levelId)
	{
		return ResTableFullNameWrapper.GetItem("pvepassreward", levelId.ToString(), "desc");
	}

	public static string getItemId(int levelId)
	{
		return ResTableFullNameWrapper.GetItem("pvepassreward", levelId.ToString(), "itemId");
	}
}
