/*
 * Protobuf contract for the system info reply; it declares no fields.
 */
using ProtoBuf;

[ProtoContract]
public sealed class SystemInfoResp
{
}
