/*
 * Protobuf-net message types for the HengSao stage data. HengSaoInitPB holds two stage groups, and
 * each HengSaoDaGuanAll pairs one group header with its list of sub-stages. Every constructor
 * allocates its nested objects and lists, so CopyFrom can write into them in place. Each CopyFrom
 * copies its source field by field and recurses into nested messages. HengSaoRankReq is a
 * standalone request carrying a count and the group and sub-stage ids.
 */
using ProtoBuf;
using System.Collections.Generic;

[ProtoContract]
public sealed class HengSaoXiaoGuanInfo
{
	[ProtoMember(1, IsRequired = true)]
	public int daguanId;
	[ProtoMember(2, IsRequired = true)]
	public int id;
	[ProtoMember(3, IsRequired = true)]
	public int unlockLevel;
    [ProtoMember(4, IsRequired = true)]
    public List<string> dropItems;
	[ProtoMember(5, IsRequired = true)]
	public int fight;

    public HengSaoXiaoGuanInfo()
    {
        dropItems = new List<string>();
    }

	/// <summary>
	/// Refills dropItems with the source's strings instead of taking the source list, so later
	/// edits to either list stay separate; a null sou or sou.dropItems throws.
	/// </summary>
	public void CopyFrom(HengSaoXiaoGuanInfo sou)
	{
		daguanId = sou.daguanId;
		id = sou.id;
		unlockLevel = sou.unlockLevel;
        fight = sou.fight;
		dropItems.Clear();
		foreach (var dropItem in sou.dropItems)
		{
			dropItems.Add(dropItem);
		}
	}
}

[ProtoContract]
public sealed class HengSaoDaGuanInfo
{
	[ProtoMember(1, IsRequired = true)]
	public int id;
	[ProtoMember(2, IsRequired = true)]
    public bool islocked;
	[ProtoMember(3, IsRequired = true)]
	public int leaveCount;
	[ProtoMember(4, IsRequired = true)]
	public int totalCount;
	[ProtoMember(5, IsRequired = true)]
	public Formation formation;

	public HengSaoDaGuanInfo()
	{
		formation = new Formation();
	}

	public void CopyFrom(HengSaoDaGuanInfo sou)
	{
		id = sou.id;
		islocked = sou.islocked;
		leaveCount = sou.leaveCount;
		totalCount = sou.totalCount;
		
		// Delegates to Formation.CopyFrom, writing into the Formation built by the constructor
		// instead of taking the source's reference.
		formation.CopyFrom(sou.formation);
	}
}

[ProtoContract]
public sealed class HengSaoDaGuanAll
{
	[ProtoMember(1, IsRequired = true)]
	public HengSaoDaGuanInfo info;
	[ProtoMember(2, IsRequired = true)]
	public List<HengSaoXiaoGuanInfo> xiaoguans;

	public HengSaoDaGuanAll()
	{
		info = new HengSaoDaGuanInfo();
		xiaoguans = new List<HengSaoXiaoGuanInfo>();
	}

	public void CopyFrom(HengSaoDaGuanAll sou)
	{
		info.CopyFrom(sou.info);
		xiaoguans.Clear();
		foreach (var xiaoguan in sou.xiaoguans)
		{
			// Each sub-stage is copied into a fresh instance, so this list never shares elements
			// with sou.xiaoguans.
			var tmp = new HengSaoXiaoGuanInfo();
			tmp.CopyFrom(xiaoguan);
			xiaoguans.Add(tmp);
		}
	}
}

[ProtoContract]
public sealed class HengSaoInitPB
{
	[ProtoMember(1, IsRequired = true)]
	public HengSaoDaGuanAll changbanpo;

	[ProtoMember(2, IsRequired = true)]
	public HengSaoDaGuanAll qixingguan;

	public HengSaoInitPB()
	{
		changbanpo = new HengSaoDaGuanAll();
		qixingguan = new HengSaoDaGuanAll();
	}

	public void CopyFrom(HengSaoInitPB pb)
	{
		changbanpo.CopyFrom(pb.changbanpo);
		qixingguan.CopyFrom(pb.qixingguan);
	}
}

[ProtoContract]
public sealed class HengSaoRankReq
{
	[ProtoMember(1, IsRequired = true)]
	public int count;
	[ProtoMember(2, IsRequired = true)]
	public int daguanId;
	[ProtoMember(3, IsRequired = true)]
	public int xiaoguanId;
}
