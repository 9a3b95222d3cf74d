/*
 * Protobuf-net contract for the jubaopen activity state: the time window, claim status, required
 * gold, required VIP level and the reward entry list. CopyFrom assigns each field from another
 * instance.
 */
using ProtoBuf;
using UnityEngine;

[ProtoContract]
public sealed class JuBaoPenResp
{
	/// <summary>
	/// Tag numbers identify fields on the wire, so changing them breaks decoding of existing
	/// messages. IsRequired makes protobuf-net write a field even when it holds its default value.
	/// </summary>
	[ProtoMember(1, IsRequired = true)] public bool timesup;
	[ProtoMember(2, IsRequired = true)] public int activityID;
	[ProtoMember(3, IsRequired = true)] public long startTime;
	[ProtoMember(4, IsRequired = true)] public long endTime;
	[ProtoMember(5, IsRequired = true)] public string startTimeString;
	[ProtoMember(6, IsRequired = true)] public string endTimeString;
	[ProtoMember(7, IsRequired = true)] public bool allRecieved;
	[ProtoMember(8, IsRequired = true)] public int needGold;
	[ProtoMember(9, IsRequired = true)] public JuBaoPenRewardItemList rewardItemList;
	[ProtoMember(10, IsRequired = true)] public int vipLevel;
	public void CopyFrom(JuBaoPenResp sou)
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
		this.vipLevel = sou.vipLevel;
	}
}
