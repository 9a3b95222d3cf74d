/*
 * Empty protobuf contract: it declares no members, so it encodes to zero bytes.
 */
using ProtoBuf;

[ProtoContract]
public sealed class AnimationDicesInitResp
{
}
