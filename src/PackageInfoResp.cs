/*
 * Protobuf contract for the package info reply; it declares no fields.
 */
using ProtoBuf;

[ProtoContract]
public sealed class PackageInfoResp
{
}
