/*
 * Protobuf request with three required fields: owner, equipment type and break level.
 */
using ProtoBuf;
[ProtoContract]
public sealed class EquipBreakupReq
{
	[ProtoMember(1, IsRequired = true)]
	public string owner;
	[ProtoMember(2, IsRequired = true)]
	public int equipType;
	[ProtoMember(3, IsRequired = true)]
	public int breakLevel;
}
