/*
 * Another fieldless protobuf contract; any instance serializes to an empty message.
 */
using ProtoBuf;

[ProtoContract]
public sealed class AnimationDicesResp
{
}
