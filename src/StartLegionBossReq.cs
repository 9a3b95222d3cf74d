/*
 * Protobuf request that starts a legion boss fight, carrying the chosen level and the wuJiang ids
 * in the formation.
 */
using ProtoBuf;
using System.Collections.Generic;

[ProtoContract]
public sealed class StartLegionBossReq
{
	[ProtoMember(1, IsRequired = true)]
	public int legionId;

	[ProtoMember(2, IsRequired = true)]
	public string bossId;

	[ProtoMember(3, IsRequired = true)]
	public int level;

	[ProtoMember(4, IsRequired = true)]
	public List<string> wuJiangs;

	public StartLegionBossReq()
	{
		this.wuJiangs = new List<string>();
	}
}
