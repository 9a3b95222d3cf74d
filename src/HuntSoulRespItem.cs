/*
 * Protobuf message pairing a required string name with an int count.
 */
using ProtoBuf;

[ProtoContract]
public sealed class HuntSoulRespItem
{
    [ProtoMember(1, IsRequired = true)]
    public string name;
    [ProtoMember(2, IsRequired = true)]
    public int count;
}
