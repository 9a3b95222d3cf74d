/*
 * Protobuf message wrapping a LegionWarRankItem list that the constructor starts empty.
 */
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public sealed class LegionWarRankResp
{
	[ProtoMember(1, IsRequired = true)]
	public List<LegionWarRankItem> items;

	public LegionWarRankResp()
	{
		items = new List<LegionWarRankItem>();
	}
}
