/*
 * Protobuf reply to the limited-time claim, bundling a success flag, the granted BoxRewardItem,
 * PlayerInfo and updated WuJiangBase and package lists.
 */
using System.Collections.Generic;
using ProtoBuf;
//领取限时大奖
[ProtoContract]
public sealed class RewardLimitWuJiangResp{
    [ProtoMember(1, IsRequired = true)]
    public bool success;
    [ProtoMember(2, IsRequired = true)]
    public BoxRewardItem item;
    [ProtoMember(3, IsRequired = true)]
    public PlayerInfo playerInfo;
    [ProtoMember(4, IsRequired = true)]
    public List<WuJiangBase> infos = new List<WuJiangBase>();
    [ProtoMember(5, IsRequired = true)]
    public List<PackageItemInfo> packageItems = new List<PackageItemInfo>();
}
