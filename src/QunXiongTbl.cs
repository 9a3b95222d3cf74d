/// <summary>
/// Names the qunxiong resource table and its columns, and builds row keys from ids. For example,
/// GetDaGuanKey(2) gives "qunxiong_2" and GetXiaoGuanKey(2, 5) gives "qunxiong_2_5". The UI classes
/// pass these keys to the table's Get and GetRow.
/// </summary>
public sealed class QunXiongTbl
{
	public const string QunXiong_tbl = "qunxiong";
	public const string QunXiong_id = "id";
	public const string QunXiong_title = "title";
	public const string QunXiong_titleLock = "titlelock";
	public const string QunXiong_daguandesp1 = "daguandesp1";
	public const string QunXiong_daguandesp2 = "daguandesp2";
	public const string QunXiong_desp = "desp";
	public const string QunXiong_country = "country";
	public const string QunXiong_disablecountry = "disablecountry";
	public const string QunXiong_icon = "icon";
	public const string QunXiong_disableicon = "disableicon";

	public static string GetDaGuanKey(int daguan)
	{
		return "qunxiong_" + daguan;
	}

	public static string GetXiaoGuanKey(int daguan, int xiaoGuan)
	{
		return "qunxiong_" + daguan + "_" + xiaoGuan;
	}
}
