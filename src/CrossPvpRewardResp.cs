/*
 * Protobuf reply listing RewardRecord entries; the constructor makes the list start empty rather
 * than null.
 */
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public sealed class CrossPvpRewardResp
{
	[ProtoMember(1, IsRequired = true)]
	public List<RewardRecord> crossPvpRewardItems;

	public CrossPvpRewardResp()
	{
		crossPvpRewardItems = new List<RewardRecord>();
	}
}
