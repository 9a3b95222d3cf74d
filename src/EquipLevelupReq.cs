/*
 * Protobuf request to level up one equipment slot of the named owner.
 */
using ProtoBuf;

[ProtoContract]
public sealed class EquipLevelupReq
{
	[ProtoMember(1, IsRequired = true)]
	public string owner;

	[ProtoMember(2, IsRequired = true)]
	public int equipType;

	[ProtoMember(3, IsRequired = true)]
	public int level;
}
