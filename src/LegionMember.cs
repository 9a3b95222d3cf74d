/*
 * Describes one legion member as a protobuf-net message, including a list of Packet entries, each
 * identified by an int id. Both classes offer a CopyFrom that refreshes an existing instance in
 * place. LegionMember's CopyFrom rebuilds its packet list element by element.
 */
using System.Collections.Generic;


using ProtoBuf;

[ProtoBuf.ProtoContract]
public sealed class Packet
{
	[ProtoBuf.ProtoMember(1, IsRequired=true)]
	public int id;
	public Packet() {}
	public void CopyFrom(Packet sou)
	{
		id = sou.id;
	}
}
[ProtoBuf.ProtoContract]
public sealed class LegionMember
{
	[ProtoBuf.ProtoMember(1, IsRequired=true)]
	public string playerId;
	[ProtoBuf.ProtoMember(2, IsRequired=true)]
	public string nickName;
	[ProtoBuf.ProtoMember(3, IsRequired=true)]
	public int level;
	[ProtoBuf.ProtoMember(4, IsRequired=true)]
	public string memberType;
	[ProtoBuf.ProtoMember(5, IsRequired=true)]
	public string loginTime;
	[ProtoBuf.ProtoMember(6, IsRequired=true)]
	public string headTexture;
	[ProtoBuf.ProtoMember(7, IsRequired=true)]
	public List<Packet> packets;
	[ProtoBuf.ProtoMember(8, IsRequired=true)]
	public int todayDonate;
	[ProtoBuf.ProtoMember(9, IsRequired=true)]
	public int weekDonate;
	/// <summary>
	/// This field has no ProtoMember attribute, so it is never serialized, and CopyFrom leaves it
	/// unchanged. It exists only on the local object.
	/// </summary>
	public bool hasBattleCount;
	public LegionMember() {packets = new List<Packet>();}
	public void CopyFrom(LegionMember sou)
	{
		playerId = sou.playerId;
		nickName = sou.nickName;
		level = sou.level;
		memberType = sou.memberType;
		loginTime = sou.loginTime;
		headTexture = sou.headTexture;
		// Clearing the list and building new Packet objects means the target never shares Packet
		// instances with sou, so later edits to either list leave the other alone. If sou is this
		// same object, Clear also empties the source and the loop copies nothing.
		packets.Clear();
		for(int i = 0;i < sou.packets.Count;++i)
		{
			Packet temp = new Packet();
			temp.CopyFrom(sou.packets[i]);
			packets.Add(temp);
		}
		todayDonate = sou.todayDonate;
		weekDonate = sou.weekDonate;
	}
}
