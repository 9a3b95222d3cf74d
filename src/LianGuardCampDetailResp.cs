/*
 * Empty protobuf contract whose type alone is the whole message.
 */
using ProtoBuf;

[ProtoContract]
public sealed class LianGuardCampDetailResp
{
}
