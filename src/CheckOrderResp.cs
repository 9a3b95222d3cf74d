/*
 * Protobuf response to an order check: a success flag, the list of gift items, the player state
 * and one response per purchase feature (pay gifts, first pay, month card, VIP gifts, growth fund,
 * daily and lifetime offers), plus the level held before the purchase.
 */
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public sealed class CheckOrderResp {
	[ProtoMember(1, IsRequired = true)]
	public bool success;
	[ProtoMember(2, IsRequired = true)]
	public List<GiftItem> giftItems;
	[ProtoMember(3, IsRequired = true)]
	public PlayerInfo playerInfo;
	[ProtoMember(4, IsRequired = true)]
	public PayGiftResp payGiftResp;
	[ProtoMember(5, IsRequired = true)]
	public FirstPayGiftResp firstPay;
  [ProtoMember(6, IsRequired = true)]
  public MonthCardResp monthCard;
  [ProtoMember(7, IsRequired = true)]
  public VIPGiftResp vipGiftResp;
  [ProtoMember(8, IsRequired = true)]
  public VIPLevelGiftResp vipLevelGiftResp;
  [ProtoMember(9, IsRequired = true)]
  public int oldLevel;
  [ProtoMember(10, IsRequired = true)]
  public GrowthFundResp growthFundResp;
  [ProtoMember(11, IsRequired = true)]
  public PayDayGiftResp payDayGiftResp;
  [ProtoMember(12, IsRequired = true)]
  public DailyPayGiftResp dailyPayGiftResp;
  [ProtoMember(13, IsRequired = true)]
  public LifeTimeCardResp lifeTimeCardResp;
	/// <summary>
	/// The constructor creates giftItems so the list is non-null even before deserialization fills
	/// it.
	/// </summary>
	public CheckOrderResp() {
		this.giftItems = new List<GiftItem>();
	}
}
