/// <summary>
/// Reads row daguanId of the pve_daguanjiangli table as strings: column "item" or "desc" plus
/// itemNum (itemNum 2 gives "item2"), or the "money" column.
/// </summary>
public sealed class PVEDaguanJiangLiTbl
{
	public const string tblName = "pve_daguanjiangli";

	public static string getItemName(int daguanId, int itemNum)
	{
		return ResTableFullNameWrapper.GetItem(tblName, daguanId.ToString(), "item" + itemNum);
	}

	public static string getDesc(int daguanId, int itemNum)
	{
		return ResTableFullNameWrapper.GetItem(tblName, daguanId.ToString(), "desc" + itemNum);
	}

	public static string getMoney(int daguanId)
	{
		return ResTableFullNameWrapper.GetItem(tblName, daguanId.ToString(), "money");
	}
}
