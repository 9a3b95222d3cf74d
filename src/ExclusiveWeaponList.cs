/*
 * Gives the CheckedListBase parent the prefab name and the cell type, ExclusiveWeaponItem, for
 * exclusive weapon rows.
 */
using System;


public sealed class ExclusiveWeaponList : CheckedListBase<ExclusiveWeapon> {
    protected override string PrefabName {
        get {
            return "ui_item_ExclusiveForgeWeapon";
        }
    }

    protected override Type ItemType {
        get {
            return typeof (ExclusiveWeaponItem);
        }
    }
}
