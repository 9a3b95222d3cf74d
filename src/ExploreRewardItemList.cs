/*
 * Gives the ListBase parent the prefab name and the cell type, ExploreRewardItemProp, for reward
 * rows.
 */
using System;


public sealed class ExploreRewardItemList : ListBase<RewardItem> {
    protected override string PrefabName {
        get {
            return "ui_item_explorereward";
        }
    }

    protected override Type ItemType {
        get {
            return typeof (ExploreRewardItemProp);
        }
    }
}
