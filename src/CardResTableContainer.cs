
public static class CardResTableContainer
{
	public const string tblName = "card";

	/// <summary>
	/// The row of the card table under id, or null when the table or the row is missing.
	/// </summary>
	public static CardResTable GetTable(string id)
	{
		IResTable tbl = ResTableContainer.GetResTable(tblName);
		if (tbl == null || string.IsNullOrEmpty(id) || !tbl.HasKey(id))
		{
			return null;
		}
		CardResTable row = new CardResTable();
		row.dialogSound = tbl.Get(id, "dialogSound");
		return row;
	}
}
