/*
 * Protobuf message holding official and officialRank strings and an integer score.
 */
using ProtoBuf;

[ProtoContract]
public sealed class CrossPvpPlayerInfo
{
	[ProtoMember(1, IsRequired = true)]
	public string official;
	[ProtoMember(2, IsRequired = true)]
	public string officialRank;
	[ProtoMember(3, IsRequired = true)]
	public int score;
}
