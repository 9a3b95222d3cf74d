/*
 * Protobuf reply after claiming a lifetime card gift: success flag, updated card state, player
 * info, WuJiangBase and package item lists, the rewards granted and a result code.
 */
using ProtoBuf;
using System.Collections.Generic;

[ProtoContract()]
public sealed class RewardLifeTimeCardGiftResp
{
    [ProtoMember(1, IsRequired = true)]
    public bool success;
    [ProtoMember(2, IsRequired = true)]
    public LifeTimeCardResp lifeTimeCardResp;
    [ProtoMember(3, IsRequired = true)]
    public PlayerInfo playerInfo;
    [ProtoMember(4, IsRequired = true)]
    public List<WuJiangBase> infos;
    [ProtoMember(5, IsRequired = true)]
    public List<PackageItemInfo> packageItems;
    [ProtoMember(6, IsRequired = true)]
    public List<RewardItem> rewardItemList;

    public RewardLifeTimeCardGiftResp()
    {
        infos = new List<WuJiangBase>();
        packageItems = new List<PackageItemInfo>();
        rewardItemList = new List<RewardItem>();
    }
    /// <summary>
    /// Declared after the constructor but tagged 7; protobuf-net orders fields by tag, not by their
    /// place in the source.
    /// </summary>
    [ProtoMember(7, IsRequired = true)] public int resultCode;
}
