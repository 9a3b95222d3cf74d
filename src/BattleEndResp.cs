/*
 * Protobuf message for the result of a finished battle: player experience, money, level and
 * experience-bar changes, the win flag, per-hero results, dropped items and a few counters. Every
 * member is marked IsRequired. The two lists start empty, so a freshly built object never holds
 * null there.
 */
using System.Collections.Generic;
using ProtoBuf;

[global::ProtoBuf.ProtoContract()]
public sealed class BattleEndResp
{
    [global::ProtoBuf.ProtoMember(1, IsRequired = true)]
    public int playerExpAdd;
    [global::ProtoBuf.ProtoMember(2, IsRequired = true)]
    public int moneyAdd;
    [global::ProtoBuf.ProtoMember(3, IsRequired = true)]
    public int playerOldLevel;
    [global::ProtoBuf.ProtoMember(4, IsRequired = true)]
    public int playerNewLevel;
    [global::ProtoBuf.ProtoMember(5, IsRequired = true)]
    public float oldPlayerExpRate;
    [global::ProtoBuf.ProtoMember(6, IsRequired = true)]
    public float newPlayerExpRate;
    [global::ProtoBuf.ProtoMember(7, IsRequired = true)]
    public bool isWin;
    [global::ProtoBuf.ProtoMember(8, IsRequired = true)]
    public List<BattleEndWuJiang> wuJiangs = new List<BattleEndWuJiang>();
    [global::ProtoBuf.ProtoMember(9, IsRequired = true)]
    public List<BattleDropItem> items = new List<BattleDropItem>();
    [global::ProtoBuf.ProtoMember(10, IsRequired = true)]
    public int count;
    [global::ProtoBuf.ProtoMember(11, IsRequired = true)]
    public int needPower;
    [global::ProtoBuf.ProtoMember(12, IsRequired = true)]
    public int leaveCount;
    [global::ProtoBuf.ProtoMember(13, IsRequired = true)]
    public int star;
}
