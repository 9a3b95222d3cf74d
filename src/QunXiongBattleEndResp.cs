/*
 * Protobuf message that bundles a battle-end result with the QunXiongDaGuanInfo and
 * QunXiongXiaoGuanInfo it updates.
 */
using ProtoBuf;

[ProtoContract]
public sealed class QunXiongBattleEndResp
{
	[ProtoMember(1, IsRequired = true)]
	public BattleEndRespExt battleEndResp;

	[ProtoMember(2, IsRequired = true)]
	public QunXiongDaGuanInfo daGuanInfo;

	[ProtoMember(3, IsRequired = true)]
	public QunXiongXiaoGuanInfo xiaoGuanInfo;
}
