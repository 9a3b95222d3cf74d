/*
 * List of YaoShuiPropItem cells built from the "ui_item_exp" prefab.
 */
using UnityEngine;
using System;

public sealed class YaoShuiPropList: ListBase<YaoShuiItem> {
	protected override string PrefabName {
		get {
			return "ui_item_exp";
		}
	}

	protected override Type ItemType {
		get {
			return typeof(YaoShuiPropItem);
		}
	}
}
