/*
 * Checked list of boss ids whose rows come from the ui_item_boss prefab as BossItemProp items.
 */
using System;

public sealed class BossList : CheckedListBase<int>
{
	protected override string PrefabName {
		get {
			return "ui_item_boss";
		}
	}
	
	protected override Type ItemType {
		get {
			return typeof(BossItemProp);
		}
	}
}
