/*
 * Protobuf message describing one gift purchase: its order, product, amount, currency, payment
 * channel and whether it succeeded; every field is required on the wire.
 */
using ProtoBuf;

[ProtoContract]
public sealed class BuyGiftInfo {
    [ProtoMember(1, IsRequired = true)]
    public string orderId;
    [ProtoMember(2, IsRequired = true)]
    public string productId;
    [ProtoMember(3, IsRequired = true)]
    public int amount;
    [ProtoMember(4, IsRequired = true)]
    public string currencyType;
    [ProtoMember(5, IsRequired = true)]
	public string payType;  // 支付渠道, 见IpsType
	[ProtoMember(6, IsRequired = true)]
	public bool success;
}
