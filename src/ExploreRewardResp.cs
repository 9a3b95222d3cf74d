/*
 * Protobuf-net response carrying a success flag, reward items, an ExploreResp, player info,
 * WuJiangBase and package item lists, and optional WuJiang details.
 */
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract()]
public sealed class ExploreRewardResp
{

    [ProtoMember(1, IsRequired = true)]
    public bool success;

    [ProtoMember(2, IsRequired = true)]
    public List<RewardItem> rewardItems;

    [ProtoMember(3, IsRequired = true)]
    public ExploreResp resp;

    [ProtoMember(4, IsRequired = true)]
    public PlayerInfo playerInfo;

    [ProtoMember(5, IsRequired = true)]
    public List<WuJiangBase> infos;

    [ProtoMember(6, IsRequired = true)]
    public List<PackageItemInfo> packageItems;

    /// <summary>
    /// The only optional member here; the message may omit it, leaving the constructor's empty list
    /// in place.
    /// </summary>
    [ProtoMember(7, IsRequired = false)]
    public List<WuJiang> wuJiangDetails;

    public ExploreRewardResp()
    {
        this.rewardItems = new List<RewardItem>();
        this.infos = new List<WuJiangBase>();
        this.packageItems = new List<PackageItemInfo>();
        this.wuJiangDetails = new List<WuJiang>();
    }
}
