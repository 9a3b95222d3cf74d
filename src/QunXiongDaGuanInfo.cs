/*
 * Protobuf state of one QunXiong daguan: lock flag, power, remaining and total counts, and its
 * Formation. CopyFrom copies these field by field into the existing instance.
 */
using ProtoBuf;

[ProtoContract]
public sealed class QunXiongDaGuanInfo
{
	[ProtoMember(1, IsRequired = true)]
	public int id;

	[ProtoMember(2, IsRequired = true)]
	public bool islocked;

	[ProtoMember(3, IsRequired = true)]
	public int power;
	
	[ProtoMember(4, IsRequired = true)]
	public int leaveCount;

	[ProtoMember(5, IsRequired = true)]
	public int totalCount;

	[ProtoMember(6, IsRequired = true)]
	public Formation formation;

	public QunXiongDaGuanInfo()
	{

	}

	/// <summary>
	/// The formation is copied through this instance's own formation object, so that object must
	/// already be set; the constructor leaves it null.
	/// </summary>
	public void CopyFrom(QunXiongDaGuanInfo sou)
	{
		id = sou.id;
		islocked = sou.islocked;
		power = sou.power;
		leaveCount = sou.leaveCount;
		totalCount = sou.totalCount;
		formation.CopyFrom(sou.formation);
	}
}
