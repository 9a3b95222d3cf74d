/*
 * Protobuf response after a PVP battle, holding the battle result, refreshed PVP state, a mail,
 * the rank before and after, and rewardGold.
 */
using ProtoBuf;
using ProtoTest;

[ProtoContract]
public sealed class PVPBattleEndResp
{
    [ProtoMember(1, IsRequired = true)]
    public BattleEndRespExt battleEnd;
    [ProtoMember(2, IsRequired = true)]
    public PVPInfo pvpInfo;
    [ProtoMember(3, IsRequired = true)]
    public PlayerMailDetail rankMail;
    [ProtoMember(4, IsRequired = true)]
    public int oldRank;
    [ProtoMember(5, IsRequired = true)]
    public int newRank;
    [ProtoMember(6, IsRequired = true)]
    public int rewardGold;
}
