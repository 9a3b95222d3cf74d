/*
 * Protobuf-net message with three required fields: package items, wujiang records and player info.
 * The constructor creates both lists, so a new instance starts with them empty.
 */
using ProtoBuf;
using System.Collections.Generic;

[ProtoContract]
public sealed class GuideStepFinishResp
{
    [ProtoMember(1, IsRequired = true)]
    public List<PackageItemInfo> packageItems;
    [ProtoMember(2, IsRequired = true)]
    public List<WuJiangBase> wuJiangs;
    [ProtoMember(3, IsRequired = true)]
    public PlayerInfo playerInfo;

    public GuideStepFinishResp()
    {
        packageItems = new List<PackageItemInfo>( );
        wuJiangs = new List<WuJiangBase>( );
    }
}
