/*
 * Protobuf message wrapping a LegionWarRewardItem list that the constructor starts empty.
 */
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public sealed class LegionWarRewardResp
{
	[ProtoMember(1, IsRequired = true)]
	public List<LegionWarRewardItem> items;

	public LegionWarRewardResp()
	{
		items = new List<LegionWarRewardItem>();
	}
}
