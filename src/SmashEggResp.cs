/*
 * Protobuf contract for the smash egg reply, declaring no fields at all.
 */
using ProtoBuf;

[ProtoContract]
public sealed class SmashEggResp
{
}
