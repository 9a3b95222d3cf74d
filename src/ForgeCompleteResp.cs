/*
 * Protobuf response with weapon, wuJ, tips and success under tags 1 to 4. Unlike FastForgeResp, it
 * has no playerInfo field.
 */
using ProtoBuf;

[ProtoContract]
public sealed class ForgeCompleteResp
{
	[ProtoMember(1, IsRequired = true)]
	public ExclusiveWeapon weapon;
	
	[ProtoMember(2, IsRequired = true)]
	public WuJiangBase wuJ;
	
	[ProtoMember(3, IsRequired = true)]
	public string tips;
	
	[ProtoMember(4, IsRequired = true)]
	public bool success;
}
