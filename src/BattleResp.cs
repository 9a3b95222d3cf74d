/*
 * Protobuf reply holding both formation ids and a LevelInfo object for the battle.
 */
using ProtoBuf;

[ProtoContract]
public sealed class BattleResp
{
	[ProtoMember(1, IsRequired = true)]
	public int myFormationId;
	[ProtoMember(2, IsRequired = true)]
	public int oppFormationId;
	[ProtoMember(3, IsRequired = true)]
	public LevelInfo levelInfo;
}
