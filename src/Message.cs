/*
 * Declares protobuf-net request and response contracts; each ProtoMember number is the field's
 * wire tag, so changing one breaks compatibility with the peer.
 */
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public sealed class WuJiangLevelupResp
{
  /// <summary>
  /// IsRequired makes protobuf-net write the field even when it holds its default value.
  /// </summary>
  [ProtoMember(1, IsRequired = true)]
  public int status;
  [ProtoMember(2, IsRequired = true)]
  public WuJiang wuJiang;
  [ProtoMember(3, IsRequired = true)]
  public PackageItemInfo yaoshui;
}

[ProtoContract]
public sealed class WuJiangAutoLevelupResp
{
  [ProtoMember(1, IsRequired = true)]
  public int status;
  [ProtoMember(2, IsRequired = true)]
  public WuJiang wuJiang;
  /// <summary>
  /// Unlike the single-item response above, this one carries a list of items.
  /// </summary>
  [ProtoMember(3, IsRequired = true)]
  public List<PackageItemInfo> items;
}

[ProtoContract]
public sealed class WuJiangAutoLevelupReq
{
  [ProtoMember(1, IsRequired = true)]
  public string name;
}

[ProtoContract]
public sealed class UpgradeWuJiangKillReq
{
  [ProtoMember(1, IsRequired = true)]
  public string name;
}
