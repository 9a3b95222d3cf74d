/*
 * Memberless protobuf contract that serializes to an empty message, carrying no data.
 */
using ProtoBuf;

[ProtoContract]
public sealed class ChangeNameResp
{
}
