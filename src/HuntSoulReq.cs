/*
 * Protobuf request with two required fields: an int count and a bool flag.
 */
using ProtoBuf;

[ProtoContract]
public sealed class HuntSoulReq
{
    [ProtoMember(1, IsRequired = true)]
    public int count;
    [ProtoMember(2, IsRequired = true)]
    public bool isSilverHuntSoul;
}
