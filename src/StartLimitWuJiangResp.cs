/*
 * Protobuf reply that pairs a success flag with a nested LimitWuJiangResp, PlayerInfo and lists of
 * WuJiangBase entries, package items and RewardItem entries.
 */
using System.Collections.Generic;
using ProtoBuf;

//获取限时精英
[ProtoContract]
public sealed class StartLimitWuJiangResp{
    [ProtoMember(1, IsRequired = true)]
    public bool success;
    [ProtoMember(2, IsRequired = true)]
    public LimitWuJiangResp resp;
    [ProtoMember(3, IsRequired = true)]
    public PlayerInfo playerInfo;
    [ProtoMember(4, IsRequired = true)]
    public List<WuJiangBase> infos = new List<WuJiangBase>();
    [ProtoMember(5, IsRequired = true)]
    public List<PackageItemInfo> packageItems = new List<PackageItemInfo>();
    [ProtoMember(6, IsRequired = true)]
    public List<RewardItem> rewardItems = new List<RewardItem> ();
}
