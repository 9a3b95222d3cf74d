/*
 * Protobuf container for a legion's bosses and its rank reward records. UpdateBossItem merges a
 * refreshed boss into the existing list in place, so any code holding a reference to that list
 * item sees the new values.
 */
using ProtoBuf;
using System.Collections.Generic;

[ProtoContract]
public sealed class LegionBoss
{
	[ProtoMember(1, IsRequired = true)]
	public List<LegionBossItem> bosses;

	[ProtoMember(2, IsRequired = true)]
	public List<RewardRecord> rankRewards;

	public LegionBoss()
	{
		this.bosses = new List<LegionBossItem>();
		this.rankRewards = new List<RewardRecord>();
	}

	public void UpdateBossItem(LegionBossItem item)
	{
		if (item == null)
		{
			return;
		}
		// Matches by bossId: the first match is overwritten, and an item whose id is not in the
		// list is ignored.
		foreach (LegionBossItem current in this.bosses)
		{
			if (current.bossId.Equals(item.bossId))
			{
				current.CopyFrom(item);
				break;
			}
		}
	}
}
