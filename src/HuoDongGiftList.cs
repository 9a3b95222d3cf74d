/*
 * List of HuoDongGift rows built from the 'ui_item_huodonggift' prefab; it hands its shared
 * ValStrFormat to each row before the base binding runs.
 */
using UnityEngine;
using System;

public sealed class HuoDongGiftList : ListBase<HuoDongGift>
{
    protected override string PrefabName
    {
        get
        {
            return "ui_item_huodonggift";
        }
    }

    protected override Type ItemType
    {
        get
        {
            return typeof(HuoDongGiftItemProp);
        }
    }

    public string ValStrFormat{get;set;}

    protected override void BindValue(HuoDongGift val, GameObject obj)
    {
        var combNameItem = obj.GetComponent<HuoDongGiftItemProp>();
        // Set before base.BindValue so the row already holds the format when binding proceeds.
        combNameItem.ValStrFormat = ValStrFormat;

        base.BindValue(val, obj);
    }
}
