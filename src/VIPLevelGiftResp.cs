/*
 * Protobuf message holding VIP level gift items. CopyFrom clears this list and appends sou's
 * items, keeping the same list instance.
 */
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public sealed class VIPLevelGiftResp
{
	[ProtoMember(1, IsRequired = true)]
	public List<VIPLevelGiftItem> items;

	public VIPLevelGiftResp()
	{
		items = new List<VIPLevelGiftItem>();
	}

	public void CopyFrom(VIPLevelGiftResp sou)
	{
		items.Clear();
		items.AddRange(sou.items);
	}
}
