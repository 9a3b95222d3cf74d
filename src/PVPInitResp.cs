/*
 * Protobuf contract for the PVP init reply, with an empty field list.
 */
using ProtoBuf;

[ProtoContract]
public sealed class PVPInitResp
{
}
