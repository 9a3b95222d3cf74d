/*
 * Protobuf request carrying one player id string in field 1.
 */
using ProtoBuf;

[ProtoContract]
public sealed class PVPReq
{
    [ProtoMember(1, IsRequired = true)]
    public string playerId;
}
