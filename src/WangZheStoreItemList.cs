/*
 * Store list whose entries are built from the "ui_win_wzstore_content" prefab with a StoreItemProp
 * component; playFx triggers the effect on each entry that has one.
 */
using System;
using UnityEngine;
public sealed class WangZheStoreItemList : ListBase<StoreItem>
{
	protected override string PrefabName {
		get {
			return "ui_win_wzstore_content";
		}
	}

	protected override Type ItemType {
		get {
			return typeof(StoreItemProp);
		}
	}

	public void playFx ()
	{
		for (var i = 0; i < items.Count; i++) {
			var item = items [i];
			StoreItemProp prop = item.GetComponent<StoreItemProp> ();
			if (prop != null) {
				prop.playFx ();
			}
		}
	}
}
