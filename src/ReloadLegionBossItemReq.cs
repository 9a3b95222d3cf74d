/*
 * Protobuf request for the server's current state of one legion boss.
 */
using ProtoBuf;

[ProtoContract]
public sealed class ReloadLegionBossItemReq
{
	[ProtoMember(1, IsRequired = true)]
	public int legionId;

	[ProtoMember(2, IsRequired = true)]
	public string bossId;
}
