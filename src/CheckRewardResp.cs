/*
 * Protobuf response holding a list of RewardRecord entries and a myRank value.
 */
using System.Collections.Generic;
using ProtoBuf;
[ProtoContract]
public sealed class CheckRewardResp {
  [ProtoMember((int) 1, IsRequired=true)]
  public List<RewardRecord> records = new List<RewardRecord>();
  [ProtoMember((int) 2, IsRequired=true)]
  public int myRank;
}
