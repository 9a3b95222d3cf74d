/*
 * Holds the protobuf contracts for the limited wujiang event: its response and the request to
 * start a draw. Every field of the response is marked IsRequired. CopyFrom updates an existing
 * response in place, but the reward list is handled on its own. If the current list is null or
 * empty, it takes the source list object. If both lists have the same count, each item copies from
 * its source item, and if the counts differ the current rewards stay unchanged. The rank response
 * is assigned by reference, not copied.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

	[ProtoContract]
	public sealed class LimitWuJiangResp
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
		public int limitWuJiangCount;
		[ProtoMember(10, IsRequired = true)]
		public string limitWuJiang;
		
		
		[ProtoMember(11, IsRequired = true)]
		public List<BoxRewardItem> rewards = new List<BoxRewardItem>();
		[ProtoMember(12, IsRequired = true)]
		public SingleRankResp singleRankResp;
		
		[ProtoMember(13, IsRequired = true)]
		public int myRank;

		public void CopyFrom(LimitWuJiangResp sou)
		{
			this.timesup = sou.timesup;
			this.leaveTime = sou.leaveTime;
			this.startTimeString = sou.startTimeString;
			this.endTimeString = sou.endTimeString;
			
			this.isFree = sou.isFree;
			this.nextFreeTime = sou.nextFreeTime;
			
			this.money = sou.money;
			this.tenMoney = sou.tenMoney;
			
			this.limitWuJiangCount = sou.limitWuJiangCount;
			this.limitWuJiang = sou.limitWuJiang;
			
			// A null or empty list takes sou.rewards itself, so both objects then share one list.
			if(this.rewards == null || this.rewards.Count == 0)
			{
				this.rewards = sou.rewards;
			}
			else
			{
				// Copies item by item only when the counts match, so item objects already held
				// elsewhere are updated in place.
				if(sou.rewards != null && this.rewards.Count == sou.rewards.Count)
				{
					for(int i=0; i<this.rewards.Count; i++)
					{
						this.rewards[i].CopyFrom(sou.rewards[i]);
					}
				}	
			}	
			
			// Shared by reference with the source.
			this.singleRankResp = sou.singleRankResp;
			this.myRank = sou.myRank;
		}
	}
	
	[ProtoContract]
	public sealed class StartLimitWuJiangReq
	{
		[ProtoMember(1, IsRequired = true)]
		public bool isOne;
		public StartLimitWuJiangReq()
		{
		}
	}
