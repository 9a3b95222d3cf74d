/*
 * Protobuf store reply. CopyFrom copies the three scalar fields and refills the existing items
 * list from sou, so anyone holding that list sees the new items.
 */
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public sealed class StoreResp
{
	[ProtoMember(1, IsRequired = true)]
	public string refreshTypeId;
	[ProtoMember(2, IsRequired = true)]
	public int refreshMoney;
	[ProtoMember(3, IsRequired = true)]
	public int reserarchType;
	[ProtoMember(4, IsRequired = true)]
	public List<StoreItem> items;

	public StoreResp()
	{
		items = new List<StoreItem>();
	}

	public void CopyFrom(StoreResp sou)
	{
		refreshTypeId = sou.refreshTypeId;
		refreshMoney = sou.refreshMoney;
		reserarchType = sou.reserarchType;
		items.Clear();
		items.AddRange(sou.items);
	}
}
