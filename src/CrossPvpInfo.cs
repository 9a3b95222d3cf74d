/*
 * Protobuf snapshot of cross pvp state: the player's rank info, leaveCount and totalCount, two
 * time values, canBuy, and the buyMoney and resetCDMoney values.
 */
using ProtoBuf;

[ProtoContract]
public sealed class CrossPvpInfo
{
	[ProtoMember(1, IsRequired = true)]
	public CrossPvpPlayerInfo pvpInfo;
	[ProtoMember(2, IsRequired = true)]
	public int leaveCount;
	[ProtoMember(3, IsRequired = true)]
	public int totalCount;
	[ProtoMember(4, IsRequired = true)]
	public int nextFightTime;
	[ProtoMember(5, IsRequired = true)]
	public int nextRecoverTime;
	[ProtoMember(6, IsRequired = true)]
	public bool canBuy;
	[ProtoMember(7, IsRequired = true)]
	public int buyMoney;
	[ProtoMember(8, IsRequired = true)]
	public int resetCDMoney;

	/// <summary>
	/// Copies every field from sou into this object so existing holders see the new values; pvpInfo
	/// is shared by reference, not cloned, and a null sou throws.
	/// </summary>
	public void CopyFrom(CrossPvpInfo sou)
	{
		pvpInfo = sou.pvpInfo;
		leaveCount = sou.leaveCount;
		totalCount = sou.totalCount;
		nextFightTime = sou.nextFightTime;
		nextRecoverTime = sou.nextRecoverTime;
		canBuy = sou.canBuy;
		buyMoney = sou.buyMoney;
		resetCDMoney = sou.resetCDMoney;
	}
}
