/*
 * Protobuf request carrying only a player id, and a reply with a success flag, TongTianInfo,
 * PlayerInfo and lists of FightSoulItem and BattleDropItem entries.
 */
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public sealed class TongTianSaoDangReq
{
    [ProtoMember(1, IsRequired = true)]
    public string playerId;
}

[ProtoContract]
public sealed class TongTianSaoDangResp
{
    [ProtoMember(1, IsRequired = true)]
    public bool success;
    [ProtoMember(2, IsRequired = true)]
    public TongTianInfo info;
    [ProtoMember(3, IsRequired = true)]
    public PlayerInfo playerInfo;
    [ProtoMember(4, IsRequired = true)]
    public List<FightSoulItem> fightSoulItems;
    [ProtoMember(5, IsRequired = true)]
    public List<BattleDropItem> rewardItems;

    /// <summary>
    /// Only the two lists are created here; info and playerInfo stay null until set.
    /// </summary>
    public TongTianSaoDangResp()
    {
        this.fightSoulItems = new List<FightSoulItem>();
        this.rewardItems = new List<BattleDropItem>();
    }
}
