/*
 * Protobuf reply holding one required integer status; the bind window treats 0 as success.
 */
using ProtoBuf;
 
[ProtoContract]
public sealed class BindUserResp
{
	[ProtoMember(1, IsRequired = true)]
	public int status;
}
