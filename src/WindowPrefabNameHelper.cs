
/// <summary>
/// Battle-end window prefab names; UIController attaches the manager named after the part behind
/// "ui_win_".
/// </summary>
public static class WindowPrefabNameHelper
{
	public const string BATTLE_END = "ui_win_pvpbattleend";
	public const string PVP_BATTLE_END = "ui_win_pvpbattleend";
	public const string HUBAO_BATTLE_END = "ui_win_hubaobattleend";
	public const string TONGTIAN_BATTLE_END = "ui_win_tongtianbattleend";
}
