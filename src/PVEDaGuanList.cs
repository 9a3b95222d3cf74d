/*
 * Supplies the prefab name and the PVEDaGuanItem type that the checked list base uses to build
 * DaGuanIndex items.
 */
using System;
using UnityEngine;

public sealed class PVEDaGuanList : CheckedListBase<DaGuanIndex>
{
	protected override string PrefabName
	{
		get { return "ui_item_pvedaguan"; }
	}

	protected override Type ItemType
	{
		get { return typeof(PVEDaGuanItem); }
	}
}
