/*
 * Holds the table name and column keys used to read card gift rows.
 */
using ProtoBuf;

public sealed class CardGiftTbl {
	public const string tblName = "cardgiftrewards";
	public const string id = "id";
	public const string name = "name";
	public const string count = "count";
	public const string desc = "desc";
}
