/*
 * Protobuf record of a finished QunXiong fight: the daguan and xiaoguan, the win flag, the player
 * count, the kill list and the duration. The kill list starts empty rather than null.
 */
using ProtoBuf;
using System.Collections.Generic;

[ProtoContract]
public sealed class QunXiongEndPB
{
	[ProtoMember(1, IsRequired = true)]
	public int daguanID;

	[ProtoMember(2, IsRequired = true)]
	public int xiaoguanID;

	[ProtoMember(3, IsRequired = true)]
	public bool isWin;

	[ProtoMember(4, IsRequired = true)]
	public int activePlayerCount;

	[ProtoMember(5, IsRequired = true)]
	public List<KillWuJiangItem> killItems;

    [ProtoMember(6, IsRequired = true)]
    public int duration;

    public QunXiongEndPB()
	{
		killItems = new List<KillWuJiangItem>();
	}
}
