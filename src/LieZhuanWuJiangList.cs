
/*
 * Supplies the prefab name and item type a checked list uses to build its WuJiangBase cells.
 */
using System;
using LocalUtils;

public sealed class LieZhuanWuJiangList : CheckedListBase<WuJiangBase>
{
    protected override string PrefabName
    {
        get { return "ui_item_liezhuanwujiang"; }
    }

    protected override Type ItemType
    {
        get { return typeof(LieZhuanWuJiangItem); }
    }
}
