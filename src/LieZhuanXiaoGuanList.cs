
/*
 * Supplies the prefab name and item type a plain list uses to build its LieZhuanXiaoGuan cells.
 */
using System;
using LocalUtils;
public sealed class LieZhuanXiaoGuanList : ListBase<LieZhuanXiaoGuan>
{

    protected override string PrefabName
    {
        get { return "ui_item_liezhuanxiaoguan"; }
    }

    protected override System.Type ItemType
    {
        get { return typeof(LieZhuanGuanQiaItem); }
    }

}
