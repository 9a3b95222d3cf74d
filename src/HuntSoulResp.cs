/*
 * Protobuf response with three Result_ constants, an int type, two lists, nested message objects
 * and 64-bit and 32-bit numeric fields, all marked required.
 */
using ProtoBuf;
using System.Collections.Generic;

[ProtoContract]
public sealed class HuntSoulResp
{
    public const int Result_success = 1;// 成功
    public const int Result_noMoney = 2;// 钱不够
    public const int Result_full = 3;// 格子不足

    /// <summary>
    /// No Result_ constant is defined for values other than 1, 2 or 3.
    /// </summary>
    [ProtoMember(1, IsRequired = true)]
    public int type;

    /// <summary>
    /// Both lists start empty rather than null, so code can iterate them right after construction
    /// without a null check.
    /// </summary>
    [ProtoMember(2, IsRequired = true)]
    public List<HuntSoulRespItem> items = new List<HuntSoulRespItem>();

    [ProtoMember(3, IsRequired = true)]
    public List<FightSoulItem> addFightSouls = new List<FightSoulItem>();

    /// <summary>
    /// These nested message fields start null and stay null unless assigned.
    /// </summary>
    [ProtoMember(4, IsRequired = true)]
    public PlayerInfo playerInfo;

    [ProtoMember(5, IsRequired = true)]
    public HuntSoulInitResp resp;

    [ProtoMember(6, IsRequired = true)]
    public int todayHuntSoulCount;
    [ProtoMember(7, IsRequired = true)] public bool hasMoney;
    [ProtoMember(8, IsRequired = true)] public FreePowerResp freePowerInfo;
    /// <summary>
    /// coolDown, silverCoolDown, silver and levelSilver are 64-bit, while gold and exp are 32-bit
    /// ints.
    /// </summary>
    [ProtoMember(9, IsRequired = true)] public long coolDown;
    [ProtoMember(10, IsRequired = true)] public long silverCoolDown;
    [ProtoMember(11, IsRequired = true)] public long silver;
    [ProtoMember(12, IsRequired = true)] public long levelSilver;
    [ProtoMember(13, IsRequired = true)] public int gold;
    [ProtoMember(14, IsRequired = true)] public int exp;
}
