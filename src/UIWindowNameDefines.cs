
/// <summary>
/// Window prefab names; UIController attaches the manager named after the part behind "ui_win_".
/// </summary>
public static class UIWindowNameDefines
{
	public const string wujiangDetail = "ui_win_wujiangdetail";
	public const string legion = "ui_win_legion";
	public const string addLegion = "ui_win_addLegion";
}
