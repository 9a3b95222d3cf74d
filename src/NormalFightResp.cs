/*
 * Protobuf contract for the normal fight reply; it declares no fields.
 */
using ProtoBuf;

[ProtoContract]
public sealed class NormalFightResp
{
}
