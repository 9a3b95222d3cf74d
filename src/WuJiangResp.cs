/*
 * Protobuf contract for the wuJiang reply; it declares no fields.
 */
using ProtoBuf;

[ProtoContract]
public sealed class WuJiangResp
{
}
