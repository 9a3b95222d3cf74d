/*
 * Gives the CheckedListBase parent the prefab name and the cell type, ExploreDaGuanItem, for
 * DaGuan rows.
 */
using System;


public sealed class ExploreDaGuanList : CheckedListBase<DaGuanIndex> {
    protected override string PrefabName {
        get {
            return "ui_item_exploredaguan";
        }
    }

    protected override Type ItemType {
        get {
            return typeof (ExploreDaGuanItem);
        }
    }
}
