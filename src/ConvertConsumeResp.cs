/*
 * Empty protobuf contract with no members to serialize or read back.
 */
using ProtoBuf;

[ProtoContract]
public sealed class ConvertConsumeResp
{
}
