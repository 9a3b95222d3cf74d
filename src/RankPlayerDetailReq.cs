/*
 * Protobuf request for one player's details under a rank type.
 */
using ProtoBuf;
[ProtoContract]
public sealed class RankPlayerDetailReq {
  [ProtoMember((int) 1, IsRequired=true)]
  public int rankType;
  [ProtoMember((int) 2, IsRequired=true)]
  public string playerId;
}
