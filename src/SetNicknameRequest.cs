/*
 * Protobuf message of five required string fields, tags 1 to 5: nickname, channel, sub_channel,
 * plat and udid.
 */
using ProtoBuf;

[ProtoContract]
public sealed class SetNicknameRequest
{
	[ProtoMember(1, IsRequired = true)]
	public string nickname;

	[ProtoMember(2, IsRequired = true)]
	public string channel;
	
	[ProtoMember(3, IsRequired = true)]
	public string sub_channel;
	
	[ProtoMember(4, IsRequired = true)]
	public string plat;
	
	[ProtoMember(5, IsRequired = true)]
	public string udid;
}
