/*
 * Protobuf request message holding one required name string.
 */
using ProtoBuf;
[ProtoContract]
public sealed class SummonReq
{
    [ProtoMember(1, IsRequired = true)]
    public string name;
}
