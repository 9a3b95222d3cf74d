/*
 * Protobuf envelope that pairs a BattleEndResp with the player's info and formation. The first
 * three members are required. The hero details, hero base infos and package items are optional
 * lists that start empty.
 */
using System.Collections.Generic;
using ProtoBuf;

[global::ProtoBuf.ProtoContract()]
public sealed class BattleEndRespExt
{
    [global::ProtoBuf.ProtoMember(1, IsRequired = true)]
    public BattleEndResp resp;
    [global::ProtoBuf.ProtoMember(2, IsRequired = true)]
    public PlayerInfo playerInfo;
    [global::ProtoBuf.ProtoMember(3, IsRequired = true)]
    public Formation formation;
    [global::ProtoBuf.ProtoMember(4, IsRequired = false)]
    public List<WuJiang> wuJiangDetails = new List<WuJiang>();
    [global::ProtoBuf.ProtoMember(5, IsRequired = false)]
    public List<WuJiangBase> infos = new List<WuJiangBase>();

    //新增装备，方便玩家换装服务器缓存刷新背包
    [global::ProtoBuf.ProtoMember(6, IsRequired = false)]
    public List<PackageItemInfo> packageItems = new List<PackageItemInfo>();
}
