/*
 * Protobuf message bundling one CrossPvpInfo with lists of CrossRank and Formation entries.
 */
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public sealed class InitCrossPvpInfo
{
	[ProtoMember(1, IsRequired = true)]
	public CrossPvpInfo crossPvpInfo;
	[ProtoMember(2, IsRequired = true)]
	public List<CrossRank> ranks;
	[ProtoMember(3, IsRequired = true)]
	public List<Formation> formations;

	/// <summary>
	/// Both lists are created here, so they stay non-null even when none arrive.
	/// </summary>
	public InitCrossPvpInfo()
	{
		ranks = new List<CrossRank>();
		formations = new List<Formation>();
	}
}
