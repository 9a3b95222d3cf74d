/*
 * Protobuf request reporting the damage dealt to one legion boss when a battle ends.
 */
using ProtoBuf;

[ProtoContract]
public sealed class LegionBossBattleEndReq
{
	[ProtoMember(1, IsRequired = true)]
	public int legionId;

	[ProtoMember(2, IsRequired = true)]
	public string bossId;

	[ProtoMember(3, IsRequired = true)]
	public int hurt;
}
