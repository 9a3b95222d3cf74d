
public static class TopWindow
{
	/// <summary>
	/// Screens a window may have been opened from.
	/// </summary>
	public enum View
	{
		horse,
		wujiangDetail,
	}

	public static string WindowName(View view)
	{
		switch (view)
		{
			case View.horse: return "ui_win_horsepackage";
			default: return "ui_win_wujiangdetail";
		}
	}
}
