/*
 * Protobuf request message holding one required integer count, serialized as field 1.
 */
using ProtoBuf;
//领取限时大奖
[ProtoContract]
public sealed class RewardLimitWuJiangReq{
    [ProtoMember(1, IsRequired = true)]
    public int limitWuJiangCount;
}
