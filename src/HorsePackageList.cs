/*
 * Configures a checkable HorsePackageItem list using the "ui_item_horsepackage" prefab and
 * HorsePackageProp rows. AddEmptyIfNotFull is true, and CreateEmptyItem gives a fresh
 * HorsePackageItem. HorsePackageProp draws it as a blank slot when its horseName is null or empty.
 */
using System;
using UnityEngine;

public sealed class HorsePackageList : CheckedListBase<HorsePackageItem>
{
    protected override string PrefabName
    {
        get
        {
            return "ui_item_horsepackage";
        }
    }

    protected override HorsePackageItem CreateEmptyItem()
    {
        return new HorsePackageItem();
    }

    protected override bool AddEmptyIfNotFull
    {
        get
        {
            return true;
        }
    }

    protected override Type ItemType
    {
        get
        {
            return typeof(HorsePackageProp);
        }
    }
}
