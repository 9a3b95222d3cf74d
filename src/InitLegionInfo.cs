/*
 * Gathers the legion summary, the player's own SelfInfo flags, the member list and the player's
 * base info into one protobuf-net message.
 */
using System.Collections.Generic;


using ProtoBuf;

[ProtoBuf.ProtoContract]
public sealed class InitLegionInfo
{
	[ProtoBuf.ProtoMember(1, IsRequired=true)]
	public LegionInfo legionInfo;
	[ProtoBuf.ProtoMember(2, IsRequired=true)]
	public SelfInfo selfInfo;
	[ProtoBuf.ProtoMember(3, IsRequired=true)]
	public List<LegionMember> members;
	[ProtoBuf.ProtoMember(4, IsRequired=true)]
	public PlayerBaseInfo myInfo;
	/// <summary>
	/// The constructor creates the list so members is never null, even when a message carries no
	/// members.
	/// </summary>
	public InitLegionInfo() {members = new List<LegionMember>();}
}
