/*
 * Integer codes for the state of an iOS receipt, plus the protobuf response that echoes a receipt
 * with its status and any resulting gift-item purchase result.
 */
using ProtoBuf;

public sealed class IosBuyReceiptStatus {
	public const int status_fail=0;
	public const int status_success=1;
	public const int status_finished=2;
	public const int status_NoResponse=3;
	public const int status_Shipping=4;
}

[ProtoContract]
public sealed class IosBuyItemResp {
	[ProtoMember(1, IsRequired = true)]
  public string receipt;
	[ProtoMember(2, IsRequired = true)]
  public int status;
	[ProtoMember(3, IsRequired = true)]
	public BuyGiftItemResp buyGiftItemResp;
}
