/*
 * Protobuf contract for player level-up info, with no fields declared.
 */
using ProtoBuf;

[ProtoContract]
public sealed class PlayerLevelUpInfo
{
}
