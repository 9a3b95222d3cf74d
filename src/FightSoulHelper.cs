/*
 * Looks up and plays fight soul effects, and maps star and type values to sprites and colors.
 * FightSoulTbl names the "fightsoul" table and its columns, and builds the row key from a type and
 * a star. The play methods read an effect name from that row, clear the old effect objects under
 * the UI3DFX and play the new effect. The other static methods are fixed lookups with fallbacks
 * for values outside 1 to 5.
 */
using UnityEngine;
using System;

public sealed class FightSoulTbl
{
    public const string tbl = "fightsoul";

    public const string id = "id";

    public const string fx = "fx";

    public const string smallfx = "smallfx";

    public const string addVal = "addVal";

    public const string eatAddVal = "eatAddVal";

    /// <summary>
    /// The row key is type, underscore, star. For example, type 3 and star 2 give "3_2".
    /// </summary>
    public static string GetKey(int type, int star) {
        return string.Format ("{0}_{1}", type, star);
    }
}

public sealed class FightSoulHelper : MonoBehaviour
{
    public static void PlayFightSoulFX(UI3DFX fx, int type, int star)
    {
        string key = FightSoulTbl.GetKey (type, star);
        string fxName = ResTableFullNameWrapper.GetItem (FightSoulTbl.tbl, key, FightSoulTbl.fx);
        // A missing or empty effect name leaves the current effect as it is.
        if (!string.IsNullOrEmpty (fxName)) {
            fx.Stop ();
            // Walks from the last child to the first and destroys each one, clearing objects left
            // by an earlier Play before the new effect starts.
            for (int i = fx.transform.childCount - 1; i >= 0; i--) {
                UnityEngine.Object.Destroy (fx.transform.GetChild (i).gameObject);
            }
            fx.Play (fxName, null);
        }
    }

    /// <summary>
    /// Same as PlayFightSoulFX but reads the smallfx column, and does not call Stop before clearing
    /// the children.
    /// </summary>
    public static void PlayFightSoulSmallFX(UI3DFX fx, int type, int star)
    {
        string key = FightSoulTbl.GetKey (type, star);
        string fxName = ResTableFullNameWrapper.GetItem (FightSoulTbl.tbl, key, FightSoulTbl.smallfx);
        if (!string.IsNullOrEmpty (fxName)) {
            for (int i = fx.transform.childCount - 1; i >= 0; i--) {
                UnityEngine.Object.Destroy (fx.transform.GetChild (i).gameObject);
            }
            fx.Play (fxName, null);
        }
    }

    /// <summary>
    /// Stars 1 to 5 each have their own frame. Any other value, including the 0 that
    /// FightSoulListItem passes for an empty slot, falls back to the star 1 frame.
    /// </summary>
    public static string fightSoulFrameSpriteName(int star)
    {
        if (star == 1) {
            return "ui_com_yuankuang1";
        }
        if (star == 2) {
            return "ui_com_yuankuang2";
        }
        if (star == 3) {
            return "ui_com_yuankuang3";
        }
        if (star == 4) {
            return "ui_com_yuankuang4";
        }
        if (star == 5) {
            return "ui_com_yuankuang5";
        }
        return "ui_com_yuankuang1";
    }

    /// <summary>
    /// Types 1 to 5 map to a sprite. Any other type returns an empty string.
    /// </summary>
    public static string fightSoulAttrSpriteName(int type)
    {
        if (type == 1) {
            return "ui_com_wupinbai1";
        }
        if (type == 2) {
            return "ui_com_wupinlv1";
        }
        if (type == 3) {
            return "ui_com_wupinlan1";
        }
        if (type == 4) {
            return "ui_com_wupinzi1";
        }
        if (type == 5) {
            return "ui_com_wupincheng1";
        }
        return string.Empty;
    }

    /// <summary>
    /// Colors are written as byte values over 255. The black flag only changes type 5, and unknown
    /// types get white.
    /// </summary>
    public static Color TypeColor(int type, bool black = true)
    {
        if (type == 1) {
            return new Color (255f / 255f, 228f / 255f, 0f / 255f);
        }
        if (type == 2) {
            return new Color (45f / 255f, 178f / 255f, 1f / 255f);
        }
        if (type == 3) {
            return new Color (0f / 255f, 79f / 255f, 255f / 255f);
        }
        if (type == 4) {
            return Color.red;
        }
        if (type == 5) {
            if (black) {
                return new Color (222f / 255f, 200f / 255f, 114f / 255f);
            } else {
                return new Color (191f / 255f, 152f / 255f, 0f / 255f);
            }
        }
        return Color.white;
    }

	/// <summary>
	/// The black flag only matters for star 1, giving dark grey when true and white when false.
	/// Other stars ignore it, and unknown stars get white.
	/// </summary>
	public static Color StarColor(int star, bool black = true)
	{
		if(star == 1)
		{
			if(black){
				return new Color (50f/255f, 50f/255f, 50f/255f);
			}else{
				return Color.white;
			}
		}
		if(star == 2)
		{
			return new Color (38f/255f, 173f/255f, 60f/255f);
		}
		if(star == 3)
		{
			return new Color (0f/255f, 113f/255f, 246f/255f);
		}
		if(star == 4)
		{
			return new Color (147f/255f, 11f/255f, 232f/255f);
		}
		if(star == 5)
		{
			return new Color (242f/255f, 124f/255f, 18f/255f);
		}
		return Color.white;
	}
}
