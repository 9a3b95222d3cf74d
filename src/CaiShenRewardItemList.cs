/*
 * Protobuf wrapper around a CaiShenRewardItem list that starts empty rather than null.
 */
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public sealed class CaiShenRewardItemList
{
	[ProtoMember(1, IsRequired = true)]
	public List<CaiShenRewardItem> items;

	public CaiShenRewardItemList()
	{
		items = new List<CaiShenRewardItem>();
	}
}
