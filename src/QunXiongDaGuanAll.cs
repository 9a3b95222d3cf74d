/*
 * Protobuf message pairing one QunXiongDaGuanInfo with its QunXiongXiaoGuanInfo list. CopyFrom
 * deep-copies both into this instance's own objects, and FindXiaoGuan looks up a list entry by id.
 */
using ProtoBuf;
using System.Collections.Generic;

[ProtoContract]
public sealed class QunXiongDaGuanAll
{
	[ProtoMember(1, IsRequired = true)]
	public QunXiongDaGuanInfo info;
	[ProtoMember(2, IsRequired = true)]
	public List<QunXiongXiaoGuanInfo> xiaoguans;

	public QunXiongDaGuanAll()
	{
		info = new QunXiongDaGuanInfo();
		xiaoguans = new List<QunXiongXiaoGuanInfo>();
	}

	/// <summary>
	/// Keeps the existing info object and rebuilds the list from fresh copies, so later edits to
	/// sou do not show through here; sou and its members must be non-null.
	/// </summary>
	public void CopyFrom(QunXiongDaGuanAll sou)
	{
		info.CopyFrom(sou.info);

		xiaoguans.Clear();
		foreach(QunXiongXiaoGuanInfo xiaoguan in sou.xiaoguans)
		{
			QunXiongXiaoGuanInfo xiaoguannew = new QunXiongXiaoGuanInfo();
			xiaoguannew.CopyFrom(xiaoguan);
			xiaoguans.Add(xiaoguannew);
		}
	}

	/// <summary>
	/// Returns the first entry whose id matches, or null when none does.
	/// </summary>
	public QunXiongXiaoGuanInfo FindXiaoGuan(int xiaoguanID)
	{
		return xiaoguans.Find(xiaoguan => xiaoguan.id == xiaoguanID);
	}
}
