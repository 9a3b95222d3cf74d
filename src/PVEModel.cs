/*
 * Protobuf-net contracts for PVE stage data and for its requests and replies. XiaoGuan,
 * DaGuanIndex, DaGuanInfo and DaGuanDetail hold stage state. Their CopyFrom methods let a kept
 * instance take the values of a freshly decoded one in place, so objects already bound elsewhere
 * see the new data. The remaining classes are request and response messages, and their
 * constructors create the list fields so those start empty instead of null.
 */
using ProtoBuf;
using System.Collections.Generic;
using System;

[ProtoContract]
public sealed class XiaoGuan
{
	/// <summary>
	/// Tag numbers are the wire field numbers and must stay stable. IsRequired makes protobuf-net
	/// write the field even when it holds its default value.
	/// </summary>
	[ProtoMember(1, IsRequired = true)]
	public int daguanID;
	[ProtoMember(2, IsRequired = true)]
	public int id;
	[ProtoMember(3, IsRequired = true)]
	public bool locked;
	[ProtoMember(4, IsRequired = true)]
	public bool pass;
	[ProtoMember(5, IsRequired = true)]
	public int leaveCount;
	[ProtoMember(6, IsRequired = true)]
	public int totalCount;
	[ProtoMember(7, IsRequired = true)]
	public int power;
	[ProtoMember(8, IsRequired = true)]
	public int silver;
	[ProtoMember(9, IsRequired = true)]
	public int exp;
	[ProtoMember(10, IsRequired = true)]
	public int level;
	[ProtoMember(11, IsRequired = true)]
	public int gold;
	[ProtoMember(12, IsRequired = true)]
	public int buyCount;
	[ProtoMember(13, IsRequired = true)]
	public List<string> dropItems;
	[ProtoMember(14, IsRequired = true)]
	public int star;
	[ProtoMember(15, IsRequired = true)]
	public int fight;

	public XiaoGuan()
	{
		dropItems = new List<string>( );
	}

	/// <summary>
	/// Copies field by field. dropItems keeps this instance's own list object and only its contents
	/// are replaced, so any holder of that list sees the new items.
	/// </summary>
	public void CopyFrom(XiaoGuan sou)
	{
		this.daguanID = sou.daguanID;
		this.id = sou.id;
		this.locked = sou.locked;
		this.pass = sou.pass;
		this.leaveCount = sou.leaveCount;
		this.totalCount = sou.totalCount;
		this.power = sou.power;
		this.silver = sou.silver;
		this.exp = sou.exp;
		this.level = sou.level;
		this.gold = sou.gold;
		this.buyCount = sou.buyCount;
		// Clearing first keeps the list from growing across repeated copies.
		this.dropItems.Clear();
		for (int i = 0; i < sou.dropItems.Count; ++i)
		{
			this.dropItems.Add(sou.dropItems[i]);
		}
		this.star = sou.star;
	}
}

[ProtoContract]
public sealed class DaGuanIndex
{
	[ProtoMember(1, IsRequired = true)]
	public int id;
	[ProtoMember(2, IsRequired = true)]
	public bool locked;
	[ProtoMember(3, IsRequired = true)]
	public bool pass;
	[ProtoMember(4, IsRequired = true)]
	public int boxStatus;
	[ProtoMember(5, IsRequired = true)]
	public List<int> boxStatusList;

	public DaGuanIndex()
	{
		boxStatusList = new List<int>( );
	}

	public void CopyFrom(DaGuanIndex sou)
	{
		this.id = sou.id;
		this.locked = sou.locked;
		this.pass = sou.pass;
		this.boxStatus = sou.boxStatus;
	}
}

[ProtoContract]
public sealed class DaGuanInfo
{
	[ProtoMember(1, IsRequired = true)]
	public int id;
	[ProtoMember(2, IsRequired = true)]
	public bool locked;
	[ProtoMember(3, IsRequired = true)]
	public bool pass;
	[ProtoMember(4, IsRequired = true)]
	public int star;
	[ProtoMember(5, IsRequired = true)]
	public int boxStatus;
	[ProtoMember(6, IsRequired = true)]
	public List<int> boxStatusList;

	public DaGuanInfo()
	{
		boxStatusList = new List<int>( );
	}

	public void CopyFrom(DaGuanInfo sou)
	{
		this.id = sou.id;
		this.locked = sou.locked;
		this.pass = sou.pass;
		this.star = sou.star;
		this.boxStatus = sou.boxStatus;
		// The list is assigned by reference, so afterwards both instances share one boxStatusList
		// and a change made through either shows in both.
		this.boxStatusList = sou.boxStatusList;
	}
}

/// <summary>
/// DaGuanReward, PassReward and PVEBattleResp define no constructor, so their list and object
/// fields start null rather than empty.
/// </summary>
[ProtoContract]
public sealed class DaGuanReward
{
	[ProtoMember(1, IsRequired = true)]
	public int id;
	[ProtoMember(2, IsRequired = true)]
	public List<RewardItem> rewardItems;
	[ProtoMember(3, IsRequired = true)]
	public int star;
}

[ProtoContract]
public sealed class PassReward
{
	[ProtoMember(1, IsRequired = true)]
	public int levelId;
	[ProtoMember(2, IsRequired = true)]
	public bool isSpecial;
	[ProtoMember(3, IsRequired = true)]
	public List<RewardItem> rewardItems;
}

[ProtoContract]
public sealed class DaGuanDetail
{
	[ProtoMember(1, IsRequired = true)]
	public DaGuanInfo info;
	[ProtoMember(2, IsRequired = true)]
	public List<XiaoGuan> xiaoGuans;

	public DaGuanDetail()
	{
		xiaoGuans = new List<XiaoGuan>( );
	}

	/// <summary>
	/// When the counts match, each existing XiaoGuan is updated in place, so references to them
	/// stay valid; otherwise dest is rebuilt with new objects. Example: 5 and 5 copies into the 5
	/// old objects, while 5 and 6 clears dest and adds 6 new ones.
	/// </summary>
	private void CopyList(List<XiaoGuan> dest, List<XiaoGuan> sou)
	{
		if (dest.Count == sou.Count)
		{
			for (int i = 0; i < dest.Count; ++i)
			{
				dest[i].CopyFrom(sou[i]);
			}
		}
		else
		{
			dest.Clear();
			for (int i = 0; i < sou.Count; ++i)
			{
				XiaoGuan xg = new XiaoGuan();
				xg.CopyFrom(sou[i]);
				dest.Add(xg);
			}
		}
	}

	public void CopyFrom(DaGuanDetail sou)
	{
		// This instance's info must be non-null, because the constructor creates only xiaoGuans;
		// decoding or the caller must supply it.
		info.CopyFrom(sou.info);
		CopyList(this.xiaoGuans, sou.xiaoGuans);
	}
}

[ProtoContract]
public sealed class InitPVEResp
{
	[ProtoMember(1, IsRequired = true)]
	public List<DaGuanIndex> daguans;
	[ProtoMember(2, IsRequired = true)]
	public DaGuanDetail currentDaGuan;
	[ProtoMember(3, IsRequired = true)]
	public int currentDaGuanIndex;
	[ProtoMember(4, IsRequired = true)]
	public int currentXiaoGuanIndex;

	public InitPVEResp()
	{
		daguans = new List<DaGuanIndex>( );
		// currentDaGuan starts as an empty detail whose info is still null.
		currentDaGuan = new DaGuanDetail( );
	}

	/// <summary>
	/// Linear search that returns the first entry with a matching id, or null when none matches.
	/// Example: with ids 1, 2 and 3, daguanID 2 returns the second entry and daguanID 9 returns
	/// null.
	/// </summary>
	public DaGuanIndex FindDaGuanIndex(int daguanID)
	{
		foreach (var dgi in daguans)
		{
			if (dgi.id == daguanID)
			{
				return dgi;
			}
		}

		return null;
	}
}

[ProtoContract]
public sealed class DaGuanDetailReq
{
	[ProtoMember(1, IsRequired = true)]
	public int daguanID;
}

[ProtoContract]
public sealed class StartPVEPB
{
	[ProtoMember(1, IsRequired = true)]
	public int daguanID;
	[ProtoMember(2, IsRequired = true)]
	public int xiaoguanID;
	[ProtoMember(3, IsRequired = true)]
	public List<string> wuJiangs;

	public StartPVEPB()
	{
		wuJiangs = new List<string>( );
	}
}

[ProtoContract]
public sealed class PVEBattleResp
{
	[ProtoMember(1, IsRequired = true)]
	public BattleEndRespExt battleEndResp;
	[ProtoMember(2, IsRequired = true)]
	public DaGuanInfo currentDaGuan;
	[ProtoMember(3, IsRequired = true)]
	public XiaoGuan currentXiaoGuan;
	[ProtoMember(4, IsRequired = true)]
	public XiaoGuan nextXiaoGuan;
	[ProtoMember(5, IsRequired = true)]
	public int currentDaGuanIndex;
	[ProtoMember(6, IsRequired = true)]
	public int currentXiaoGuanIndex;
	[ProtoMember(7, IsRequired = true)]
	public DaGuanDetail newDaGuan;
}

[ProtoContract]
public sealed class BuyPVECountReq
{
	[ProtoMember(1, IsRequired = true)]
	public int daguanID;
	[ProtoMember(2, IsRequired = true)]
	public int xiaoguanID;
}

[ProtoContract]
public sealed class BuyPVECountResp
{
	[ProtoMember(1, IsRequired = true)]
	public int daguanID;
	[ProtoMember(2, IsRequired = true)]
	public int xiaoguanID;
	[ProtoMember(3, IsRequired = true)]
	public bool success;
	[ProtoMember(4, IsRequired = true)]
	public XiaoGuan xiaoGuan;
	[ProtoMember(5, IsRequired = true)]
	public PlayerInfo playerInfo;
}

[ProtoContract]
public sealed class GetDaguanRewardReq
{
	[ProtoMember(1, IsRequired = true)]
	public int daguanID;
	[ProtoMember(2, IsRequired = true)]
	public int star;
}

[ProtoContract]
public sealed class GetDaguanRewardResp
{
	[ProtoMember(1, IsRequired = true)]
	public bool success;
	[ProtoMember(2, IsRequired = true)]
	public DaGuanInfo daguan;
	[ProtoMember(3, IsRequired = true)]
	public PlayerInfo playerInfo;
	[ProtoMember(4, IsRequired = true)]
	public List<PackageItemInfo> packageItems;
	[ProtoMember(5, IsRequired = true)]
	public List<WuJiangBase> infos;

	/// <summary>
	/// Both lists start empty rather than null, as in the other message constructors here.
	/// </summary>
	public GetDaguanRewardResp()
	{
		packageItems = new List<PackageItemInfo>( );
		infos = new List<WuJiangBase>( );
	}
}

[ProtoContract]
public sealed class GetPassRewardReq
{
	[ProtoMember(1, IsRequired = true)]
	public int levelId;
}

[ProtoContract]
public sealed class GetPassRewardResp
{
	[ProtoMember(1, IsRequired = true)]
	public bool success;
	[ProtoMember(2, IsRequired = true)]
	public int nextPassRewardLevelId;
	[ProtoMember(3, IsRequired = true)]
	public PlayerInfo playerInfo;
	[ProtoMember(4, IsRequired = true)]
	public List<PackageItemInfo> packageItems;
	[ProtoMember(5, IsRequired = true)]
	public List<WuJiangBase> infos;

	public GetPassRewardResp()
	{
		packageItems = new List<PackageItemInfo>( );
		infos = new List<WuJiangBase>( );
	}
}
