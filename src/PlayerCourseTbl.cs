/// <summary>
/// Holds the playerCourse table name and its column names as constants for lookups.
/// </summary>
public sealed class PlayerCourseTbl
{
    public const string tblName = "playerCourse";
    public const string levelId = "levelId";
    public const string level = "level";
    public const string desp = "desp";
    public const string atlas = "atlas";
    public const string icon = "icon";
}
