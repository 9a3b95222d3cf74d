using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public sealed class BagInfo
{
	[ProtoMember(1, IsRequired = true)]
	public List<RewardItem> items = new List<RewardItem>();
}
