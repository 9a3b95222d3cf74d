/*
 * Protobuf reply with succeed and isMax flags, the resulting fightSoul, the exceptSouls list and
 * the hero; the constructor makes exceptSouls start empty rather than null.
 */
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public sealed class AutoEatFightSoulExpResp
{
	[ProtoMember(1, IsRequired = true)]
	public bool succeed;
	[ProtoMember(2, IsRequired = true)]
	public bool isMax;
	[ProtoMember(3, IsRequired = true)]
	public FightSoulItem fightSoul;
	[ProtoMember(4, IsRequired = true)]
	public List<FightSoulItem> exceptSouls;
	[ProtoMember(5, IsRequired = true)]
	public WuJiang wuJiang;

	public AutoEatFightSoulExpResp()
	{
		exceptSouls = new List<FightSoulItem>();
	}
}
