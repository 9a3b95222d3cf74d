/*
 * Reads integer coordinates from the "explorecity" table, keyed by city name, for both the map
 * position and the wujiang position.
 */
using UnityEngine;

public sealed class ExploreCityTbl
{
	public const string tblName = "explorecity";

	public const string city = "city";

	public const string mapX = "mapX";

	public const string mapY = "mapY";

	public const string wujiangX = "wujiangX";

	public const string wujiangY = "wujiangY";

	public static Vector3 getMapPos(string city)
	{
		// These lookups use string literals rather than the constants above, so renaming a
		// constant does not change the columns read.
		int intItem = ResTableFullNameWrapper.GetIntItem("explorecity", city, "mapX");
		int intItem2 = ResTableFullNameWrapper.GetIntItem("explorecity", city, "mapY");
		// The two-argument Vector3 constructor leaves z at 0, so mapX 120 and mapY -40 give (120,
		// -40, 0).
		return new Vector3((float)intItem, (float)intItem2);
	}

	public static Vector3 getWuJiangPos(string city)
	{
		int intItem = ResTableFullNameWrapper.GetIntItem("explorecity", city, "wujiangX");
		int intItem2 = ResTableFullNameWrapper.GetIntItem("explorecity", city, "wujiangY");
		return new Vector3((float)intItem, (float)intItem2);
	}
}
