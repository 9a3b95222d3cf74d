/*
 * Protobuf messages for the VIP benefit: VIPGiftResp says whether it was claimed and lists its
 * rewards, and RewardVIPGiftResp returns a success flag, the refreshed benefit, player info, bag
 * items and an int result code.
 */
using UnityEngine;
using ProtoBuf;
using System.Collections.Generic;

//VIP福利----------------------------------------------------
[ProtoContract]
public sealed class VIPGiftResp
{
	[ProtoMember(1, IsRequired = true)]
    public bool received;
	[ProtoMember(2, IsRequired = true)]
    public List<RewardItem> rewardItemList;

    public void CopyFrom(VIPGiftResp sou)
    {
        received = sou.received;
        // rewardItemList has no initializer, so it can be null; a null or empty source keeps the
        // existing list, otherwise the source's list reference is taken.
        if (sou.rewardItemList != null && sou.rewardItemList.Count > 0)
        {
            rewardItemList = sou.rewardItemList;
        }
    }
}

[ProtoContract]
public sealed class RewardVIPGiftResp
{
    [ProtoMember(1, IsRequired = true)]
    public bool status;
    [ProtoMember(2, IsRequired = true)]
    public VIPGiftResp vipGiftResp;
    [ProtoMember(3, IsRequired = true)]
    public PlayerInfo playerInfo;//更新铜钱、元宝、粮草
    [ProtoMember(4, IsRequired = true)]
    public List<PackageItemInfo> packageItems = new List<PackageItemInfo>();//背包物品列表
    [ProtoMember(5, IsRequired = true)] public int resultCode;
}
