/*
 * Protobuf rank-list response: RankPlayerInfo entries plus the myRank and myVal integers.
 */
using System.Collections.Generic;
using ProtoBuf;
[ProtoContract]
public sealed class RankResp {
  [ProtoMember((int) 1, IsRequired=true)]
  public List<RankPlayerInfo> infos = new List<RankPlayerInfo>();

  [ProtoMember((int) 2, IsRequired=true)]
  public int myRank;
  [ProtoMember((int) 3, IsRequired=true)]
  public int myVal;
}
