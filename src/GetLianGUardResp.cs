/*
 * Empty protobuf contract; instances carry no fields at all.
 */
using ProtoBuf;

[ProtoContract]
public sealed class GetLianGUardResp
{
}
