/*
 * Protobuf request message carrying a required user name and password bytes.
 */
using ProtoBuf;
 
[ProtoContract]
public sealed class BindUserReq
{
	[ProtoMember(1, IsRequired = true)]
	public string user;

	[ProtoMember(2, IsRequired = true)]
	public byte[] pwd;
}
