/*
 * Maps break levels and item numbers to NGUI frame sprite names and colours, and lays out rows of
 * star widgets under a parent object. The three Bind methods pick a sprite name first and apply it
 * inside the LoadAtlas callback, so the sprite changes only when that callback runs. The public
 * ShowStar fetches a star template through the ObjectCache "star" group on first use and keeps it
 * in a static field. It then hands the template to the layout overload, which reuses, frees or
 * adds children matched by name. ClearResource empties that cache group, and ClearStar frees every
 * child of a parent.
 */
using System;
using System.Collections.Generic;
using LocalUtils;
using UnityEngine;

public sealed class StarHelper
{
    public const string KEY_TONGYONGCAILIAO = "item_tongyongcailiao1";
    public const string KEY_SUIJIWUJIANG = "item_suijiwujiang1";
    public const string EMPTY_HEAD_WENHAO = "ui_com_wupinbai0";
    public const string EMPTY_HEAD = "ui_com_touxiangnew_di";
    public const string EMPTY_ITEM = "ui_com_wupinbai2";
    public const string STARPREFAB_NAME = "ui_item_star";
    public const string SMALLSTARPREFAB_NAME = "ui_item_smallstar";

    /// <summary>
    /// Star templates filled by the public ShowStar and kept for later calls; each stays null until
    /// its cache callback has run.
    /// </summary>
    private static GameObject smallStarPrefab;

    private static GameObject starPrefab;

    public StarHelper()
    {
    }

    public static void BindHeadFrame(UISprite sprite, int breakLevel = 0, bool normalSize = true)
    {
        string spriteName;

        // Negative levels show the empty head. Levels 0 to 17 map to frames 1 to 18, so level 5
        // picks ui_com_touxiangnew6, and any level above 17 falls back to the first frame.
        if (breakLevel < 0)
        {
            spriteName = EMPTY_HEAD;
        }
        else
            switch (breakLevel)
            {
                case 0:
                    spriteName = "ui_com_touxiangnew1";
                    break;
                case 1:
                    spriteName = "ui_com_touxiangnew2";
                    break;
                case 2:
                    spriteName = "ui_com_touxiangnew3";
                    break;
                case 3:
                    spriteName = "ui_com_touxiangnew4";
                    break;
                case 4:
                    spriteName = "ui_com_touxiangnew5";
                    break;
                case 5:
                    spriteName = "ui_com_touxiangnew6";
                    break;
                case 6:
                    spriteName = "ui_com_touxiangnew7";
                    break;
                case 7:
                    spriteName = "ui_com_touxiangnew8";
                    break;
                case 8:
                    spriteName = "ui_com_touxiangnew9";
                    break;
                case 9:
                    spriteName = "ui_com_touxiangnew10";
                    break;
                case 10:
                    spriteName = "ui_com_touxiangnew11";
                    break;
                case 11:
                    spriteName = "ui_com_touxiangnew12";
                    break;
                case 12:
                    spriteName = "ui_com_touxiangnew13";
                    break;
                case 13:
                    spriteName = "ui_com_touxiangnew14";
                    break;
                case 14:
                    spriteName = "ui_com_touxiangnew15";
                    break;
                case 15:
                    spriteName = "ui_com_touxiangnew16";
                    break;
                case 16:
                    spriteName = "ui_com_touxiangnew17";
                    break;
                case 17:
                    spriteName = "ui_com_touxiangnew18";
                    break;
                default:
                    spriteName = "ui_com_touxiangnew1";
                    break;
            }

        // The callback captures spriteName and normalSize, so the sprite is only updated when
        // LoadAtlas invokes it; MakePixelPerfect then resizes the widget to the sprite's own size.
        SingletonBehaviour<AtlasManager>.instance.LoadAtlas(
            "atlas_head",
            atlas =>
            {
                sprite.atlas = atlas;
                sprite.spriteName = spriteName;
                if (normalSize)
                {
                    sprite.MakePixelPerfect();
                }
            }
        );
    }

    public static void BindWeaponFrame(UISprite sprite, int breakLevel, bool normalSize = true)
    {
        string spriteName;

        // Levels fall into the bands 0, 1-3, 4-7, 8-12 and 13-17, the same bands that BreakColor
        // and WuJiangBreakColor use. Negative levels take EMPTY_HEAD, and levels above 17 take the
        // band-0 frame.
        if (breakLevel < 0)
        {
            spriteName = EMPTY_HEAD;
        }
        else
            switch (breakLevel)
            {
                case 0:
                    spriteName = "ui_com_wupinbai1";
                    break;
                case 1:
                    spriteName = "ui_com_wupinlv1";
                    break;
                case 2:
                    spriteName = "ui_com_wupinlv1";
                    break;
                case 3:
                    spriteName = "ui_com_wupinlv1";
                    break;
                case 4:
                    spriteName = "ui_com_wupinlan1";
                    break;
                case 5:
                    spriteName = "ui_com_wupinlan1";
                    break;
                case 6:
                    spriteName = "ui_com_wupinlan1";
                    break;
                case 7:
                    spriteName = "ui_com_wupinlan1";
                    break;
                case 8:
                    spriteName = "ui_com_wupinzi1";
                    break;
                case 9:
                    spriteName = "ui_com_wupinzi1";
                    break;
                case 10:
                    spriteName = "ui_com_wupinzi1";
                    break;
                case 11:
                    spriteName = "ui_com_wupinzi1";
                    break;
                case 12:
                    spriteName = "ui_com_wupinzi1";
                    break;
                case 13:
                    spriteName = "ui_com_wupincheng1";
                    break;
                case 14:
                    spriteName = "ui_com_wupincheng1";
                    break;
                case 15:
                    spriteName = "ui_com_wupincheng1";
                    break;
                case 16:
                    spriteName = "ui_com_wupincheng1";
                    break;
                case 17:
                    spriteName = "ui_com_wupincheng1";
                    break;
                default:
                    spriteName = "ui_com_wupinbai1";
                    break;
            }

        // Loaded from atlas_common, while BindHeadFrame loads atlas_head.
        SingletonBehaviour<AtlasManager>.instance.LoadAtlas(
            "atlas_common",
            atlas =>
            {
                sprite.atlas = atlas;
                sprite.spriteName = spriteName;
                if (normalSize)
                {
                    sprite.MakePixelPerfect();
                }
            }
        );
    }

    public static void BindItemFrame(UISprite sprite, int num, bool normalSize = true)
    {
        string spriteName;

        // Only -1 gives the empty slot. Any other value outside 0 to 4, such as -2 or 7, reaches
        // the last branch and gets ui_com_wupincheng1.
        if (num == -1)
        {
            spriteName = EMPTY_ITEM;
        }
        else if (num == 0 || num == 1)
        {
            spriteName = "ui_com_wupinbai1";
        }
        else if (num == 2)
        {
            spriteName = "ui_com_wupinlv1";
        }
        else if (num == 3)
        {
            spriteName = "ui_com_wupinlan1";
        }
        else if (num == 4)
        {
            spriteName = "ui_com_wupinzi1";
        }
        else
        {
            spriteName = "ui_com_wupincheng1";
        }

        SingletonBehaviour<AtlasManager>.instance.LoadAtlas(
            "atlas_common",
            atlas =>
            {
                sprite.atlas = atlas;
                sprite.spriteName = spriteName;
                if (normalSize)
                {
                    sprite.MakePixelPerfect();
                }
            }
        );
    }

    //突破等级需求瓶子颜色
    public static string BreakColor(int num)
    {
        // Returns a six-digit hex colour with no leading '#', using the same level bands as
        // BindWeaponFrame; negatives and levels above 17 return the same value as level 0.
        switch (num)
        {
            case 0:
                return "333333";
            case 1:
            case 2:
            case 3:
                return "26ad3c";
            case 4:
            case 5:
            case 6:
            case 7:
                return "0071f6";
            case 8:
            case 9:
            case 10:
            case 11:
            case 12:
                return "930be8";
            case 13:
            case 14:
            case 15:
            case 16:
            case 17:
                return "f27c12";
            default:
                return "333333";
        }
    }

    //武将等级颜色
    public static Color WuJiangBreakColor(int num)
    {
        // Same bands as BreakColor. Each Color32 converts implicitly to Color with its channels
        // divided by 255, so 255 becomes 1.
        switch (num)
        {
            case 0:
                return Color.white;
            case 1:
            case 2:
            case 3:
                return new Color32(81, 251, 89, 255);
            case 4:
            case 5:
            case 6:
            case 7:
                return new Color32(17, 172, 255, 255);
            case 8:
            case 9:
            case 10:
            case 11:
            case 12:
                return new Color32(212, 114, 255, 255);
            case 13:
            case 14:
            case 15:
            case 16:
            case 17:
                return new Color32(249, 192, 40, 255);
            default:
                return Color.white;
        }
    }


    //武将等级颜色
    public static String LabelColor(int num)
    {
        // Keyed like BindItemFrame rather than by break bands: 0 and 1 share a colour, and every
        // value outside 0 to 4, negatives included, lands in the last branch.
        if (num == 0 || num == 1)
        {
            return "ace3b9";
        }
        else if (num == 2)
        {
            return "00f0ff";
        }
        else if (num == 3)
        {
            return "009dff";
        }
        else if (num == 4)
        {
            return "ff25fc";
        }
        else
        {
            return "ff9c00";
        }
    }


    public static string LevelFormat(int level)
    {
        // The localized "level" text is used as the format string, so it must contain a {0}
        // placeholder for the number to appear.
        return string.Format(Localization.instance.Get("level"), level);
    }

    public static void ClearResource()
    {
        // Clears the "star" group, the group into which ShowStar caches both star prefabs.
        SingletonBehaviour<ObjectCache>.instance.ClearGroup("star", false);
    }

    private static GameObject[] CheckStars(GameObject parent, GameObject starPrefab)
    {
        List<GameObject> list = new List<GameObject>();

        // Only direct children are scanned, in sibling order and by exact name. Stars from the
        // layout overload are found because that overload renames each one to the prefab's name.
        for (int i = 0; i < parent.transform.childCount; i++)
        {
            var target = parent.transform.GetChild(i).gameObject;
            if (target.name == starPrefab.name)
            {
                list.Add(target);
            }
        }

        return list.ToArray();
    }

    public static void ClearStar(GameObject parent)
    {
        // Frees every child, not only stars, and walks backwards so unvisited children keep their
        // indices even if freeing one removes it from the parent.
        for (int i = parent.transform.childCount - 1; i >= 0; i--)
        {
            Utils.Free(parent.transform.GetChild(i).gameObject);
        }
    }

    public static void ShowStar(GameObject parent, int count, int depth, Vector3 pos, Vector3 delta, int size = 13, bool center = true, bool smallstar = true)
    {
        if (smallstar)
        {
            // On first use, both star prefab names are cached in the "star" group and the template
            // is created in the callback, so drawing waits until then. Later calls draw at once.
            if (smallStarPrefab == null)
            {
                SingletonBehaviour<ObjectCache>.instance.CacheAssets(
                    false,
                    "star",
                    null,
                    delegate
                    {
                        // CreateObject's result is kept as the template, and the layout overload
                        // clones it for each star it adds.
                        smallStarPrefab = SingletonBehaviour<ObjectCache>.instance.CreateObject(SMALLSTARPREFAB_NAME, false) as GameObject;
                        ShowStar(parent, smallStarPrefab, count, depth, pos, delta, size, center);
                    },
                    SMALLSTARPREFAB_NAME,
                    STARPREFAB_NAME
                );
            }
            else
            {
                ShowStar(parent, smallStarPrefab, count, depth, pos, delta, size, center);
            }
        }
        else
        {
            if (starPrefab == null)
            {
                SingletonBehaviour<ObjectCache>.instance.CacheAssets(
                    false,
                    "star",
                    null,
                    delegate
                    {
                        starPrefab = SingletonBehaviour<ObjectCache>.instance.CreateObject(STARPREFAB_NAME, false) as GameObject;
                        ShowStar(parent, starPrefab, count, depth, pos, delta, size, center);
                    },
                    SMALLSTARPREFAB_NAME,
                    STARPREFAB_NAME
                );
            }
            else
            {
                ShowStar(parent, starPrefab, count, depth, pos, delta, size, center);
            }
        }
    }

    public static void ShowStar(GameObject parent, GameObject prefab, int count, int depth, Vector3 pos, Vector3 delta, int size, bool center = true)
    {
        // Raises the base so new star number l gets depth + 5 + l.
        depth += 5;
        GameObject[] array = CheckStars(parent, prefab);
        if (center)
        {
            // Centering moves the start back by half the row length. For example, count 3, delta
            // (20,0,0) and pos (0,0,0) place stars at x = -20, 0 and 20.
            pos = (float)(-(float)(count - 1)) * delta / 2f + pos;
        }
        // Stars beyond count are freed, so count 0 removes them all. The stars that remain are
        // only moved and keep their earlier depth and size.
        if (array.Length > count)
        {
            for (int i = count; i < array.Length; i++)
            {
                Utils.Free(array[i]);
            }
            for (int j = 0; j < count; j++)
            {
                GameObject gameObject = array[j];
                gameObject.transform.localPosition = pos + delta * (float)j;
            }
        }
        else
        {
            // Reused stars fill slots 0 to Length-1, and new stars continue from index Length.
            for (int k = 0; k < array.Length; k++)
            {
                GameObject gameObject2 = array[k];
                gameObject2.transform.localPosition = pos + delta * (float)k;
            }
            // New stars are cloned from the prefab and renamed to its name, so later calls reuse
            // them through CheckStars.
            for (int l = array.Length; l < count; l++)
            {
                GameObject gameObject3 = NGUITools.AddChild(parent, prefab);
                gameObject3.name = prefab.name;
                gameObject3.transform.localPosition = pos + delta * (float)l;
                Utils.SetActive(gameObject3, true);
                UIWidget component = gameObject3.GetComponent<UIWidget>();
                component.depth = depth + l;
                // Only shrinks: if either side exceeds size, both sides become size and the star
                // turns square; a smaller star keeps its own dimensions.
                if (component.width > size || component.height > size)
                {
                    component.width = size;
                    component.height = size;
                }
            }
        }
    }
}
