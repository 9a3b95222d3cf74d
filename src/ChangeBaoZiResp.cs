/*
 * Empty protobuf contract; it has no fields to read or write.
 */
using ProtoBuf;

[ProtoContract]
public sealed class ChangeBaoZiResp
{
}
