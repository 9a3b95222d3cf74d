/*
 * Declares the prefab and entry type for a list of VIP level gifts.
 */
using System;
using UnityEngine;

/**
 * VIP礼包列表
 */
public sealed class VIPGiftList : ListBase<VIPLevelGiftItem>
{
    protected override string PrefabName
    {
        get { return "ui_item_vipgift"; }
    }

    protected override Type ItemType
    {
        get { return typeof (VIPGiftItemProp); }
    }
}
