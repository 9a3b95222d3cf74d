/*
 * Protobuf message with one player's daily ladder data: remaining and total attempts, rank,
 * purchase count and price, next fight time and cooldown reset price.
 */
using ProtoBuf;

/// <summary>
/// 王者界面每日信息
/// </summary>
[ProtoContract]
public sealed class WangZheInfo
{
	
	[ProtoMember (1, IsRequired = true)]
	public int
		leaveCount;

	[ProtoMember (2, IsRequired = true)]
	public int
		totalCount;

	[ProtoMember (3, IsRequired = true)]
	public int
		rank;

	[ProtoMember (4, IsRequired = true)]
	public int
		buyCount;

	[ProtoMember (5, IsRequired = true)]
	public int
		buyMoney;

	[ProtoMember (6, IsRequired = true)]
	public long
		nextFightTime;

	[ProtoMember (7, IsRequired = true)]
	public int
		resetCDMoney;

	/// <summary>
	/// Copies all seven fields from sou into this instance, so code that holds this object sees the
	/// new values without being given a new reference.
	/// </summary>
	public void CopyFrom (WangZheInfo sou)
	{
		var dest = this;
		dest.leaveCount = sou.leaveCount;
		dest.totalCount = sou.totalCount;
		dest.rank = sou.rank;
		dest.buyCount = sou.buyCount;
		dest.buyMoney = sou.buyMoney;
	
		dest.nextFightTime = sou.nextFightTime;
		dest.resetCDMoney = sou.resetCDMoney;
	}
}
