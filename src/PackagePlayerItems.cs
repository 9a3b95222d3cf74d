/*
 * Protobuf message wrapping the player's package items in a list that starts empty.
 */
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public sealed class PackagePlayerItems
{
	[ProtoMember(1, IsRequired = true)]
	public List<PackageItemInfo> items;

	public PackagePlayerItems()
	{
		items = new List<PackageItemInfo>();
	}
}
