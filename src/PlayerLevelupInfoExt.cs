/*
 * Protobuf message carrying one required int, power, under tag 1.
 */
using ProtoBuf;

[ProtoContract]
public sealed class PlayerLevelupInfoExt
{
	[ProtoMember(1, IsRequired = true)]
	public int power;
}
