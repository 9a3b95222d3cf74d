using ProtoBuf;

[ProtoContract]
public sealed class BuySilver
{
	/// <summary>
	/// 单次价格
	/// </summary>
	[ProtoMember(1, IsRequired = true)]
	public int price;
	
	/// <summary>
	/// 单次获得银币数量
	/// </summary>
	[ProtoMember(2, IsRequired = true)]
	public int num;

	/// <summary>
	/// 已购买次数（重置后，会清零）
	/// </summary>
	[ProtoMember(3, IsRequired = true)]
	public int buyCount;

	/// <summary>
	/// 总共可购买次数（可着vip提高）
	/// </summary>
	[ProtoMember(4, IsRequired = true)]
	public int totalCount;

	/// <summary>
	/// 银币购买是否判定为成功
	/// </summary>
	[ProtoMember(5, IsRequired = true)]
	public bool success;

	/// <summary>
	/// 十连抽原价（显示虚价格）
	/// </summary>
	[ProtoMember(6, IsRequired = true)]
	public int tenOldPrice;
	
	/// <summary>
	/// 十连抽实际售价
	/// </summary>
	[ProtoMember(7, IsRequired = true)]
	public int tenPrice;

	/// <summary>
	/// 十连抽传单次购买价格
	/// </summary>
	[ProtoMember(8, IsRequired = true)]
	public int tenNum;
	
	/// <summary>
	/// Copies all eight fields, so any field added later must also be copied here.
	/// </summary>
	public void CopyFrom (BuySilver sou)
	{
		this.price = sou.price;
		this.num = sou.num;
		this.buyCount = sou.buyCount;
		this.totalCount = sou.totalCount;
		this.success = sou.success;
		this.tenOldPrice = sou.tenOldPrice;
		this.tenPrice = sou.tenPrice;
		this.tenNum = sou.tenNum;
	}
}
