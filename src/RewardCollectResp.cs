/*
 * Protobuf contract for the reward collect reply; it declares no fields.
 */
using ProtoBuf;

[ProtoContract]
public sealed class RewardCollectResp
{
}
