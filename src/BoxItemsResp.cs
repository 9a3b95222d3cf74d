/*
 * Protobuf contract with no members, so its encoded form is empty.
 */
using ProtoBuf;

[ProtoContract]
public sealed class BoxItemsResp
{
}
