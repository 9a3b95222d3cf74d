/*
 * Protobuf purchase state: price, amount per buy, purchases made and allowed, and success.
 */
using ProtoBuf;

[ProtoContract]
public sealed class BuyResp
{
	[ProtoMember(1, IsRequired = true)]
	public int price;
	
	[ProtoMember(2, IsRequired = true)]
	public int num;
	
	[ProtoMember(3, IsRequired = true)]
	public int buyCount;
	
	[ProtoMember(4, IsRequired = true)]
	public int totalCount;
	
	[ProtoMember(5, IsRequired = true)]
	public bool success;
	
	/// <summary>
	/// Overwrites each field from the source so existing references see the new values.
	/// </summary>
	public void CopyFrom(BuyResp sou)
	{
		this.price = sou.price;
		this.num = sou.num;
		this.buyCount = sou.buyCount;
		this.totalCount = sou.totalCount;
		this.success = sou.success;
	}
}
