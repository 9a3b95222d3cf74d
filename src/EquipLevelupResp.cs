/*
 * Protobuf reply to a single equipment level-up, carrying the updated hero and player data.
 */
using ProtoBuf;

[ProtoContract]
public sealed class EquipLevelupResp
{
	[ProtoMember(1, IsRequired = true)]
	public int status;

	[ProtoMember(2, IsRequired = true)]
	public WuJiang wuJiang;

	[ProtoMember(3, IsRequired = true)]
	public PlayerInfo playerInfo;
}
