/*
 * Reads per-tech display and stat values from the legiontech resource table, keyed by tech type
 * string and column name. BindIcon loads an atlas and applies it to a sprite.
 */
using UnityEngine;

public sealed class LegionTechTbl
{
    public const string tblName = "legiontech";
    public const string Token_Key = "item_xiaohao_lingpaiyanjiu";

    public static void BindIcon(UISprite icon, string techType)
    {
        string atlasName = ResTableFullNameWrapper.GetItem(tblName, techType, "atlas");
        string iconName = ResTableFullNameWrapper.GetItem(tblName, techType, "icon");
        // The atlas arrives through a callback, so the icon's atlas and sprite name are set only
        // once loading completes, not when BindIcon returns.
        SingletonBehaviour<AtlasManager>.instance.LoadAtlas(atlasName, delegate (UIAtlas atlas)
        {
            icon.atlas = atlas;
            icon.spriteName = iconName;
        });
    }

    public static int getFrame(string techType)
    {
        return ResTableFullNameWrapper.GetIntItem(tblName, techType, "frame");
    }

    public static string getUpIcon(string techType)
    {
        return ResTableFullNameWrapper.GetItem(tblName, techType, "upicon");
    }

    public static string getTechName(string techType)
    {
        return ResTableFullNameWrapper.GetItem(tblName, techType, "techname");
    }

    public static string getDesc(string techType)
    {
        return ResTableFullNameWrapper.GetItem(tblName, techType, "desc");
    }

    public static bool getShowPercent(string techType)
    {
        // True only when the column holds exactly 1; any other number gives false.
        return ResTableFullNameWrapper.GetIntItem(tblName, techType, "showpercent") == 1;
    }

    public static float getAddFight(string techType, int level)
    {
        string fightPerLv = ResTableFullNameWrapper.GetItem(tblName, techType, "fightPerLevel");
        // Scales linearly with level: a fightPerLevel of 2.5 at level 4 gives 10; a non-numeric
        // cell makes float.Parse throw.
        return float.Parse(fightPerLv) * level;
    }
}
