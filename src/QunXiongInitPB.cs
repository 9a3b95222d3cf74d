/*
 * Protobuf message holding every QunXiongDaGuanAll entry, with lookups by daguan id, by xiaoguan
 * id within a daguan, and by a daguan's formation. CopyFrom either adopts the source list or
 * updates the matching entries in place.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;

[ProtoContract]
public sealed class QunXiongInitPB
{
	[ProtoMember(1, IsRequired = true)]
	public List<QunXiongDaGuanAll> daGuans;

	public QunXiongInitPB()
	{
		daGuans = new List<QunXiongDaGuanAll>();
	}

	/// <summary>
	/// An empty list takes the source's list object itself, so the two are shared, not copied.
	/// Equal counts update entries pairwise by index, so both lists must be in the same order. Any
	/// other count difference, for example 4 against 3, leaves this instance unchanged.
	/// </summary>
	public void CopyFrom(QunXiongInitPB sou)
	{
		if(daGuans.Count == 0)
		{
			daGuans = sou.daGuans;
		}
		else if(daGuans.Count == sou.daGuans.Count)
		{
			for(int i = 0; i < sou.daGuans.Count; i++)
			{
				daGuans[i].CopyFrom(sou.daGuans[i]);
			}
		}
	}

	public QunXiongDaGuanAll FindDaGuanAll(int daguanID)
	{
		return daGuans.Find(daguan => daguan.info.id == daguanID);
	}

	/// <summary>
	/// An unknown daguanID makes FindDaGuanAll return null, and the chained call then throws. An
	/// unknown xiaoguanID only yields null.
	/// </summary>
	public QunXiongXiaoGuanInfo FindXiaoGuan(int daguanID, int xiaoguanID)
	{
		return FindDaGuanAll(daguanID).FindXiaoGuan(xiaoguanID);
	}

	public Formation FindFormation(int daguanID)
	{
		return FindDaGuanAll(daguanID).info.formation;
	}
}
