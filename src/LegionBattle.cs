/*
 * LegionBattleReq sends only an opponent id. LegionBattleResp returns an int status together with
 * the player's SelfInfo, a PlayerInfo and a LevelInfo. LegionBattleStatus holds three codes, 0 to
 * 2, for that status.
 */
using ProtoBuf;

[ProtoBuf.ProtoContract]
public sealed class LegionBattleReq
{
	[ProtoBuf.ProtoMember(1, IsRequired=true)]
	public string oppId;
	public LegionBattleReq() {}
}
public sealed class LegionBattleStatus
{
	public const int status_success = 0;
	public const int status_NoCount = 1;
	public const int status_NotInArmy = 2;
}
[ProtoBuf.ProtoContract]
public sealed class LegionBattleResp
{
	[ProtoBuf.ProtoMember(1, IsRequired=true)]
	public int status;
	[ProtoBuf.ProtoMember(2, IsRequired=true)]
	public SelfInfo selfInfo;
	[ProtoBuf.ProtoMember(3, IsRequired=true)]
	public PlayerInfo playerInfo;
	[ProtoBuf.ProtoMember(4, IsRequired=true)]
	public LevelInfo levelInfo;
	public LegionBattleResp() {}
}
