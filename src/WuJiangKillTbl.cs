/*
 * Static lookups into the resource table named by tblName, keyed by a level's string form,
 * returning that row's title, icon, colour and needCount columns.
 */
using UnityEngine;

public sealed class WuJiangKillTbl
{
    public const string tblName = "wujiangkill";

    public const string level = "level";
    public const string title = "title";
    public const string color = "color";
    public const string icon = "icon";

    public const string r = "r";
    public const string g = "g";
    public const string b = "b";

    public const string needCount = "needCount";

    /// <summary>
    /// With withColor the title is wrapped in colour tags from the row's color column, e.g. color
    /// ff0000 and title X give [ff0000]X[-].
    /// </summary>
    public static string getTitle(int level, bool withColor = false)
    {
        string retStr = ResTableFullNameWrapper.GetItem(tblName, level.ToString(), title);
        if (withColor) {
            string colorStr = ResTableFullNameWrapper.GetItem(tblName, level.ToString(), color);
            return string.Format("[{0}]{1}[-]", colorStr, retStr);
        }
        return retStr;
    }

    /// <summary>
    /// Reads r, g and b as 0–255 strings and divides each by 255, so 255,128,0 gives about (1, 0.5,
    /// 0); float.Parse throws on a non-numeric cell.
    /// </summary>
    public static Color GetColor(int level)
    {
        IResTable table = ResTableContainer.jgv("wujiangkill");
        string[] text = table.GetRow(level.ToString(), new string[]
            {
            "r",
            "g",
            "b",
            });
        return new Color(float.Parse(text[0]) / 255f, float.Parse(text[1]) / 255f, float.Parse(text[2]) / 255f);
    }

    public static string getIcon(int level)
    {
        return ResTableFullNameWrapper.GetItem(tblName, level.ToString(), icon);
    }

    public static int getNeedCount(int level)
    {
        return ResTableFullNameWrapper.GetIntItem(tblName, level.ToString(), needCount);
    }
}
