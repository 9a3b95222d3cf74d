/*
 * Gives the CheckedListBase parent the prefab name and the cell type,
 * ExclusiveQuenchingMaterialItem, for quenching-material rows.
 */
using System;


public sealed class ExclusiveQuenchingMaterialList : CheckedListBase<QuenchingMaterialItem> {
    protected override string PrefabName {
        get {
            return "ui_item_ExclusiveForgeQuenchingMaterial";
        }
    }

    protected override Type ItemType {
        get {
            return typeof (ExclusiveQuenchingMaterialItem);
        }
    }
}
