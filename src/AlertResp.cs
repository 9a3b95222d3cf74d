/*
 * Protobuf message pairing a success flag with a reason string.
 */
using ProtoBuf;

[ProtoContract]
public sealed class AlertResp
{
	[ProtoMember(1, IsRequired = true)]
	public bool success;
	[ProtoMember(2, IsRequired = true)]
	public string reason;
}
