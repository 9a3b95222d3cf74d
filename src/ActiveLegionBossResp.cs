/*
 * Protobuf reply to an activation request: a summon status code plus the boss's refreshed state.
 */
using ProtoBuf;

[ProtoContract]
public sealed class ActiveLegionBossResp
{
	[ProtoMember(1, IsRequired = true)]
	public int status;

	[ProtoMember(2, IsRequired = true)]
	public LegionBossItem legionBossItem;
}
