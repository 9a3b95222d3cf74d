/*
 * Protobuf reply with status, grade, two long time values and an ExploreItem list, plus CopyFrom
 * to refresh an existing instance in place.
 */
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public sealed class ExploreResp
{
	[ProtoMember(1, IsRequired = true)]
	public int status;
	[ProtoMember(2, IsRequired = true)]
	public int grade;
	[ProtoMember(3, IsRequired = true)]
	public long leaveTime;
	[ProtoMember(4, IsRequired = true)]
	public long nextFreeTime;
	[ProtoMember(5, IsRequired = true)]
	public List<ExploreItem> items;

	public ExploreResp()
	{
		items = new List<ExploreItem>();
	}

	/// <summary>
	/// Overwrites the scalars and refills items in the same list object, so holders of this reply
	/// or its list see the new data; the entries themselves are shared with sou.
	/// </summary>
	public void CopyFrom(ExploreResp sou)
	{
		status = sou.status;
		grade = sou.grade;
		leaveTime = sou.leaveTime;
		nextFreeTime = sou.nextFreeTime;
		items.Clear();
		items.AddRange(sou.items);
	}
}
