/*
 * Static lookups into the "legionboss" resource table, keyed by a row id. The UI builds that id by
 * appending the boss level to the bossId.
 */
using UnityEngine;

public sealed class LegionBossTbl
{
	public const string tblName = "legionboss";

	public static string getTitle(string id)
	{
		return ResTableFullNameWrapper.GetItem("legionboss", id, "title");
	}

	public static int getStar(string id)
	{
		return ResTableFullNameWrapper.GetIntItem("legionboss", id, "star");
	}

	public static int getBreakLevel(string id)
	{
		return ResTableFullNameWrapper.GetIntItem("legionboss", id, "breakLevel");
	}

	public static int getLevel(string id)
	{
		return ResTableFullNameWrapper.GetIntItem("legionboss", id, "level");
	}

	public static Vector3 getSize(string id)
	{
		// Parses with the invariant culture so a decimal point reads the same in every locale,
		// then applies the value uniformly on all three axes.
		float num = float.Parse(ResTableFullNameWrapper.GetItem("legionboss", id, "size"), System.Globalization.CultureInfo.InvariantCulture);
		return new Vector3(num, num, num);
	}
}
