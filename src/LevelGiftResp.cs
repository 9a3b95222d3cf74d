/*
 * Protobuf message holding LevelGiftItem entries, with a copy that updates the list in place.
 */
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public sealed class LevelGiftResp
{
	[ProtoMember(1, IsRequired = true)]
	public List<LevelGiftItem> items;

	public LevelGiftResp()
	{
		items = new List<LevelGiftItem>();
	}

	/// <summary>
	/// Clears and refills the same list object, so holders of items see the new contents; sou must
	/// be non-null.
	/// </summary>
	public void CopyFrom(LevelGiftResp sou)
	{
		items.Clear();
		items.AddRange(sou.items);
	}
}
