/*
 * LegionLogReq names a player and an army. LegionLogResp returns a list of LegionLogVal entries,
 * each a pair of date and content strings, plus a success flag.
 */
using System.Collections.Generic;


using ProtoBuf;

[ProtoBuf.ProtoContract]
public sealed class LegionLogVal
{
	[ProtoBuf.ProtoMember(1, IsRequired=true)]
	public string date;
	[ProtoBuf.ProtoMember(2, IsRequired=true)]
	public string content;
	public LegionLogVal() {}
}
[ProtoBuf.ProtoContract]
public sealed class LegionLogReq
{
	[ProtoBuf.ProtoMember(1, IsRequired=true)]
	public string playerId;
	[ProtoBuf.ProtoMember(2, IsRequired=true)]
	public int armyId;
	public LegionLogReq() {}
}
[ProtoBuf.ProtoContract]
public sealed class LegionLogResp
{
	[ProtoBuf.ProtoMember(1, IsRequired=true)]
	public List<LegionLogVal> logs;
	[ProtoBuf.ProtoMember(2, IsRequired=true)]
	public bool success;
	/// <summary>
	/// The list exists from construction, so logs is non-null even when the response holds no
	/// entries.
	/// </summary>
	public LegionLogResp() {logs = new List<LegionLogVal>();}
}
