/*
 * Holds one legion's full state as a protobuf-net message, from its identity and member counts
 * through level and experience to three donation options. CopyFrom overwrites an existing instance
 * with another one's values. Because the copy happens in place, code that holds a reference to the
 * same LegionInfo sees the new data without having to swap objects.
 */
using ProtoBuf;

[ProtoBuf.ProtoContract]
public sealed class LegionInfo
{
	[ProtoBuf.ProtoMember(1, IsRequired=true)]
	public int id;
	[ProtoBuf.ProtoMember(2, IsRequired=true)]
	public string name;
	[ProtoBuf.ProtoMember(3, IsRequired=true)]
	public string flag;
	[ProtoBuf.ProtoMember(4, IsRequired=true)]
	public int member;
	[ProtoBuf.ProtoMember(5, IsRequired=true)]
	public int maxMember;
	[ProtoBuf.ProtoMember(6, IsRequired=true)]
	public int needLevel;
	[ProtoBuf.ProtoMember(7, IsRequired=true)]
	public int level;
	[ProtoBuf.ProtoMember(8, IsRequired=true)]
	public int maxLevel;
	[ProtoBuf.ProtoMember(9, IsRequired=true)]
	public int currentExp;
	[ProtoBuf.ProtoMember(10, IsRequired=true)]
	public int nextExp;
	[ProtoBuf.ProtoMember(11, IsRequired=true)]
	public string declaration;
	[ProtoBuf.ProtoMember(12, IsRequired=true)]
	public bool hasApply;
	/// <summary>
	/// Options 1 and 2 carry a silver count and option 3 a gold count. Each option also has a Val
	/// field, at tags 14, 16 and 18, and an Exp field, at tags 21 to 23.
	/// </summary>
	[ProtoBuf.ProtoMember(13, IsRequired=true)]
	public int donate1SilverCount;
	[ProtoBuf.ProtoMember(14, IsRequired=true)]
	public int donate1Val;
	[ProtoBuf.ProtoMember(15, IsRequired=true)]
	public int donate2SilverCount;
	[ProtoBuf.ProtoMember(16, IsRequired=true)]
	public int donate2Val;
	[ProtoBuf.ProtoMember(17, IsRequired=true)]
	public int donate3GoldCount;
	[ProtoBuf.ProtoMember(18, IsRequired=true)]
	public int donate3Val;
	[ProtoBuf.ProtoMember(19, IsRequired=true)]
	public bool hasSendMail;
	[ProtoBuf.ProtoMember(20, IsRequired=true)]
	public int addLegionCond;
	[ProtoBuf.ProtoMember(21, IsRequired=true)]
	public int donate1Exp;
	[ProtoBuf.ProtoMember(22, IsRequired=true)]
	public int donate2Exp;
	[ProtoBuf.ProtoMember(23, IsRequired=true)]
	public int donate3Exp;
	public LegionInfo() {}
	/// <summary>
	/// Assigns all 23 fields one by one. Each field is a value type or an immutable string, so the
	/// copy shares nothing mutable with sou. A null sou throws NullReferenceException on the first
	/// read, leaving this object unchanged. Any field added to the class must also be added here,
	/// or it keeps its old value.
	/// </summary>
	public void CopyFrom(LegionInfo sou)
	{
		id = sou.id;
		name = sou.name;
		flag = sou.flag;
		member = sou.member;
		maxMember = sou.maxMember;
		needLevel = sou.needLevel;
		level = sou.level;
		maxLevel = sou.maxLevel;
		currentExp = sou.currentExp;
		nextExp = sou.nextExp;
		declaration = sou.declaration;
		hasApply = sou.hasApply;
		donate1SilverCount = sou.donate1SilverCount;
		donate1Val = sou.donate1Val;
		donate2SilverCount = sou.donate2SilverCount;
		donate2Val = sou.donate2Val;
		donate3GoldCount = sou.donate3GoldCount;
		donate3Val = sou.donate3Val;
		hasSendMail = sou.hasSendMail;
		addLegionCond = sou.addLegionCond;
		donate1Exp = sou.donate1Exp;
		donate2Exp = sou.donate2Exp;
		donate3Exp = sou.donate3Exp;
	}
}
