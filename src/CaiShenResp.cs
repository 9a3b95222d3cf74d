/*
 * Protobuf message with the CaiShen activity state: times as numbers and as display strings,
 * whether all rewards are claimed, the gold needed and the reward log. CopyFrom overwrites one
 * instance with another's values.
 */
using ProtoBuf;

[ProtoContractAttribute()]
public sealed class CaiShenResp
{
	
	public CaiShenResp()
	{
	}
	
	[ProtoMemberAttribute(1, IsRequired = true)]
	public bool timesup;
	
	[ProtoMemberAttribute(2, IsRequired = true)]
	public int activityID;
	
	[ProtoMemberAttribute(3, IsRequired = true)]
	public long startTime;
	
	/// <summary>
	/// caishenUIManager reads endTime as the remaining milliseconds and treats zero or less as
	/// ended.
	/// </summary>
	[ProtoMemberAttribute(4, IsRequired = true)]
	public long endTime;
	
	[ProtoMemberAttribute(5, IsRequired = true)]
	public string startTimeString;
	
	[ProtoMemberAttribute(6, IsRequired = true)]
	public string endTimeString;
	
	[ProtoMemberAttribute(7, IsRequired = true)]
	public bool allRecieved;
	
	[ProtoMemberAttribute(8, IsRequired = true)]
	public int needGold;
	
	[ProtoMemberAttribute(9, IsRequired = true)]
	public CaiShenRewardItemList rewardItemList;
	
	/// <summary>
	/// Copies each field one at a time; rewardItemList is assigned across, not rebuilt.
	/// </summary>
	public void CopyFrom(CaiShenResp sou)
	{
		this.timesup = sou.timesup;
		this.activityID = sou.activityID;
		this.startTime = sou.startTime;
		this.endTime = sou.endTime;
		this.startTimeString = sou.startTimeString;
		this.endTimeString = sou.endTimeString;
		this.allRecieved = sou.allRecieved;
		this.needGold = sou.needGold;
		this.rewardItemList = sou.rewardItemList;
	}
}
