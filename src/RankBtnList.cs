/*
 * Checked list of int rank ids, built from the "ui_item_rankBtn" prefab with RankBtnItemProp
 * items.
 */
using System;

public sealed class RankBtnList : CheckedListBase<int>
{
    protected override string PrefabName
    {
        get
        {
            return "ui_item_rankBtn";
        }
    }

    protected override Type ItemType
    {
        get
        {
            return typeof(RankBtnItemProp);
        }
    }
}
