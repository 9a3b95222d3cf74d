/*
 * Defines the protobuf-net messages for legion join applications. LegionApplyReq carries a player
 * id and an army id. LegionApplyResp returns a list of ApplyRecord entries and a status.
 * ApprovalApplyReq carries a decision on one player through a bool accept flag, and
 * ApprovalApplyResp answers with a status and a LegionMember.
 */
using System.Collections.Generic;


using ProtoBuf;

[ProtoBuf.ProtoContract]
public sealed class ApplyRecord
{
	[ProtoBuf.ProtoMember(1, IsRequired=true)]
	public string playerId;
	[ProtoBuf.ProtoMember(2, IsRequired=true)]
	public string nickName;
	[ProtoBuf.ProtoMember(3, IsRequired=true)]
	public int level;
	[ProtoBuf.ProtoMember(4, IsRequired=true)]
	public string headTexture;
	public ApplyRecord() {}
}
[ProtoBuf.ProtoContract]
public sealed class LegionApplyReq
{
	[ProtoBuf.ProtoMember(1, IsRequired=true)]
	public string playerId;
	[ProtoBuf.ProtoMember(2, IsRequired=true)]
	public int armyId;
	public LegionApplyReq() {}
}
[ProtoBuf.ProtoContract]
public sealed class LegionApplyResp
{
	[ProtoBuf.ProtoMember(1, IsRequired=true)]
	public List<ApplyRecord> records;
	[ProtoBuf.ProtoMember(2, IsRequired=true)]
	public int status;
	public LegionApplyResp() {records = new List<ApplyRecord>();}
}
/// <summary>
/// Eight distinct int codes from 0 to 7. They are not serialized themselves, and the status fields
/// are plain ints that nothing here checks against them.
/// </summary>
public sealed class ApplyStatus
{
	public const int Pass = 0;
	public const int NoAuthority = 1;
	public const int Joined = 2;
	public const int ApplyCanceled = 3;
	public const int Full = 4;
	public const int JoinedOther = 5;
	public const int Deny = 6;
	public const int NoSuchArmy = 7;
}
[ProtoBuf.ProtoContract]
public sealed class ApprovalApplyReq
{
	/// <summary>
	/// On the wire this field is identified only by tag 1. Renaming it keeps the message format
	/// intact but breaks any C# code that refers to it.
	/// </summary>
	[ProtoBuf.ProtoMember(1, IsRequired=true)]
	public string cheifId;
	[ProtoBuf.ProtoMember(2, IsRequired=true)]
	public string playerId;
	[ProtoBuf.ProtoMember(3, IsRequired=true)]
	public int armyId;
	[ProtoBuf.ProtoMember(4, IsRequired=true)]
	public bool accept;
	public ApprovalApplyReq() {}
}
[ProtoBuf.ProtoContract]
public sealed class ApprovalApplyResp
{
	[ProtoBuf.ProtoMember(1, IsRequired=true)]
	public int status;
	[ProtoBuf.ProtoMember(2, IsRequired=true)]
	public LegionMember member;
	public ApprovalApplyResp() {}
}
