/*
 * Protobuf request asking the server to create an order for a numeric product id.
 */
using ProtoBuf;

[ProtoContract]
public sealed class CreateOrderReq {
	[ProtoMember(1, IsRequired = true)]
	public int productId;
}
