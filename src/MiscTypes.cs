/// <summary>
/// Assorted enums, integer constant classes and the INewGuideHelper interface. EmailType gives two
/// names to each of its two values.
/// </summary>
public enum EMoWangBuffType
{
	None = 0,
	Attack = 1,
	Life = 2,
}

/// <summary>
/// Has the same values as EMoWangBuffType but is a distinct type, so converting between them needs
/// an explicit cast.
/// </summary>
public enum EXianRenBuffType
{
	None = 0,
	Attack = 1,
	Life = 2,
}

public enum EmailType
{
	GONGGAO = 1,
	JIANGLI = 2,
	Announce = GONGGAO,
	Reward = JIANGLI,
}

public static class EnterSelectWuJiangFrom
{
	public const int None = 0;
	public const int Left = 1;
	public const int Right = 2;
}

public interface INewGuideHelper
{
	bool checkUnlock(int index, int unlockLevel, int unLockLevelId);
}

public enum LanguageCode
{
	hans = 0,
	hant = 1,
	unknown = 2,
}

public enum LightmapTime
{
	Day = 0,
	Night = 1,
	None = 2,
}

/// <summary>
/// Months are zero-based here, Jan 0 to Dec 11, unlike the one-based DateTime.Month.
/// </summary>
public enum Month
{
	Jan = 0,
	Feb = 1,
	Mar = 2,
	Apr = 3,
	May = 4,
	Jun = 5,
	Jul = 6,
	Aug = 7,
	Sep = 8,
	Oct = 9,
	Nov = 10,
	Dec = 11,
}

/// <summary>
/// The values are signed: hide is 225 and show is -221.
/// </summary>
internal enum RightWindowXPos
{
	hide = 225,
	show = -221,
}

public enum StretchType
{
	stretch_all = 0,
	stretch_horz = 1,
	stretch_vert = 2,
	Stretch_sameScale = 3,
}

public enum UpdateState
{
	CheckResource = 0,
	Update = 1,
	unZip = 2,
}

public static class WuJiangSelectedState
{
	/// <summary>
	/// NotSelected is -1, below the zero-based post indices.
	/// </summary>
	public const int NotSelected = -1;
	public const int FirstPost = 0;
	public const int SecondPost = 1;
}
