/*
 * Destiny list that builds its rows as DestinyItem components from the ui_item_destiny prefab.
 */
using System;
using UnityEngine;

public sealed class DestinyList : ListBase<Destiny> {
	protected override string PrefabName
	{
		get { return UIPage.ui_item_destiny.ToString(); }
	}
	
	protected override Type ItemType
	{
		get { return typeof(DestinyItem); }
	}
}
