/*
 * Protobuf reply to an automatic equipment level-up, holding a status code, the silver spent and
 * five per-level counts, all required and numbered 1 to 7.
 */
using ProtoBuf;

[ProtoContract]
public sealed class EquipAutoLevelupResp
{
	[ProtoMember(1, IsRequired = true)]
	public int status;

	/// <summary>
	/// EquipUpgradeUIManager reports this amount as silver used after each auto level-up reply.
	/// </summary>
	[ProtoMember(2, IsRequired = true)]
	public int costMoney;

	[ProtoMember(3, IsRequired = true)]
	public int leave1Count;

	[ProtoMember(4, IsRequired = true)]
	public int level2Count;

	[ProtoMember(5, IsRequired = true)]
	public int level3Count;

	[ProtoMember(6, IsRequired = true)]
	public int leave4Count;

	[ProtoMember(7, IsRequired = true)]
	public int leave5Count;
}
