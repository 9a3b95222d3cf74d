/*
 * Protobuf request whose only field is a single required isWin flag.
 */
using ProtoBuf;

[ProtoContract]
public sealed class CrossPvpAllBattleEndReq
{
	[ProtoMember(1, IsRequired = true)]
	public bool isWin;
}
