/*
 * Protobuf request that submits one iOS purchase receipt for processing.
 */
using ProtoBuf;

[ProtoContract]
public sealed class IosBuyItemReq {
	[ProtoMember(1, IsRequired = true)]
	public string receipt;
}
