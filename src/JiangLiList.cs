/*
 * Tells the checked-list base to build each entry from prefab "ui_item_jiangli" with a
 * JiangLiItemProp.
 */
using System;

public sealed class JiangLiList : CheckedListBase<int>
{
    protected override string PrefabName
    {
        get
        {
            return "ui_item_jiangli";
        }
    }

    protected override Type ItemType
    {
        get
        {
            return typeof(JiangLiItemProp);
        }
    }
}
