/*
 * Protobuf request naming a wuJiang, a position and the soul id to equip there.
 */
using ProtoBuf;

[ProtoContract()]
public sealed class EquipFightSoulReq {
    [ProtoMember(1, IsRequired = true)]
    public string wuJiang;
    [ProtoMember(2, IsRequired = true)]
    public int pos;
    [ProtoMember(3, IsRequired = true)]
    public int soulId;
}
