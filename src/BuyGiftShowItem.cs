/*
 * Protobuf entry for a gift offer: id, itemId, a float price, point, and its RewardItem list,
 * which the constructor creates empty.
 */
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public sealed class BuyGiftShowItem
{
	[ProtoMember(1, IsRequired = true)]
	public int id;
	[ProtoMember(2, IsRequired = true)]
	public string itemId;
	[ProtoMember(3, IsRequired = true)]
	public float price;
	[ProtoMember(4, IsRequired = true)]
	public int point;
	[ProtoMember(5, IsRequired = true)]
	public List<RewardItem> items;

	public BuyGiftShowItem()
	{
		items = new List<RewardItem>();
	}
}
