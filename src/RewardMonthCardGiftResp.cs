/*
 * Protobuf response for claiming the month-card gift: a success flag, the refreshed MonthCardResp,
 * player info, new generals, bag items, a separate reward list and an int result code, each member
 * marked required in the contract.
 */
using UnityEngine;
using ProtoBuf;
using System.Collections.Generic;

[ProtoContract]
public sealed class RewardMonthCardGiftResp
{
    [ProtoMember(1, IsRequired = true)]
    public bool success;
    [ProtoMember(2, IsRequired = true)]
    public MonthCardResp monthCardResp;
    [ProtoMember(3, IsRequired = true)]
    public PlayerInfo playerInfo;//更新铜钱、元宝、粮草
    [ProtoMember(4, IsRequired = true)]
    public List<WuJiangBase> infos = new List<WuJiangBase>();//新武将信息
    [ProtoMember(5, IsRequired = true)]
    public List<PackageItemInfo> packageItems = new List<PackageItemInfo>();//背包物品列表
    [ProtoMember(6, IsRequired = true)]
    public List<RewardItem> rewardItemList = new List<RewardItem>();//冲200元送VIP10获得的14个武将信息
    [ProtoMember(7, IsRequired = true)] public int resultCode;
}
