/*
 * Protobuf request pairing a player and an army id with a member and the duty string to assign to
 * that member.
 */
using ProtoBuf;

[ProtoContract]
public sealed class AppointReq
{
	[ProtoMember(1, IsRequired = true)]
	public string playerId;

	[ProtoMember(2, IsRequired = true)]
	public int armyId;

	[ProtoMember(3, IsRequired = true)]
	public string memberId;

	[ProtoMember(4, IsRequired = true)]
	public string duty;
}
