using ProtoBuf;

[ProtoContract]
public sealed class LieZhuanCount
{
	[ProtoMember(1, IsRequired = true)]
	public int leaveCount;
	[ProtoMember(2, IsRequired = true)]
	public int totalCount;
	[ProtoMember(3, IsRequired = true)]
	public int buyCount;
}
