/*
 * Protobuf response returning the weapon, a list of PackageItemInfo entries, a tips string and a
 * success flag under tags 1 to 4.
 */
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public sealed class ForgeResp
{
	[ProtoMember(1, IsRequired = true)]
	public ExclusiveWeapon weapon;
	
	[ProtoMember(2, IsRequired = true)]
	public List<PackageItemInfo> packageItemInfo;
	
	[ProtoMember(3, IsRequired = true)]
	public string tips;
	
	[ProtoMember(4, IsRequired = true)]
	public bool success;
}
