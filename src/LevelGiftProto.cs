/*
 * Protobuf messages for level-reached gift packs: each LevelGiftItem holds a level, whether it was
 * claimed and its rewards; RewardLevelGiftReq claims one level, and the response returns the
 * updated item, player info, bag items, generals and whether every pack is claimed.
 */
using UnityEngine;
using ProtoBuf;
using System.Collections.Generic;


//达成指定等级领取礼包//--------------------------------
[ProtoContract]
public sealed class LevelGiftItem
{
	[ProtoMember(1, IsRequired = true)]
    public int level;																	//等级
	[ProtoMember(2, IsRequired = true)]
    public bool received;																//是否已领取
	[ProtoMember(3, IsRequired = true)]
    public List<RewardItem> rewardItems = new List<RewardItem>();//奖品列表

    public void CopyFrom(LevelGiftItem sou)
    {
        level = sou.level;
        received = sou.received;
        // A null or empty source list leaves the current rewards untouched; otherwise this object
        // takes the source's list reference rather than a copy of it.
        if (sou.rewardItems != null && sou.rewardItems.Count > 0)
        {
            rewardItems = sou.rewardItems;
        }
    }
}
//
[ProtoContract]
public sealed class RewardLevelGiftReq
{
	[ProtoMember(1, IsRequired = true)]
	public int Level;
}
//
[ProtoContract]
public sealed class RewardLevelGiftResp
{
	[ProtoMember(1, IsRequired = true)]
    public bool success;
	[ProtoMember(2, IsRequired = true)]
    public LevelGiftItem item;															//领取状态
	[ProtoMember(3, IsRequired = true)]
    public PlayerInfo playerInfo;//更新铜钱、元宝、粮草
    [ProtoMember(4, IsRequired = true)]
    public List<PackageItemInfo> packageItems = new List<PackageItemInfo>();//背包物品列表
    [ProtoMember(5, IsRequired = true)]
    public List<WuJiangBase> infos = new List<WuJiangBase>();//武将信息
    [ProtoMember(6, IsRequired = true)]
    public bool allReceived;																//true：全部领取完；false未领取完
}
