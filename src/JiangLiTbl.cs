/*
 * Holds the jiangli table and column names and binds a row's icon to a sprite.
 */
using UnityEngine;

public sealed class JiangLiTbl
{

    public const string tblName = "jiangli";
    public const string id = "id";
    public const string title = "title";
    public const string desp = "desp";
    public const string icon = "icon";
    public const string target = "target";

    /// <summary>
    /// Reads the icon column for the key, sizes the sprite to its native pixels, then scales it to
    /// 0.8.
    /// </summary>
    public static void BindIcon(UISprite sprite, string key)
    {
        string item = ResTableFullNameWrapper.GetItem(JiangLiTbl.tblName, key, JiangLiTbl.icon);
        sprite.spriteName = item;
        sprite.MakePixelPerfect();
        sprite.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
    }
}
