/*
 * Protobuf reply with an allReceived flag and a FightRewardItem list; CopyFrom refreshes an
 * existing instance in place, reusing its list object.
 */
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public sealed class FightRewardResp
{
	[ProtoMember(1, IsRequired = true)]
	public bool allReceived;
	[ProtoMember(2, IsRequired = true)]
	public List<FightRewardItem> items;

	public FightRewardResp()
	{
		items = new List<FightRewardItem>();
	}

	public void CopyFrom(FightRewardResp sou)
	{
		allReceived = sou.allReceived;
		items.Clear();
		items.AddRange(sou.items);
	}
}
