/*
 * Protobuf state of one boss as seen by the current player: health, activation, cooldown,
 * attempts, ranking and rewards. CopyFrom overwrites every field from another item, so existing
 * references to this object pick up the new data.
 */
using ProtoBuf;
using System.Collections.Generic;

[ProtoContract]
public sealed class LegionBossItem
{
	[ProtoMember(1, IsRequired = true)]
	public string bossId;

	[ProtoMember(2, IsRequired = true)]
	public int level;

	[ProtoMember(3, IsRequired = true)]
	public bool isActive;

	/// <summary>
	/// Milliseconds until the boss can be activated again. While the boss is inactive, the UI
	/// counts this down locally.
	/// </summary>
	[ProtoMember(4, IsRequired = true)]
	public long leaveTime;

	[ProtoMember(5, IsRequired = true)]
	public long totalLife;

	[ProtoMember(6, IsRequired = true)]
	public long leaveLife;

	[ProtoMember(7, IsRequired = true)]
	public int myRank;

	[ProtoMember(8, IsRequired = true)]
	public int myHurt;

	[ProtoMember(9, IsRequired = true)]
	public List<RankPlayerInfo> players;

	[ProtoMember(10, IsRequired = true)]
	public List<RewardItem> rewards;

	/// <summary>
	/// Attempts left; the fight button is enabled only while this value is above zero.
	/// </summary>
	[ProtoMember(11, IsRequired = true)]
	public int leaveCount;

	[ProtoMember(12, IsRequired = true)]
	public int totalCount;

	[ProtoMember(13, IsRequired = true)]
	public Formation formation;

	public LegionBossItem()
	{
		this.players = new List<RankPlayerInfo>();
		this.rewards = new List<RewardItem>();
	}

	public void CopyFrom(LegionBossItem sou)
	{
		this.bossId = sou.bossId;
		this.level = sou.level;
		this.isActive = sou.isActive;
		this.leaveTime = sou.leaveTime;
		this.totalLife = sou.totalLife;
		this.leaveLife = sou.leaveLife;
		this.myRank = sou.myRank;
		this.myHurt = sou.myHurt;
		// Only the references to the lists and the formation are assigned here, so this item and
		// the source share them afterwards.
		this.players = sou.players;
		this.rewards = sou.rewards;
		this.leaveCount = sou.leaveCount;
		this.totalCount = sou.totalCount;
		this.formation = sou.formation;
	}
}
