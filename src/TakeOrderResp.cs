/*
 * Protobuf response carrying an integer order status, matched against the constants here, and a
 * gift-item purchase result.
 */
using ProtoBuf;

[ProtoContract]
public sealed class TakeOrderResp {
  public const int FINISH = 0;
  public const int FINISHED = 1;
  public const int NOT_CREATED = 2;
  public const int NEED_TO_PAY = 3;
  public const int UNKNOWN = 4;
    
  public TakeOrderResp() {
  }
    
  [ProtoMember(1, IsRequired = true)]
  public int status;
  [ProtoMember(2, IsRequired = true)]
  public BuyGiftItemResp buyGiftItemResp;
}
