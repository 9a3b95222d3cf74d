/*
 * Protobuf reply to a gift claim: a success flag, the gift, player info, and lists of WuJiangBase
 * entries and package items.
 */
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract()]
public sealed class GetHuoDongGiftResp
{
    [ProtoMember(1, IsRequired = true)]
    public bool success;
    [ProtoMember(2, IsRequired = true)]
    public HuoDongGift gift;
    [ProtoMember(3, IsRequired = true)]
    public PlayerInfo playerInfo;
    [ProtoMember(4, IsRequired = true)]
    public List<WuJiangBase> infos;
    [ProtoMember(5, IsRequired = true)]
    public List<PackageItemInfo> packageItems;

    /// <summary>
    /// Both lists start empty, so reading them before deserialization fills them finds no items
    /// rather than null.
    /// </summary>
    public GetHuoDongGiftResp()
    {
        infos = new List<WuJiangBase>();
        packageItems = new List<PackageItemInfo>();
    }
}
