/*
 * Protobuf reply to a gift purchase, returning updated player info plus lists of WuJiangBase
 * entries, package items and reward items, each list starting as an empty instance.
 */
using System.Collections.Generic;
using ProtoBuf;
 
[ProtoContract]
public sealed class BuyGiftResp
{
	[ProtoMember(1, IsRequired = true)]
	public PlayerInfo playerInfo;

	[ProtoMember(2, IsRequired = true)]
	public List<WuJiangBase> wuJiangs = new List<WuJiangBase>();

	[ProtoMember(3, IsRequired = true)]
	public List<PackageItemInfo> items = new List<PackageItemInfo>();

	[ProtoMember(4, IsRequired = true)]
	public List<RewardItem> rewardItems = new List<RewardItem>();
}
