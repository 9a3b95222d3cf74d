/*
 * Lists damage rows built from the ui_item_hurtinfo prefab. Each HurtInfoItem gets the shared side
 * flag and bar maximum, and every row's count-up can be started at once.
 */
using System;
using UnityEngine;

public sealed class HurtInfoList : ListBase<HurtRecordItem>
{
    public bool IsEnemy { get; set; }
    public int MaxHurt { get; set; }

    protected override string PrefabName
    {
        get { return "ui_item_hurtinfo"; }
    }

    protected override Type ItemType
    {
        get { return typeof(HurtInfoItem); }
    }

    protected override void BindValue(HurtRecordItem val, GameObject obj)
    {
        HurtInfoItem item = obj.GetComponent<HurtInfoItem>();
        // Copied before base binding because the item's drawing reads both values.
        item.IsEnemy = IsEnemy;
        item.MaxHurt = MaxHurt;
        base.BindValue(val, obj);
    }

    public void StartMove()
    {
        foreach (var item in items)
        {
            HurtInfoItem info = item.GetComponent<HurtInfoItem>();
            if (info != null)
            {
                info.StartMove();
            }
        }
    }
}
