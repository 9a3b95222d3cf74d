/*
 * Protobuf request with one required integer, count, in field 1.
 */
using ProtoBuf;

[ProtoContract]
public sealed class PVPLadderReq
{
    [ProtoMember(1, IsRequired = true)]
    public int count;
}
