/*
 * Protobuf request naming a wuJiang and position for automatic experience feeding.
 */
using ProtoBuf;

[ProtoContract()]
public sealed class AutoEatFightSoulExpReq {
    [ProtoMember(1, IsRequired = true)]
    public string wuJiang;
    [ProtoMember(2, IsRequired = true)]
    public int pos;
}
