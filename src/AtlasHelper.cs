/*
 * Turns an item identifier into an atlas name and a sprite name by looking it up in resource
 * tables, then has AtlasManager load that atlas and assigns both to an NGUI UISprite.
 * BindDropSprite picks the table and key from the identifier's prefix, the other Bind methods each
 * read one fixed table, and all of them end in BindSprite. BindHeadCircle is separate: it always
 * uses the "atlas_headcircle" atlas and also keeps a ScaleTexcoord component on the sprite's
 * object. Sprite fields are assigned only inside the LoadAtlas callback, so the sprite changes
 * only when AtlasManager invokes it.
 */
using System;
using UnityEngine;

public sealed class AtlasHelper
{
    public static void BindHeadCircle(UISprite sprite, string itemName, bool normalSize=true)
    {
        // Stays empty for identifiers with none of the handled prefixes, so the check below
        // returns without loading any atlas.
        string spriteName = string.Empty;
        if(itemName.StartsWith("soul_"))
        {
            // Strips the 5-character "soul_" prefix, so "soul_X" is looked up in the actor table
            // as "X".
            itemName = itemName.Substring(5);
            spriteName = ResTableFullNameWrapper.GetItem("actor", itemName, "headFullName");
        }
        else if (itemName.StartsWith("wujiang_") || itemName.StartsWith("def_obj_"))
        {
            // These identifiers are already actor keys and are passed whole.
            spriteName = ResTableFullNameWrapper.GetItem("actor", itemName, "headFullName");
        }

        // Also catches a table lookup that returned null or an empty name.
        if (string.IsNullOrEmpty(spriteName))
        {
            return;
        }

        // The callback captures sprite, spriteName and normalSize, and uses them when the atlas is
        // delivered.
        SingletonBehaviour<AtlasManager>.instance.LoadAtlas("atlas_headcircle", (atlas) =>
        {
            sprite.atlas = atlas;
            sprite.spriteName=spriteName;
            if (normalSize)
            {
                // MakePixelPerfect resizes the widget to the sprite's native pixel size; with
                // normalSize false the current size is kept.
                sprite.MakePixelPerfect();
            }

            // Unity's bool conversion is false for a missing component, so a first bind adds
            // ScaleTexcoord and later binds call UpdateValue on the existing one after the sprite
            // changes.
            ScaleTexcoord stc=sprite.gameObject.GetComponent<ScaleTexcoord>();
            if(!stc)
            {
                sprite.gameObject.AddComponent<ScaleTexcoord>();
            }
            else
            {
                stc.UpdateValue();
            }
        });
    }

    public static void BindDropSprite(UISprite sprite, string itemName, bool normalSize = true)
    {
        if (string.IsNullOrEmpty(itemName))
        {
            return;
        }

        // Every branch below assigns both values, so BindSprite always receives a path and a
        // sprite name.
        string path, spriteName;
        if (itemName.StartsWith("soul_"))
        {
            itemName = itemName.Substring(5);
            path = ResTableFullNameWrapper.GetItem("actor", itemName, "atlasName");
            spriteName = ResTableFullNameWrapper.GetItem("actor", itemName, "headFullName");
        }
        else if (itemName.StartsWith("prison_"))
        {
            // "prison_" is 7 characters, so "prison_X" becomes actor key "X".
            itemName = itemName.Substring(7);
            path = ResTableFullNameWrapper.GetItem("actor", itemName, "atlasName");
            spriteName = ResTableFullNameWrapper.GetItem("actor", itemName, "headFullName");
        }
        else if (itemName.StartsWith("wujiang_") || itemName.StartsWith("def_obj_"))
        {
            path = ResTableFullNameWrapper.GetItem("actor", itemName, "atlasName");
            spriteName = ResTableFullNameWrapper.GetItem("actor", itemName, "headFullName");
        }
        else if (itemName.StartsWith("xiaobing_"))
        {
            // "xiaobing_" identifiers are used unchanged as actor keys.
            path = ResTableFullNameWrapper.GetItem("actor", itemName, "atlasName");
            spriteName = ResTableFullNameWrapper.GetItem("actor", itemName, "headFullName");
        }
        else if (itemName.StartsWith("suipian_"))
        {
            // "suipian_" is 8 characters; the rest is an item key, read from the item table's logo
            // column.
            itemName = itemName.Substring(8);
            path = ResTableFullNameWrapper.GetItem("item", itemName, "atlasName");
            spriteName = ResTableFullNameWrapper.GetItem("item", itemName, "logo");
        }
        else if (itemName.StartsWith("skill_"))
        {
            // Two lookups: the skill_mat row for the full identifier gives a skill key, and that
            // key is used to read atlas and icon from the skill table.
            string skillTblName = ResTableFullNameWrapper.GetItem("skill_mat", itemName, "skillName");
            path = ResTableFullNameWrapper.GetItem("skill", skillTblName, "atlasName");
            spriteName = ResTableFullNameWrapper.GetItem("skill", skillTblName, "iconFullName");
        }
        else if (itemName.StartsWith("horse_"))
        {
            path = ResTableFullNameWrapper.GetItem("horse", itemName, "atlasName");
            spriteName = ResTableFullNameWrapper.GetItem("horse", itemName, "icon");
        }
        else if (itemName.StartsWith("chip_"))
        {
            // After stripping "chip_", the rest is a horse key, so a chip shows its horse's atlas
            // and icon.
            itemName = itemName.Substring(5);
            path = ResTableFullNameWrapper.GetItem("horse", itemName, "atlasName");
            spriteName = ResTableFullNameWrapper.GetItem("horse", itemName, "icon");
        }
        else if (itemName.StartsWith("book_"))
        {
            itemName = itemName.Substring(5);
            // Book entries are resolved by BookTechTbl rather than ResTableFullNameWrapper.
            path = BookTechTbl.GetDropIconAtlas(itemName);
            spriteName = BookTechTbl.GetDropIconName(itemName);
        }
        else{
            // Any other identifier is treated as a plain item key.
            path = ResTableFullNameWrapper.GetItem("item", itemName, "atlasName");
            spriteName = ResTableFullNameWrapper.GetItem("item", itemName, "logo");
        }

        BindSprite(sprite, path, spriteName, normalSize);
    }

    public static void BindEquipSprite(UISprite sprite, string itemName, bool normalSize = true)
    {
        if (string.IsNullOrEmpty(itemName))
        {
            return;
        }

        // Equipment uses the iconFullName column where items use logo.
        var path = ResTableFullNameWrapper.GetItem("equip", itemName, "atlasName");
        var spriteName = ResTableFullNameWrapper.GetItem("equip", itemName, "iconFullName");

        BindSprite(sprite, path, spriteName, normalSize);
    }


    public static void BindLiezhuanSprite(UISprite sprite, string itemName, bool normalSize=true)
    {
        if (string.IsNullOrEmpty(itemName))
        {
            return;
        }

        // Reads the pve_liezhuan table's atlasName and logo columns.
        var path = ResTableFullNameWrapper.GetItem("pve_liezhuan", itemName, "atlasName");
        var spriteName = ResTableFullNameWrapper.GetItem("pve_liezhuan", itemName, "logo");

        BindSprite(sprite, path, spriteName, normalSize);
    }

    public static void BindSkillSprite(UISprite sprite, string itemName, bool normalSize=true)
    {
        if (string.IsNullOrEmpty(itemName))
        {
            return;
        }

        var path = ResTableFullNameWrapper.GetItem("skill", itemName, "atlasName");
        var spriteName = ResTableFullNameWrapper.GetItem("skill", itemName, "iconFullName");

        BindSprite(sprite, path, spriteName, normalSize);
    }

    /// <summary>
    /// Unlike BindHeadCircle, this does no empty-name check and does not touch ScaleTexcoord.
    /// </summary>
    public static void BindSprite(UISprite sprite, string atlasName, string spriteName, bool normalSize = true)
    {
        SingletonBehaviour<AtlasManager>.instance.LoadAtlas(atlasName, (atlas) =>
            {
                sprite.atlas = atlas;
                sprite.spriteName = spriteName;
                if (normalSize)
                {
                    sprite.MakePixelPerfect();
                }
            });
    }
}
