/*
 * A list of DropItem cells built from the ui_item_drop prefab; when the list is not full it is
 * padded with empty strings, which DropItem shows as blank cells.
 */
using System;
using UnityEngine;

public sealed class DropItemList : ListBase<string>
{
	protected override string PrefabName
	{
		get
		{
			return "ui_item_drop";
		}
	}

	protected override Type ItemType
	{
		get
		{
			return typeof(DropItem);
		}
	}

	protected override bool AddEmptyIfNotFull
	{
		get
		{
			return true;
		}
	}

	protected override string CreateEmptyItem()
	{
		return string.Empty;
	}
}
