/// <summary>
/// Holds the names of the zhanhun experience and add-value tables, plus five colour name strings
/// used as constants.
/// </summary>
public sealed class ZhanHunExpTbl {
	public const string ExpTblName = "zhanhun";
	public const string AddValueTblName = "zhanhunadd";
	
	public const string white = "white";
	public const string green = "green";
	public const string blue = "blue";
	public const string purple = "purple";
	public const string orange = "orange";
}
