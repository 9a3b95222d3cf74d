/*
 * Protobuf reply to a battle end report. The result screen reads status to decide which of the
 * hurt, silver, kill text and jt values it shows.
 */
using ProtoBuf;

[ProtoContract]
public sealed class LegionBossBattleEndResp
{
	[ProtoMember(1, IsRequired = true)]
	public int status;

	[ProtoMember(2, IsRequired = true)]
	public int totalHurt;

	[ProtoMember(3, IsRequired = true)]
	public PlayerInfo playerInfo;

	[ProtoMember(4, IsRequired = true)]
	public int silver;

	[ProtoMember(5, IsRequired = true)]
	public int jt;

	[ProtoMember(6, IsRequired = true)]
	public string lastAttackNickName;
}
