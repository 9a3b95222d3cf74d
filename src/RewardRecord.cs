/*
 * Protobuf record pairing the rank range minRank to maxRank with silver, gold and a list of reward
 * items that starts empty.
 */
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public sealed class RewardRecord
{
	[ProtoMember(1, IsRequired = true)]
	public int minRank;
	[ProtoMember(2, IsRequired = true)]
	public int maxRank;
	[ProtoMember(3, IsRequired = true)]
	public int silver;
	[ProtoMember(4, IsRequired = true)]
	public int gold;
	[ProtoMember(5, IsRequired = true)]
	public List<RewardItem> items;

	public RewardRecord()
	{
		items = new List<RewardItem>();
	}
}
