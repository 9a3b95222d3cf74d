/*
 * Protobuf request naming a wuJiang and the position to unload.
 */
using ProtoBuf;

[ProtoContract()]
public sealed class UnloadFightSoulReq {
    [ProtoMember(1, IsRequired = true)]
    public string wuJiang;
    [ProtoMember(2, IsRequired = true)]
    public int pos;
}
