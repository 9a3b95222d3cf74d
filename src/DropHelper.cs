/*
 * Turns a drop name into its display data (atlas, icon sprite key, description, title, hint key
 * and colour) by checking its prefix and reading a column of a resource table row. Every method
 * runs the same prefix chain, so the same drop resolves to the same row across all six lookups.
 * Some prefixes are stripped before lookup (soul_, prison_, suipian_, chip_, book_). The others
 * keep the full name as the row key. No prefix is a prefix of another, so the order of the checks
 * does not change the result.
 */
using UnityEngine;
using System;

public sealed class DropHelper
{
    //atlas and icon
    //根据不同的类型，取不同的图标原子
    //图标原子和图标名不一定在一个表
    public static string DropAtlasName(string dropName)
    {
        // Returns the atlas holding the drop's icon; an empty or null name gives an empty string
        // before any table is read. The atlas and the icon name can live in different tables, so
        // DropIconKey must pick the same row for the sprite to be found in this atlas.
        if (string.IsNullOrEmpty(dropName)) return string.Empty;

        //actor, soul_id, 根据id取得图标
        if (dropName.StartsWith("soul_"))
        {
            // Only the id after the prefix is the actor row key: "soul_X" reads the atlasName
            // column of actor row "X".
            dropName = dropName.Substring("soul_".Length);
            return ResTableFullNameWrapper.GetItem("actor", dropName, "atlasName");
        }
        if (dropName.StartsWith("prison_"))
        {
            dropName = dropName.Substring("prison_".Length);
            return ResTableFullNameWrapper.GetItem("actor", dropName, "atlasName");
        }
        // Here the whole name, prefix included, is the actor row key, unlike the soul_ and prison_
        // branches above.
        if (dropName.StartsWith("wujiang_") || dropName.StartsWith("def_obj_"))
        {
            return ResTableFullNameWrapper.GetItem("actor", dropName, "atlasName");
        }
        if (dropName.StartsWith("xiaobing_"))
        {
            return ResTableFullNameWrapper.GetItem("actor", dropName, "atlasName");
        }

        //item slice_id 根据id取得图标
        if (dropName.StartsWith("suipian_"))
        {
            dropName = dropName.Substring("suipian_".Length);
            return ResTableFullNameWrapper.GetItem("item", dropName, "atlasName");
        }

        //horses
        if (dropName.StartsWith("horse_"))
        {
            // horse_ rows are keyed by the full name, while chip_ strips its prefix: "chip_X"
            // reads horse row "X".
            return ResTableFullNameWrapper.GetItem("horse", dropName, "atlasName");
        }

        if (dropName.StartsWith("chip_"))
        {
            dropName = dropName.Substring("chip_".Length);
            return ResTableFullNameWrapper.GetItem("horse", dropName, "atlasName");
        }

        if (dropName.StartsWith("book_"))
        {
            dropName = dropName.Substring("book_".Length);
            // Book drops are not in the generic tables; BookTechTbl is queried with the id left
            // after removing "book_".
            return BookTechTbl.GetDropIconAtlas(dropName);
        }

        // Any name with no matched prefix, skill_ included, is read from the item table.
        return ResTableFullNameWrapper.GetItem("item", dropName, "atlasName");
    }

    public static string DropIconKey(string dropName)
    {
        // Branches match DropAtlasName one for one, so the sprite key comes from the same row as
        // the atlas; only the column differs: headFullName for actors, logo for items and
        // fragments, icon for horses and chips.
        if (string.IsNullOrEmpty(dropName)) return string.Empty;

        //actor, soul_id, 根据id取得图标
        if (dropName.StartsWith("soul_"))
        {
            dropName = dropName.Substring("soul_".Length);
            return ResTableFullNameWrapper.GetItem("actor", dropName, "headFullName");
        }
        if (dropName.StartsWith("prison_"))
        {
            dropName = dropName.Substring("prison_".Length);
            return ResTableFullNameWrapper.GetItem("actor", dropName, "headFullName");
        }
        if (dropName.StartsWith("wujiang_") || dropName.StartsWith("def_obj_"))
        {
            return ResTableFullNameWrapper.GetItem("actor", dropName, "headFullName");
        }
        if (dropName.StartsWith("xiaobing_"))
        {
            return ResTableFullNameWrapper.GetItem("actor", dropName, "headFullName");
        }

        if (dropName.StartsWith("suipian_"))
        {
            dropName = dropName.Substring("suipian_".Length);
            return ResTableFullNameWrapper.GetItem("item", dropName, "logo");
        }

        //horses
        if (dropName.StartsWith("horse_"))
        {
            return ResTableFullNameWrapper.GetItem("horse", dropName, "icon");
        }

        if (dropName.StartsWith("chip_"))
        {
            dropName = dropName.Substring("chip_".Length);
            return ResTableFullNameWrapper.GetItem("horse", dropName, "icon");
        }

        if (dropName.StartsWith("book_"))
        {
            dropName = dropName.Substring("book_".Length);
            return BookTechTbl.GetDropIconName(dropName);
        }


        return ResTableFullNameWrapper.GetItem("item", dropName, "logo");
    }

    public static string DropDescription(string dropName)
    {
        // Same prefix chain as the other lookups, plus a skill_ branch; the description column is
        // desp for actors, desc1 for items and horses, desc for skill_mat.
        if (string.IsNullOrEmpty(dropName)) return string.Empty;

        if (dropName.StartsWith("soul_"))
        {
            dropName = dropName.Substring("soul_".Length);
            return ResTableFullNameWrapper.GetItem("actor", dropName, "desp");
        }
        if (dropName.StartsWith("prison_"))
        {
            dropName = dropName.Substring("prison_".Length);
            return ResTableFullNameWrapper.GetItem("actor", dropName, "desp");
        }
        if (dropName.StartsWith("wujiang_") || dropName.StartsWith("def_obj_"))
        {
            return ResTableFullNameWrapper.GetItem("actor", dropName, "desp");
        }
        if (dropName.StartsWith("xiaobing_"))
        {
            return ResTableFullNameWrapper.GetItem("actor", dropName, "desp");
        }

        if (dropName.StartsWith("suipian_"))
        {
            dropName = dropName.Substring("suipian_".Length);
            return ResTableFullNameWrapper.GetItem("item", dropName, "desc1");
        }

        // The full skill_ name is the skill_mat row key; the prefix is not stripped.
        if (dropName.StartsWith("skill_"))
        {
            //skillmat name is itemid, 
            return ResTableFullNameWrapper.GetItem("skill_mat", dropName, "desc");

        }

        if (dropName.StartsWith("horse_"))
        {
            return ResTableFullNameWrapper.GetItem("horse", dropName, "desc1");
        }

        if (dropName.StartsWith("chip_"))
        {
            dropName = dropName.Substring("chip_".Length);
            return ResTableFullNameWrapper.GetItem("horse", dropName, "desc1");
        }

        if (dropName.StartsWith("book_"))
        {
            dropName = dropName.Substring("book_".Length);
            return BookTechTbl.GetDropDesc(dropName);
        }
        return ResTableFullNameWrapper.GetItem("item", dropName, "desc1");
    }

    public static string DropTitle(string dropName)
    {
        // Returns the display name; soul_, skill_ and chip_ build composite text, the other
        // branches return the table title or name directly.
        if (string.IsNullOrEmpty(dropName)) return string.Empty;

        //actor, soul_id,根据dropName取得名字
        if (dropName.StartsWith("soul_"))
        {
            dropName = dropName.Substring("soul_".Length);
            var title = ResTableFullNameWrapper.GetItem("actor", dropName, "title");

            // Soul title is the actor title, a space, then the localized "jianghun_name" suffix.
            return title + " " + Localization.instance.Get("jianghun_name");
        }
        if (dropName.StartsWith("prison_"))
        {
            dropName = dropName.Substring("prison_".Length);
            return ResTableFullNameWrapper.GetItem("actor", dropName, "title");
        }
        if (dropName.StartsWith("wujiang_") || dropName.StartsWith("def_obj_"))
        {
            return ResTableFullNameWrapper.GetItem("actor", dropName, "title");
        }
        if (dropName.StartsWith("xiaobing_"))
        {
            return ResTableFullNameWrapper.GetItem("actor", dropName, "title");
        }

        //item slice_id,根据itemid取得名字
        if (dropName.StartsWith("suipian_"))
        {
            dropName = dropName.Substring("suipian_".Length);
            return ResTableFullNameWrapper.GetItem("item", dropName, "name");
        }

        if (dropName.StartsWith("skill_"))
        {
            var loc = Localization.instance;
            // Two-step lookup: the skill_mat row gives the skill name and break level, the skill
            // row of that name gives the title.
            var skillName = ResTableFullNameWrapper.GetItem("skill_mat", dropName, "skillName");

            var breakLevel = ResTableFullNameWrapper.GetIntItem("skill_mat", dropName, "breakLevel");
            
            var title = ResTableFullNameWrapper.GetItem("skill", skillName, "title");
            // Output is title plus localized "jinengshu", a newline, then the text of key
            // "jinengshu"+breakLevel, e.g. breakLevel 2 reads key "jinengshu2", followed by the
            // NGUI "[-]" colour-end tag.
            return string.Format("{0}{1}\n{2}[-]",title, loc.Get("jinengshu"), loc.Get("jinengshu"+breakLevel));
        }

        if (dropName.StartsWith("horse_"))
        {
            return ResTableFullNameWrapper.GetItem("horse", dropName, "horseChName");
        }

        if (dropName.StartsWith("chip_"))
        {
            dropName = dropName.Substring("chip_".Length);
            // A chip shows its horse's name with the localized "horsesoul" suffix appended.
            return ResTableFullNameWrapper.GetItem("horse", dropName, "horseChName") + Localization.instance.Get("horsesoul");
        }

        if (dropName.StartsWith("book_"))
        {
            dropName = dropName.Substring("book_".Length);
            return BookTechTbl.GetTechName(dropName);
        }

        return ResTableFullNameWrapper.GetItem("item", dropName, "name");
    }

    //武将碎片，武将灵魂，需要后缀武将，碎片后缀
    public static string DropHintKey(string dropName)
    {
        // Gives a localization key for a suffix only for soul_, suipian_ and chip_ names; every
        // other name, including empty or null, yields an empty string.
        if (string.IsNullOrEmpty(dropName)) return string.Empty;

        //actor, 羁绊武将名
        if (dropName.StartsWith("soul_"))
        {
            return "jianghun_name";
        }

        //item slice_id,根据itemid取得名字
        if (dropName.StartsWith("suipian_"))
        {
            return "suipian_name";
        }

        if (dropName.StartsWith("chip_"))
        {
            return "horsesoul";
        }

        return string.Empty;
    }

    //颜色
    public static int DropColor(string dropName)
    {
        // Returns the quality colour as an int; -1 marks an empty or null name, before any table
        // is read.
        if (string.IsNullOrEmpty(dropName)) return -1;

        //actor, soul_id,必有颜色, initialstar
        if (dropName.StartsWith("soul_"))
        {
            dropName = dropName.Substring("soul_".Length);
            //灵魂用灵魂Id
            return ResTableFullNameWrapper.GetIntItem("actor", dropName, "initialstar");
        }

        // prison_ drops return a fixed colour of 1 without any table lookup.
        if (dropName.StartsWith("prison_"))
        {
            //服刑默认蓝色
            return 1;
        }

        // xiaobing_ has no branch here, so those names fall through to the item table's color
        // column.
        if (dropName.StartsWith("wujiang_") || dropName.StartsWith("def_obj_"))
        {
            return ResTableFullNameWrapper.GetIntItem("actor", dropName, "initialstar");
        }


        //item slice_id,根据itemid取得颜色,
        if (dropName.StartsWith("suipian_"))
        {
            dropName = dropName.Substring("suipian_".Length);
            return ResTableFullNameWrapper.GetIntItem("item", dropName, "color");
        }

        //magic item 优先以技能书颜色为准
        if (dropName.StartsWith("skill_"))
        {
            var color = ResTableFullNameWrapper.GetIntItem("skill_mat", dropName, "breakLevel");

            // Skill colour is break level plus one: breakLevel 2 gives colour 3.
            return color + 1;
        }

        if (dropName.StartsWith("horse_"))
        {
            return ResTableFullNameWrapper.GetIntItem("horse", dropName, "color");
        }

        if (dropName.StartsWith("chip_"))
        {
            dropName = dropName.Substring("chip_".Length);
            return ResTableFullNameWrapper.GetIntItem("horse", dropName, "color");
        }

        if (dropName.StartsWith("book_"))
        {
            dropName = dropName.Substring("book_".Length);
            // Book colour comes from BookTechTbl.GetFrame on the stripped id.
            return BookTechTbl.GetFrame(dropName);
        }
        return ResTableFullNameWrapper.GetIntItem("item", dropName, "color");
    }

    //获得技能书图标(二重)
    public static string jinengshuIcon(string skillMatName)
    {
        // Builds the skill-book sprite name from the break level, e.g. breakLevel 3 gives
        // "ui_com_jinengshu3"; LoadValue builds the same name inline.
        if (string.IsNullOrEmpty(skillMatName)) return string.Empty;
        var breakLevel = ResTableFullNameWrapper.GetIntItem("skill_mat", skillMatName, "breakLevel");

        return string.Format("ui_com_jinengshu{0}", breakLevel);

    }

}
