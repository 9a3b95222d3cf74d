/*
 * Protobuf response returning a single Formation in field 1.
 */
using ProtoBuf;

[ProtoContract]
public sealed class PVPChangeFormationResp
{
    [ProtoMember(1, IsRequired = true)]
    public Formation formation;
}
