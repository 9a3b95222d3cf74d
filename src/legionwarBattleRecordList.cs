/*
 * Declares the battle record list by giving its item prefab name for asset lookup and its row
 * component type.
 */
using UnityEngine;
using System;

public sealed class legionwarBattleRecordList : ListBase<LegionWarFightRecord>
{
	// 返回子项预设prefab的名字，这个会用于Asset Bundle检索
	protected override string PrefabName
	{
		get { return "ui_item_legionwarBattleRecord"; }
	}

	// 返回基础子项的类型
	protected override Type ItemType
	{
		get { return typeof (legionwarBattleRecordItem); }
	}
}
