/*
 * Protobuf request message with a single required string field, wuJiangName, under tag 1.
 */
using ProtoBuf;

[ProtoContract]
public sealed class FastForgeReq
{
	[ProtoMember(1, IsRequired = true)]
	public string wuJiangName;
}
