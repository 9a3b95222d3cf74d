/*
 * Protobuf reply to a power purchase, with the buy state, player info and a result code.
 */
using ProtoBuf;

[ProtoContract]
public sealed class BuyPowerResp
{
	[ProtoMember(1, IsRequired = true)]
	public BuyResp resp;
	
	[ProtoMember(2, IsRequired = true)]
	public PlayerInfo playerInfo;
	[ProtoMember(3, IsRequired = true)] public int resultCode;
}
