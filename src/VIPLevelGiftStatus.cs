using System.Collections.Generic;
using ProtoBuf;

/// <summary>
/// One entry per VIP level (index = level - 1); 1 once that level's gift is taken.
/// </summary>
[ProtoContract]
public sealed class VIPLevelGiftStatus
{
	[ProtoMember(1, IsRequired = true)]
	public List<int> items = new List<int>();
}
