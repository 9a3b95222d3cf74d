/*
 * Protobuf request carrying how many to buy.
 */
using ProtoBuf;

[ProtoContract]
public sealed class BuyReq
{
	[ProtoMember(1, IsRequired = true)]
	public int count;
}
