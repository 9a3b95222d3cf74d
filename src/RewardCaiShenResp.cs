/*
 * Protobuf reply to claiming the CaiShen reward: success, the activity state, player info and the
 * gold awarded, which caishenUIManager shows.
 */
using ProtoBuf;

[ProtoContractAttribute()]
public sealed class RewardCaiShenResp
{
	
	public RewardCaiShenResp()
	{
	}
	
	[ProtoMemberAttribute(1, IsRequired = true)]
	public bool success;
	
	[ProtoMemberAttribute(2, IsRequired = true)]
	public CaiShenResp resp;
	
	[ProtoMemberAttribute(3, IsRequired = true)]
	public PlayerInfo playerInfo;
	
	[ProtoMemberAttribute(4, IsRequired = true)]
	public int rewardGold;
}
