/*
 * Protobuf entry for one ranked player: base info, rank position and ranked value.
 */
using ProtoBuf;
[ProtoContract]
public sealed class RankPlayerInfo {
  [ProtoMember((int) 1, IsRequired=true)]
  public PlayerBaseInfo playerBaseInfo = new PlayerBaseInfo();

  [ProtoMember((int) 2, IsRequired=true)]
  public int rank;
  [ProtoMember((int) 3, IsRequired=true)]
  public int val;
}
