/*
 * Defines the protobuf-net messages for claiming a packet from a legion, plus integer result
 * codes. LegionPacketReq names the player, army, member and packet. LegionPacketResp returns a
 * status, the member, gold amounts, claim counts, a list of LegionPacketLog entries and player
 * info. Every member is marked IsRequired, so protobuf-net writes it even when it holds a default
 * value.
 */
using System.Collections.Generic;


using ProtoBuf;

[ProtoBuf.ProtoContract]
public sealed class LegionPacketLog
{
	[ProtoBuf.ProtoMember(1, IsRequired=true)]
	public string playerId;
	[ProtoBuf.ProtoMember(2, IsRequired=true)]
	public string nickName;
	[ProtoBuf.ProtoMember(3, IsRequired=true)]
	public int gold;
	public LegionPacketLog() {}
}
[ProtoBuf.ProtoContract]
public sealed class LegionPacketReq
{
	[ProtoBuf.ProtoMember(1, IsRequired=true)]
	public string playerId;
	[ProtoBuf.ProtoMember(2, IsRequired=true)]
	public int armyId;
	[ProtoBuf.ProtoMember(3, IsRequired=true)]
	public string memberId;
	[ProtoBuf.ProtoMember(4, IsRequired=true)]
	public int packetId;
	public LegionPacketReq() {}
}
/// <summary>
/// These are plain constants and are not part of the contract. LegionPacketResp.status is an
/// ordinary int, so nothing here limits it to these four values.
/// </summary>
public sealed class LegionPacketStatus
{
	public const int Status_Success = 0;
	public const int Status_PacketIsEmpty = 1;
	public const int Status_NotInArmy = 2;
	public const int Status_GotBefore = 3;
}
[ProtoBuf.ProtoContract]
public sealed class LegionPacketResp
{
	[ProtoBuf.ProtoMember(1, IsRequired=true)]
	public int status;
	[ProtoBuf.ProtoMember(2, IsRequired=true)]
	public LegionMember member;
	[ProtoBuf.ProtoMember(3, IsRequired=true)]
	public int gold;
	[ProtoBuf.ProtoMember(4, IsRequired=true)]
	public int pickedCount;
	[ProtoBuf.ProtoMember(5, IsRequired=true)]
	public int allCount;
	[ProtoBuf.ProtoMember(6, IsRequired=true)]
	public List<LegionPacketLog> logs;
	[ProtoBuf.ProtoMember(7, IsRequired=true)]
	public PlayerInfo playerInfo;
	[ProtoBuf.ProtoMember(8, IsRequired=true)]
	public int totalGold;
	/// <summary>
	/// Creating the list up front lets protobuf-net append the deserialized entries, and keeps logs
	/// non-null when none arrive.
	/// </summary>
	public LegionPacketResp() {logs = new List<LegionPacketLog>();}
}
