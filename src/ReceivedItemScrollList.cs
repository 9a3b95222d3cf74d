/*
 * Scroll list of ReceivedItemProp cells built from the "ui_item_receiveditem" prefab, padded with
 * empty-named RewardItems that show the placeholder. playFx asks every cell that has a
 * ReceivedItemProp to play or stop its fight-soul effect.
 */
using System;
using UnityEngine;

public sealed class ReceivedItemScrollList : ListBase<RewardItem>
{
    protected override string PrefabName
    {
        get
        {
            return "ui_item_receiveditem";
        }
    }

    protected override Type ItemType
    {
        get
        {
            return typeof(ReceivedItemProp);
        }
    }

    protected override bool AddEmptyIfNotFull
    {
        get
        {
            return true;
        }
    }

    protected override RewardItem CreateEmptyItem()
    {
        return new RewardItem() { itemName = string.Empty };
    }

    public void playFx()
    {
        foreach (var item in items)
        {
            var prop = item.GetComponent<ReceivedItemProp>();
            if (prop != null)
            {
                prop.showFx();
            }
        }
    }

}
