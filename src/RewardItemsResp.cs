/*
 * Protobuf contract for the reward items reply, with no fields declared.
 */
using ProtoBuf;

[ProtoContract]
public sealed class RewardItemsResp
{
}
