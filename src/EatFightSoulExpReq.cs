/*
 * Protobuf request naming a wuJiang, a position and a star value for experience feeding.
 */
using ProtoBuf;

[ProtoContract()]
public sealed class EatFightSoulExpReq {
    [ProtoMember(1, IsRequired = true)]
    public string wuJiang;
    [ProtoMember(2, IsRequired = true)]
    public int pos;
    [ProtoMember(3, IsRequired = true)]
    public int star;
}
