/*
 * Protobuf record for one hero in a cross pvp battle: wuJ, isDead, anger and bloodloss.
 */
using ProtoBuf;

[ProtoContract]
public sealed class CrossPvpBattleWuJiang
{
	[ProtoMember(1, IsRequired = true)]
	public string wuJ;
	[ProtoMember(2, IsRequired = true)]
	public bool isDead;
	[ProtoMember(3, IsRequired = true)]
	public int anger;
	[ProtoMember(4, IsRequired = true)]
	public int bloodloss;
}
