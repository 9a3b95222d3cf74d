/*
 * Protobuf request with four string slots, fields 1 to 4, for a formation change.
 */
using ProtoBuf;

[ProtoContract]
public sealed class PVPChangeFormationReq
{
    [ProtoMember(1, IsRequired = true)]
    public string wuJiang1;
    [ProtoMember(2, IsRequired = true)]
    public string wuJiang2;
    [ProtoMember(3, IsRequired = true)]
    public string wuJiang3;
    [ProtoMember(4, IsRequired = true)]
    public string wuJiang4;
}
