/*
 * List of gift items whose rows are built from the "ui_item_pay" prefab with PayItemProp.
 */
using UnityEngine;
using System;

public sealed class PayItemList : ListBase<GiftItem> {
    protected override string PrefabName {
        get {
            return "ui_item_pay";
        }
    }

    protected override Type ItemType {
        get {
            return typeof(PayItemProp);
        }
    }
}
