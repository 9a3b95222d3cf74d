/*
 * Protobuf contract for the sign wuJiang reply; it declares no fields.
 */
using ProtoBuf;

[ProtoContract]
public sealed class SignWuJiangResp
{
}
