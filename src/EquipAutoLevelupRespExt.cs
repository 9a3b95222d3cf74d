/*
 * Protobuf message that pairs an auto level-up result with updated hero and player data.
 */
using ProtoBuf;

[ProtoContract]
public sealed class EquipAutoLevelupRespExt
{
	[ProtoMember(1, IsRequired = true)]
	public EquipAutoLevelupResp resp;

	[ProtoMember(2, IsRequired = true)]
	public WuJiang wuJiang;

	[ProtoMember(3, IsRequired = true)]
	public PlayerInfo playerInfo;
}
