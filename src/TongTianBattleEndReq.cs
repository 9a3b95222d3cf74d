/*
 * Protobuf contracts for ending a TongTian battle. The request reports the win flag plus each own
 * and enemy wujiang's name and death. The extended response wraps the base result with player,
 * TongTian, floor and fight-soul data.
 */
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public sealed class TongTianResultWuJiang
{
    [ProtoMember(1, IsRequired = true)]
    public string name;
    
    [ProtoMember(2, IsRequired = true)]
    public bool isDead;
}

[ProtoContract]
public sealed class TongTianBattleEndReq
{
    [ProtoMember(1, IsRequired = true)]
    public bool isWin;

    [ProtoMember(2, IsRequired = true)]
    public List<TongTianResultWuJiang> wuJiangs;

    [ProtoMember(3, IsRequired = true)]
    public List<TongTianResultWuJiang> enemies;

    /// <summary>
    /// Lists are created up front, so a request with no entries still carries empty, non-null
    /// lists.
    /// </summary>
    public TongTianBattleEndReq()
    {
        wuJiangs = new List<TongTianResultWuJiang>();
        enemies = new List<TongTianResultWuJiang>();
    }
}

[ProtoContract]
public sealed class TongTianBattleEndResp
{
    [ProtoMember(1, IsRequired = true)]
    public bool isWin;

    [ProtoMember(2, IsRequired = true)]
    public bool isGameOver;

    [ProtoMember(3, IsRequired = true)]
    public List<BattleDropItem> rewardItems;

    public TongTianBattleEndResp()
    {
        rewardItems = new List<BattleDropItem>();
    }
}

[ProtoContract]
public sealed class TongTianBattleEndRespEx
{
    [ProtoMember(1, IsRequired = true)]
    public TongTianBattleEndResp resp;

    [ProtoMember(2, IsRequired = true)]
    public PlayerInfo playerInfo;

    [ProtoMember(3, IsRequired = true)]
    public TongTianInfo info;

    [ProtoMember(4, IsRequired = true)]
    public List<TongTianFloorItem> floors;

    [ProtoMember(5, IsRequired = true)]
    public List<FightSoulItem> fightSoulItems;

    /// <summary>
    /// Only the two lists are pre-created; resp, playerInfo and info stay null until
    /// deserialization fills them.
    /// </summary>
    public TongTianBattleEndRespEx()
    {
        fightSoulItems = new List<FightSoulItem>();
        floors = new List<TongTianFloorItem>();
    }
}
