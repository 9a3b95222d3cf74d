/*
 * Per-VIP-level protobuf record; SysInfo.CurrentVIPLevelInfo picks the one whose vip equals the
 * player's level.
 */
using ProtoBuf;

[ProtoContract]
public sealed class VIPLevelInfo
{
	[ProtoMember(1, IsRequired = true)]
	public int vip;
	[ProtoMember(2, IsRequired = true)]
	public int alwaysAttackCount;
	[ProtoMember(3, IsRequired = true)]
	public int tongTianCount;
}
