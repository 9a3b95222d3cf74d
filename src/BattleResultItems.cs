using System.Collections.Generic;
using ProtoBuf;

/// <summary>
/// Items a battle put into the pack.
/// </summary>
[ProtoContract]
public sealed class BattleResultItems
{
	[ProtoMember(1, IsRequired = true)]
	public List<BattleDropItem> packItems = new List<BattleDropItem>();
}
