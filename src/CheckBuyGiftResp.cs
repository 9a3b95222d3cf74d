/*
 * Protobuf reply with hasShowItem and hasRewardItem flags alongside a BuyGiftShowItem and a nested
 * BuyGiftResp, all marked as required fields.
 */
using ProtoBuf;
 
[ProtoContract]
public sealed class CheckBuyGiftResp
{
	[ProtoMember(1, IsRequired = true)]
	public bool hasShowItem;

	[ProtoMember(2, IsRequired = true)]
	public BuyGiftShowItem showItem;

	[ProtoMember(3, IsRequired = true)]
	public bool hasRewardItem;

	[ProtoMember(4, IsRequired = true)]
	public BuyGiftResp buyGiftResp;
}
