/// <summary>
/// Static lookups into the "exploregrade" table, where the grade number turned into text is the row
/// key, so grade 3 reads row "3". Hour and unlock level are read as integers, while title and logo
/// are returned as strings.
/// </summary>
public sealed class ExploreGradeTbl
{
	public const string tblName = "exploregrade";

	public const string grade = "grade";

	public const string hour = "hour";

	public const string unlockLevel = "unlockLevel";

	public const string title = "title";

	public const string logo = "logo";

	public static int getHour(int grade)
	{
		return ResTableFullNameWrapper.GetIntItem("exploregrade", grade.ToString(), "hour");
	}

	public static int getUnlockLevel(int grade)
	{
		return ResTableFullNameWrapper.GetIntItem("exploregrade", grade.ToString(), "unlockLevel");
	}

	public static string getTitle(int grade)
	{
		return ResTableFullNameWrapper.GetItem("exploregrade", grade.ToString(), "title");
	}

	public static string getLogo(int grade)
	{
		return ResTableFullNameWrapper.GetItem("exploregrade", grade.ToString(), "logo");
	}
}
