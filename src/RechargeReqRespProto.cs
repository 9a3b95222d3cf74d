/*
 * Protobuf messages for claiming the first-recharge gift: the request sends a single int, and the
 * response returns a status flag, the updated FirstPayGiftResp, player info, generals, bag items
 * and an int result code.
 */
using UnityEngine;
using ProtoBuf;
using System.Collections.Generic;

[ProtoContract]
public sealed class RewardFirstPayGiftReq
{
  [ProtoMember(1, IsRequired = true)]
public int val;
}

[ProtoContract]
public sealed class RewardFirstPayGiftResp
{
    [ProtoMember(1, IsRequired = true)]
    public bool status;
	[ProtoMember(2, IsRequired = true)]
    public FirstPayGiftResp firstPayGift;
    [ProtoMember(3, IsRequired = true)]
    public PlayerInfo playerInfo;
    [ProtoMember(4, IsRequired = true)]
    public List<WuJiangBase> infos = new List<WuJiangBase>();
    [ProtoMember(5, IsRequired = true)]
    public List<PackageItemInfo> packageItems = new List<PackageItemInfo>();//背包物品列表
    [ProtoMember(6, IsRequired = true)] public int resultCode;
}
