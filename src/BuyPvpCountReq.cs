/*
 * Protobuf request with a single required integer, val, in field 1.
 */
using ProtoBuf;

[ProtoContract]
public sealed class BuyPvpCountReq
{
    [ProtoMember(1, IsRequired = true)]
    public int val;
}
