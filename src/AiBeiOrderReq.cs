/*
 * Protobuf request message with two required string fields, pid and order.
 */
using ProtoBuf;

[ProtoContract]
public sealed class AiBeiOrderReq
{
    [ProtoMember(1, IsRequired = true)]
    public string pid;

    [ProtoMember(2, IsRequired = true)]
    public string order;
}
