/*
 * Protobuf response carrying the weapon, the wuJ record, a tips string, a success flag and
 * playerInfo under tags 1 to 5, each marked required.
 */
using ProtoBuf;

[ProtoContract]
public sealed class FastForgeResp
{
	[ProtoMember(1, IsRequired = true)]
	public ExclusiveWeapon weapon;
	
	[ProtoMember(2, IsRequired = true)]
	public WuJiangBase wuJ;
	
	[ProtoMember(3, IsRequired = true)]
	public string tips;
	
	[ProtoMember(4, IsRequired = true)]
	public bool success;
    
    [ProtoMember(5, IsRequired = true)]
    public PlayerInfo playerInfo;
}
