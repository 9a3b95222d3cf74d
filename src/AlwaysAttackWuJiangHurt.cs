using ProtoBuf;

[ProtoContract]
public sealed class AlwaysAttackWuJiangHurt
{
	[ProtoMember(1, IsRequired = true)]
	public string name;
	[ProtoMember(2, IsRequired = true)]
	public bool isDead;
	[ProtoMember(3, IsRequired = true)]
	public int bloodLoss;
}
