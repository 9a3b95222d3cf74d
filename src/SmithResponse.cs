/*
 * Protobuf contract for the smith response; no fields are declared on it.
 */
using ProtoBuf;

[ProtoContract]
public sealed class SmithResponse
{
}
