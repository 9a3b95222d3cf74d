/*
 * Protobuf response message returning a required url and success flag.
 */
using ProtoBuf;
[ProtoContract]
public sealed class AiBeiOrderResp
{
    [ProtoMember(1, IsRequired = true)]
    public string url;

    [ProtoMember(2, IsRequired = true)]
    public bool success;
}
