/*
 * Protobuf reply whose only field is the integer scoreChange value.
 */
using ProtoBuf;

[ProtoContract]
public sealed class CrossPvpBattleEndResp
{
	[ProtoMember(1, IsRequired = true)]
	public int scoreChange;
}
