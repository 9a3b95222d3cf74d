/*
 * Protobuf messages for redeeming a gift code: the request sends the code string, and the response
 * returns an int status with the granted rewards, updated player info, generals and bag items.
 */
using ProtoBuf;
using System.Collections.Generic;

//领取礼包码
[ProtoContract]
public sealed class GiftCodeReq
{
	[ProtoMember(1, IsRequired = true)]
	public string code;
}
//
[ProtoContract]
public sealed class GiftCodeResp
{
	[ProtoMember(1, IsRequired = true)]
	public int status;
	[ProtoMember(2, IsRequired = true)]
	public List<RewardItem> items = new List<RewardItem>();
	[ProtoMember(3, IsRequired = true)]
	public PlayerInfo playerInfo;//更新铜钱、元宝、粮草
    [ProtoMember(4, IsRequired = true)]
    public List<WuJiangBase> infos = new List<WuJiangBase>();//武将信息
    [ProtoMember(5, IsRequired = true)]
    public List<PackageItemInfo> packageItems = new List<PackageItemInfo>();//背包物品列表
}
