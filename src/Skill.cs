/*
 * Protobuf-net message contracts for the skill breakup and skill level-up request/response pairs
 * and the reset-skill-count response; each request names the owner and skill type plus a target
 * level, and each response carries a status with the updated general.
 */
using ProtoBuf;

[ProtoContract]
public sealed class SkillBreakupReq
{
	/// <summary>
	/// These numbers are wire tags, so changing them breaks compatibility with the other side.
	/// </summary>
	[ProtoMember(1, IsRequired = true)]
	public string owner;
	
	[ProtoMember(2, IsRequired = true)]
	public int type;
	
	[ProtoMember(3, IsRequired = true)]
	public int breakLevel;
}

[ProtoContract]
public sealed class SkillBreakupResp
{
	[ProtoMember(1, IsRequired = true)]
	public int status;
	
	[ProtoMember(2, IsRequired = true)]
	public WuJiang wuJiang;
	
	[ProtoMember(3, IsRequired = true)]
	public PackageItemInfo mat;
}

[ProtoContract]
public sealed class SkillLevelupReq
{
	[ProtoMember(1, IsRequired = true)]
	public string owner;
	
	[ProtoMember(2, IsRequired = true)]
	public int type;
	
	[ProtoMember(3, IsRequired = true)]
	public int level;
}

[ProtoContract]
public sealed class SkillLevelupResp
{
	[ProtoMember(1, IsRequired = true)]
	public int status;
	
	[ProtoMember(2, IsRequired = true)]
	public WuJiang wuJiang;
	
	[ProtoMember(3, IsRequired = true)]
	public PlayerInfo playerInfo;
}

[ProtoContract]
public sealed class ResetSkillNumResp
{	
	[ProtoMember(1, IsRequired = true)]
	public bool success;
	
	[ProtoMember(2, IsRequired = true)]
	public PlayerInfo playerInfo;
}
