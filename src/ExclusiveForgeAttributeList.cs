/*
 * Builds forge attribute rows from the named prefab and binds each ExclusiveAttributeItem to one.
 * IsMaxLevel is copied onto every row so each row picks its layout.
 */
using System;
using UnityEngine;

public sealed class ExclusiveForgeAttributeList : ListBase<ExclusiveAttributeItem>
{
    protected override string PrefabName { get { return "ui_item_ExclusiveForgeAttribute"; } }

    protected override Type ItemType { get { return typeof(ExclusiveForgeAttributeItem); } }

    public bool IsMaxLevel { get; set; }

    protected override void BindValue(ExclusiveAttributeItem val, GameObject obj)
    {
        ExclusiveForgeAttributeItem item = obj.GetComponent<ExclusiveForgeAttributeItem>();
        // The flag is copied before the base binding runs, so changing IsMaxLevel later affects
        // only rows bound after the change.
        item.IsMaxLevel = IsMaxLevel;
        base.BindValue(val, obj);
    }
}
