/*
 * Protobuf request naming the zone, user and order serial number to take.
 */
using ProtoBuf;

[ProtoContract]
public sealed class TakeOrderReq {
  [ProtoMember(1, IsRequired = true)]
  public string zoneName;
  [ProtoMember(2, IsRequired = true)]
  public string userId;
  [ProtoMember(3, IsRequired = true)]
  public string serialNum;
}
