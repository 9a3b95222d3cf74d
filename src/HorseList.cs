/*
 * Configures a HorseItemVal list whose rows use the "ui_item_horse" prefab and HorseItem.
 * AddEmptyIfNotFull is true, and CreateEmptyItem supplies entries with no horse, which HorseItem
 * draws blank.
 */
using System;
using UnityEngine;

public sealed class HorseList : ListBase<HorseItemVal>
{
    protected override HorseItemVal CreateEmptyItem()
    {
        return new HorseItemVal();
    }

    protected override bool AddEmptyIfNotFull
    {
        get
        {
            return true;
        }
    }

    protected override string PrefabName
    {
        get
        {
            return "ui_item_horse";
        }
    }

    protected override Type ItemType
    {
        get
        {
            return typeof(HorseItem);
        }
    }
}
