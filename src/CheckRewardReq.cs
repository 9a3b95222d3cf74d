/*
 * Protobuf request message carrying one required rewardType integer.
 */
using ProtoBuf;
[ProtoContract]
public sealed class CheckRewardReq {
  [ProtoMember((int) 1, IsRequired=true)]
  public int rewardType;
}
