/*
 * Protobuf contract for the PVE box reply, declaring no fields at all.
 */
using ProtoBuf;

[ProtoContract]
public sealed class PVEBoxResp
{
}
