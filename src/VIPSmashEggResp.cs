/*
 * Protobuf contract for the VIP smash egg reply, with no fields declared.
 */
using ProtoBuf;

[ProtoContract]
public sealed class VIPSmashEggResp
{
}
