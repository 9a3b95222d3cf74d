/*
 * Protobuf messages for the seven-day login gift: each LoginGiftItem has a day, a 0/1 claim status
 * and rewards; RewardLoginGiftReq claims the pack for one day, and the response carries the
 * updated item, player info, bag items, generals and an all-claimed flag.
 */
using UnityEngine;
using ProtoBuf;
using System.Collections.Generic;

//7天登录礼包----------------------------------------------------
[ProtoContract]
public sealed class LoginGiftItem
{
	[ProtoMember(1, IsRequired = true)]
    public int day;																		//天数
	[ProtoMember(2, IsRequired = true)]
    public int status;																	//领取情况 0:未领取  1:已领取
	[ProtoMember(3, IsRequired = true)]
    public List<RewardItem> rewardItems = new List<RewardItem>();//奖品列表

    public void CopyFrom(LoginGiftItem sou)
    {
        day = sou.day;
        status = sou.status;
        // Rewards are replaced only by a non-empty source list, and then by reference, so an
        // update that arrives without rewards keeps the ones already held.
        if (sou.rewardItems != null && sou.rewardItems.Count > 0)
        {
            rewardItems = sou.rewardItems;
        }
    }
}
//
[ProtoContract]
public sealed class RewardLoginGiftReq
{
	[ProtoMember(1, IsRequired = true)]
    public int day;																		//领取指定那一天的礼包奖励
}

//
[ProtoContract]
public sealed class RewardLoginGiftResp
{
	[ProtoMember(1, IsRequired = true)]
    public bool success;
	[ProtoMember(2, IsRequired = true)]
    public LoginGiftItem item;															//领取状态
	[ProtoMember(3, IsRequired = true)]
    public PlayerInfo playerInfo;//更新铜钱、元宝、粮草
    [ProtoMember(4, IsRequired = true)]
    public List<PackageItemInfo> packageItems = new List<PackageItemInfo>();//背包物品列表
    [ProtoMember(5, IsRequired = true)]
    public List<WuJiangBase> infos = new List<WuJiangBase>();//武将信息
    [ProtoMember(6, IsRequired = true)]
    public bool allReceived;																//true：全部领取完；false未领取完
}
