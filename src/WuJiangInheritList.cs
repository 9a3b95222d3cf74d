/*
 * Hero list that reuses the detail-row prefab but attaches WuJiangInheritListItem rows. The
 * BindValue override only forwards to the base.
 */
using System;

public sealed class WuJiangInheritList : ListBase<WuJiangBase>
{
    protected override string PrefabName
    {
        get { return "ui_item_wujiangdetailwujiang"; }
    }

    protected override Type ItemType
    {
        get { return typeof(WuJiangInheritListItem); }
    }

    protected override void BindValue(WuJiangBase val, UnityEngine.GameObject obj)
    {
        base.BindValue(val, obj);
    }
}
