/*
 * Protobuf response carrying a PlayerWuJiangInfo list and an armyName string.
 */
using System.Collections.Generic;
using ProtoBuf;
[ProtoContract]
public sealed class RankPlayerDetailResp {
  [ProtoMember((int) 1, IsRequired=true)]
  public List<PlayerWuJiangInfo> wuJiangs = new List<PlayerWuJiangInfo>();

  [ProtoMember((int) 2, IsRequired=true)]
  public string armyName;
}
