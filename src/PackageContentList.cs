/*
 * Checked list of package cells built from the "ui_win_package_content" prefab as
 * PackageContentProp items; AddEmptyIfNotFull asks the base list to pad with items from
 * CreateEmptyItem.
 */
using System;
using UnityEngine;

public sealed class PackageContentList : CheckedListBase<PackageItemInfo>
{
	protected override string PrefabName
	{
		get
		{
			return "ui_win_package_content";
		}
	}
	
	protected override PackageItemInfo CreateEmptyItem()
	{
		return new PackageItemInfo();
	}
	
	protected override bool AddEmptyIfNotFull
	{
		get
		{
			return true;
		}
	}
	
	protected override Type ItemType
	{
		get
		{
			return typeof(PackageContentProp);
		}
	}
}
