
/// <summary>
/// Rank kinds the single-rank window is opened with; the window asks the server with them as a
/// RankType.
/// </summary>
public static class ERankDialogType
{
	public const int MOWANG = RankType.MoWang;
	public const int XIANREN = RankType.XianRen;
}
