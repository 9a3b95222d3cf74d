/*
 * Serializable research entry holding a type, remaining and total counts, and a needed value;
 * CopyFrom overwrites all four fields in place from another instance.
 */
using ProtoBuf;

[ProtoContract]
public sealed class LegionResearch
{
	[ProtoMember(1, IsRequired = true)]
	public int researchType;
	
	[ProtoMember(2, IsRequired = true)]
	public int leaveCount;
	
	[ProtoMember(3, IsRequired = true)]
	public int totalCount;
	
	[ProtoMember(4, IsRequired = true)]
	public int needVal;
	
	public void CopyFrom(LegionResearch sou)
	{
		researchType = sou.researchType;
		leaveCount = sou.leaveCount;
		totalCount = sou.totalCount;
		needVal = sou.needVal;
	}
}
