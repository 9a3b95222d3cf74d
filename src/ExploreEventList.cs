/*
 * Gives the ListBase parent the prefab name and the cell type, ExploreEventItemProp, for event log
 * rows.
 */
using System;


public sealed class ExploreEventList : ListBase<EventResult> {
    protected override string PrefabName {
        get {
            return "ui_item_exploreevent";
        }
    }

    protected override Type ItemType {
        get {
            return typeof (ExploreEventItemProp);
        }
    }
}
