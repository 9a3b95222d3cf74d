/*
 * Protobuf contract for the PVE reply; no fields are declared on it.
 */
using ProtoBuf;

[ProtoContract]
public sealed class PVEResp
{
}
