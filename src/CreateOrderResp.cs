/*
 * Protobuf response telling whether an order was created, with its serial number.
 */
using ProtoBuf;

[ProtoContract]
public sealed class CreateOrderResp {
	[ProtoMember(1, IsRequired = true)]
	public bool created;
  [ProtoMember(2, IsRequired = true)]
  public string serialNum;
}
