/*
 * Protobuf request for an order check; its single required field carries no data.
 */
using ProtoBuf;

[ProtoContract]
public sealed class CheckOrderReq {
	[ProtoMember(1, IsRequired = true)]
	public int dummy;
}
