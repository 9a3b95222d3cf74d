/*
 * Protobuf message carrying one required name string as field 1.
 */
using ProtoBuf;

[ProtoContract]
public sealed class AlwaysAttackWuJiangHurt
{
	[ProtoMember(1, IsRequired = true)]
	public string name;
}
