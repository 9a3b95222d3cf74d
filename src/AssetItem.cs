/*
 * Protobuf message holding one required count as a long, beyond int range.
 */
using ProtoBuf;

[ProtoContract]
public sealed class AssetItem
{
	[ProtoMember(1, IsRequired = true)]
	public long count;
}
