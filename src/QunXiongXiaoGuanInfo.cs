/*
 * Protobuf state of one xiaoguan: its parent daguan id, own id, unlock level, drop item names,
 * star count and fight value. CopyFrom copies the scalars and refills dropItems in place, so the
 * target keeps its own list object while holding the source's strings.
 */
using ProtoBuf;
using System.Collections.Generic;

[ProtoContract]
public sealed class QunXiongXiaoGuanInfo
{
	[ProtoMember(1, IsRequired = true)]
	public int daguanId;

	[ProtoMember(2, IsRequired = true)]
	public int id;

	[ProtoMember(3, IsRequired = true)]
	public int unlockLevel;

	[ProtoMember(4, IsRequired = true)]
	public List<string> dropItems;

	[ProtoMember(5, IsRequired = true)]
	public int star;

    [ProtoMember(6, IsRequired = true)]
    public int fight;

	public QunXiongXiaoGuanInfo()
	{
		dropItems = new List<string>();
	}

	public void CopyFrom(QunXiongXiaoGuanInfo sou)
	{
		daguanId = sou.daguanId;
		id = sou.id;
		unlockLevel = sou.unlockLevel;
		star = sou.star;
		fight = sou.fight;

		dropItems.Clear();

		foreach(string item in sou.dropItems)
		{
			dropItems.Add(item);
		}
	}
}
