/*
 * Tells the generic list which prefab name and row component build packet log rows.
 */
using System;

public sealed class legionpacketlogList : ListBase<LegionPacketLog>
{
	protected override string PrefabName
	{
		get { return "ui_item_legionpacketlog"; }
	}
	
	protected override Type ItemType
	{
		get { return typeof(legionpacketlogItem); }
	}
}
