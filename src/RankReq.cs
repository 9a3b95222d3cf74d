/*
 * Protobuf request for a rank list by type and count.
 */
using ProtoBuf;
[ProtoContract]
public sealed class RankReq {
  [ProtoMember((int) 1, IsRequired=true)]
  public int rankType;

  [ProtoMember((int) 2, IsRequired=true)]
  public int count;
}
