/// <summary>
/// Central string constant naming the pay panel, so callers share one spelling.
/// </summary>
public static class UIPanelName
{
	public const string PayPanel = "ui_win_pay";
}
