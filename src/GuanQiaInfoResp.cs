/*
 * Protobuf contract without members, encoding to an empty message.
 */
using ProtoBuf;

[ProtoContract]
public sealed class GuanQiaInfoResp
{
}
