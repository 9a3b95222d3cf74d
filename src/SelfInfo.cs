/*
 * Holds the current player's legion permissions and daily counters as a protobuf-net message: five
 * enable flags, the member type, donation state and battle counts. CopyFrom overwrites all ten
 * fields from another instance.
 */
using ProtoBuf;

[ProtoBuf.ProtoContract]
public sealed class SelfInfo
{
	[ProtoBuf.ProtoMember(1, IsRequired=true)]
	public bool enableBattle;
	[ProtoBuf.ProtoMember(2, IsRequired=true)]
	public bool enableBoss;
	[ProtoBuf.ProtoMember(3, IsRequired=true)]
	public bool enableStore;
	[ProtoBuf.ProtoMember(4, IsRequired=true)]
	public bool enableDonate;
	[ProtoBuf.ProtoMember(5, IsRequired=true)]
	public bool enableTech;
	[ProtoBuf.ProtoMember(6, IsRequired=true)]
	public string memberType;
	[ProtoBuf.ProtoMember(7, IsRequired=true)]
	public bool hasDonate;
	[ProtoBuf.ProtoMember(8, IsRequired=true)]
	public int todayDonate;
	/// <summary>
	/// todayBattleCount and maxBattleCount are independent ints. Nothing here keeps the first at or
	/// below the second.
	/// </summary>
	[ProtoBuf.ProtoMember(9, IsRequired=true)]
	public int todayBattleCount;
	[ProtoBuf.ProtoMember(10, IsRequired=true)]
	public int maxBattleCount;
	public SelfInfo() {}
	/// <summary>
	/// A null sou throws before any field is written, so the target stays as it was.
	/// </summary>
	public void CopyFrom(SelfInfo sou)
	{
		enableBattle = sou.enableBattle;
		enableBoss = sou.enableBoss;
		enableStore = sou.enableStore;
		enableDonate = sou.enableDonate;
		enableTech = sou.enableTech;
		memberType = sou.memberType;
		hasDonate = sou.hasDonate;
		todayDonate = sou.todayDonate;
		todayBattleCount = sou.todayBattleCount;
		maxBattleCount = sou.maxBattleCount;
	}
}
