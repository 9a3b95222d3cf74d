/*
 * Protobuf message naming one dropped item together with its integer count.
 */
using ProtoBuf;

[ProtoContract]
public sealed class BattleDropItem
{
	[ProtoMember(1, IsRequired = true)]
	public string name;
	[ProtoMember(2, IsRequired = true)]
	public int count;
}
