/*
 * Empty protobuf contract with no members, serialized as an empty message.
 */
using ProtoBuf;

[ProtoContract]
public sealed class BagInfo
{
}
