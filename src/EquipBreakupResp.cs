/*
 * Protobuf response carrying a status, a WuJiang and two PackageItemInfo entries, every field
 * marked required.
 */
using ProtoBuf;

[ProtoContract]
public sealed class EquipBreakupResp
{
	[ProtoMember(1, IsRequired = true)]
	public int status;
	[ProtoMember(2, IsRequired = true)]
	public WuJiang wuJiang;
	[ProtoMember(3, IsRequired = true)]
	public PackageItemInfo mat1;
	[ProtoMember(4, IsRequired = true)]
	public PackageItemInfo mat2;
}
