/*
 * Protobuf reply with an integer status and msg, plus PlayerInfo and CrossPvpInfo objects.
 */
using ProtoBuf;

[ProtoContract]
public sealed class CrossPvpBuyResp
{
	[ProtoMember(1, IsRequired = true)]
	public int status;
	[ProtoMember(2, IsRequired = true)]
	public string msg;
	[ProtoMember(3, IsRequired = true)]
	public PlayerInfo playerInfo;
	[ProtoMember(4, IsRequired = true)]
	public CrossPvpInfo crossPvpInfo;
}
