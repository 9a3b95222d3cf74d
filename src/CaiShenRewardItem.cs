/*
 * Protobuf row of the CaiShen reward log: a player name, the gold used and the gold rewarded.
 */
using ProtoBuf;

[ProtoContractAttribute()]
public sealed class CaiShenRewardItem
{
	
	public CaiShenRewardItem()
	{
	}
	
	[ProtoMemberAttribute(1, IsRequired = true)]
	public string playerName;
	
	[ProtoMemberAttribute(2, IsRequired = true)]
	public int useGold;
	
	[ProtoMemberAttribute(3, IsRequired = true)]
	public int rewardGold;
}
