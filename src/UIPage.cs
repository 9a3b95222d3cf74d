
/// <summary>
/// Prefab names of windows and list items; ToString() gives the name.
/// </summary>
public enum UIPage
{
	ui_win_destinyunlock,
	ui_item_destiny,
	ui_item_dropguide,
}
