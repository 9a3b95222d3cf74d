using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;

/// <summary>
/// Serialized by protobuf-net; each ProtoMember number is the field's wire tag, so changing a
/// number breaks compatibility with whatever sends or reads these messages.
/// </summary>
[ProtoContract]
public sealed class RouletteResp
{
	[ProtoMember(1, IsRequired = true)]
	public bool timesup;

	[ProtoMember(2, IsRequired = true)]
	public long leaveTime;

	[ProtoMember(3, IsRequired = true)]
	public string startTimeString;

	[ProtoMember(4, IsRequired = true)]
	public string endTimeString;

	[ProtoMember(5, IsRequired = true)]
	public bool isFree;

	[ProtoMember(6, IsRequired = true)]
	public long nextFreeTime;

	[ProtoMember(7, IsRequired = true)]
	public int money;

	[ProtoMember(8, IsRequired = true)]
	public int tenMoney;

	[ProtoMember(9, IsRequired = true)]
	public int refreshCount;

	[ProtoMember(10, IsRequired = true)]
	public int refreshMoney;

	[ProtoMember(11, IsRequired = true)]
	public long autoRefreshTime;

	[ProtoMember(12, IsRequired = true)]
	public string refreshTimeString;

	[ProtoMember(13, IsRequired = true)]
	public int rouletteCount;

	[ProtoMember(14, IsRequired = true)]
	public List<RouletteItem> items;

	[ProtoMember(15, IsRequired = true)]
	public List<BoxRewardItem> rewards;

	[ProtoMember(16, IsRequired = true)]
	public SingleRankResp singleRankResp;

	[ProtoMember(17, IsRequired = true)]
	public int myRank;

	/// <summary>
	/// Starts both lists empty rather than null, so code reading a fresh instance can iterate them
	/// before any data arrives.
	/// </summary>
	public RouletteResp()
	{
		this.items = new List<RouletteItem>();
		this.rewards = new List<BoxRewardItem>();
	}

	/// <summary>
	/// Scalars and strings are copied by value, but items and singleRankResp are assigned by
	/// reference, so afterwards both objects share the same list and rank instance.
	/// </summary>
	public void CopyFrom(RouletteResp sou)
	{
		this.timesup = sou.timesup;
		this.leaveTime = sou.leaveTime;
		this.startTimeString = sou.startTimeString;
		this.endTimeString = sou.endTimeString;
		this.isFree = sou.isFree;
		this.nextFreeTime = sou.nextFreeTime;
		this.money = sou.money;
		this.tenMoney = sou.tenMoney;
		this.refreshCount = sou.refreshCount;
		this.refreshMoney = sou.refreshMoney;
		this.autoRefreshTime = sou.autoRefreshTime;
		this.refreshTimeString = sou.refreshTimeString;
		this.rouletteCount = sou.rouletteCount;
		this.items = sou.items;
		// When this object already holds a non-empty rewards list, its existing BoxRewardItem
		// objects are updated in place, so anything holding those objects sees the new values. For
		// example, with 3 local rewards and 3 incoming, each is overwritten index by index. With 4
		// incoming, or a null incoming list, the local rewards stay as they were.
		if (this.rewards != null && this.rewards.Count != 0)
		{
			if (sou.rewards != null && this.rewards.Count == sou.rewards.Count)
			{
				for (int i = 0; i < this.rewards.Count; i++)
				{
					this.rewards[i].CopyFrom(sou.rewards[i]);
				}
			}
		}
		else
		{
			// A null or empty local list takes the source list by reference, which may itself be
			// null.
			this.rewards = sou.rewards;
		}
		this.singleRankResp = sou.singleRankResp;
		this.myRank = sou.myRank;
	}
}


[ProtoContract]
public sealed class RouletteItem
{
	[ProtoMember(1, IsRequired = true)]
	public int id;

	[ProtoMember(2, IsRequired = true)]
	public string itemName;

	[ProtoMember(3, IsRequired = true)]
	public int count;

	[ProtoMember(4, IsRequired = true)]
	public bool isSenior;
}


[ProtoContract]
public sealed class BoxRewardItem
{
	[ProtoMember(1, IsRequired = true)]
	public int status;

	[ProtoMember(2, IsRequired = true)]
	public int count;

	[ProtoMember(3, IsRequired = true)]
	public int needCount;

	[ProtoMember(4, IsRequired = true)]
	public List<RewardItem> rewardItems;

	public BoxRewardItem()
	{
		this.rewardItems = new List<RewardItem>();
	}

	/// <summary>
	/// The three counters are copied by value, while rewardItems becomes the same list instance as
	/// the source's.
	/// </summary>
	public void CopyFrom(BoxRewardItem sou)
	{
		this.status = sou.status;
		this.count = sou.count;
		this.needCount = sou.needCount;
		this.rewardItems = sou.rewardItems;
	}
}


/// <summary>
/// Carries a refreshed roulette state as a nested RouletteResp, alongside the success flag and
/// player info.
/// </summary>
[ProtoContract]
public sealed class RouletteRefreshResp
{
	[ProtoMember(1, IsRequired = true)]
	public bool success;

	[ProtoMember(2, IsRequired = true)]
	public PlayerInfo playerInfo;

	[ProtoMember(3, IsRequired = true)]
	public RouletteResp resp;
}


[ProtoContract]
public sealed class StartRouletteReq
{
	[ProtoMember(1, IsRequired = true)]
	public bool isOne;
}


[ProtoContract]
public sealed class StartRouletteResp
{
	[ProtoMember(1, IsRequired = true)]
	public bool success;

	[ProtoMember(2, IsRequired = true)]
	public RouletteResp resp;

	[ProtoMember(3, IsRequired = true)]
	public PlayerInfo playerInfo;

	[ProtoMember(4, IsRequired = true)]
	public List<WuJiangBase> infos;

	[ProtoMember(5, IsRequired = true)]
	public List<PackageItemInfo> packageItems;

	[ProtoMember(6, IsRequired = true)]
	public List<RouletteItem> resultItems;
	/// <summary>
	/// Starts the three result lists empty, so a reply with no such entries still gives iterable
	/// collections.
	/// </summary>
	public StartRouletteResp()
	{
		this.infos = new List<WuJiangBase>();
		this.packageItems = new List<PackageItemInfo>();
		this.resultItems = new List<RouletteItem>();
	}
}


[ProtoContract]
public sealed class RewardRouletteReq
{
	[ProtoMember(1, IsRequired = true)]
	public int rouletteCount;
}


[ProtoContract]
public sealed class RewardRouletteResp
{
	[ProtoMember(1, IsRequired = true)]
	public bool success;

	[ProtoMember(2, IsRequired = true)]
	public BoxRewardItem item;

	[ProtoMember(3, IsRequired = true)]
	public PlayerInfo playerInfo;

	[ProtoMember(4, IsRequired = true)]
	public List<WuJiangBase> infos;

	[ProtoMember(5, IsRequired = true)]
	public List<PackageItemInfo> packageItems;

	/// <summary>
	/// Starts the lists empty rather than null for the same reason as in StartRouletteResp; item is
	/// not created here, so it stays null unless it is set or deserialized.
	/// </summary>
	public RewardRouletteResp()
	{
		this.infos = new List<WuJiangBase>();
		this.packageItems = new List<PackageItemInfo>();
	}
}
