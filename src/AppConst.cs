/// <summary>
/// Holds three buff constants and P, which reads name's "value" from the "param" table as an int
/// and returns defaultValue when the table or text is absent or empty.
/// </summary>
public static class AppConst
{
	public const int BUFF_MO_HURT = 1;
	public const int BUFF_MO_HP = 2;
	public const int BUFF_MO_COOL = 3;

	public static int P(string name, int defaultValue)
	{
		IResTable tbl = ResTableContainer.GetTable("param");
		string val = tbl == null ? null : tbl.Get(name, "value");
		return string.IsNullOrEmpty(val) ? defaultValue : int.Parse(val);
	}
}
