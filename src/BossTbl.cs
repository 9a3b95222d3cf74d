/// <summary>
/// Table and column names of the "boss" resource table, used as lookup keys such as title and icon.
/// </summary>
public sealed class BossTbl
{
	public const string tblName = "boss";
	public const string id = "id";
	public const string title = "title";
	public const string icon = "icon";
	public const string bossname = "bossname";
	public const string weapon = "weapon";
	public const string assistWeapon = "assistWeapon";
	public const string weapontype = "weapontype";
	public const string havefx = "havefx";
	public const string positionz = "positionz";
	public const string scale = "scale";

}
