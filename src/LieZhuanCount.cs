/*
 * Protobuf contract with no members; it serializes to nothing.
 */
using ProtoBuf;

[ProtoContract]
public sealed class LieZhuanCount
{
}
