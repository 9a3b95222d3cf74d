/*
 * Empty protobuf contract with no fields, so only its type carries meaning.
 */
using ProtoBuf;

[ProtoContract]
public sealed class InitBaoZiResp
{
}
