/*
 * Protobuf response wrapping a HengSao battle end: updated player, daGuan and xiaoGuan info,
 * package items, wuJiang details and the nested HengSaoBattleEnd. The constructor pre-creates both
 * lists and battleEnd, while the three info fields stay null until assigned or deserialized.
 */
using UnityEngine;
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public sealed class HengSaoBattleEndResp
{
    public HengSaoBattleEndResp()
    {
       packageItems = new List<PackageItemInfo>();
       wuJiangDetails = new List<WuJiang>();
       battleEnd = new HengSaoBattleEnd();
    }

    [ProtoMember (1, IsRequired = true)]
    public PlayerInfo playerInfo = null;

    [ProtoMember (2, IsRequired = true)]
    public HengSaoDaGuanInfo daGuanInfo = null;

    [ProtoMember (3, IsRequired = true)]
    public HengSaoXiaoGuanInfo xiaoGuanInfo = null;

    [ProtoMember (4, IsRequired = true)]
    public List<PackageItemInfo> packageItems = default (List<PackageItemInfo>);

    [ProtoMember (5, IsRequired = true)]
    public List<WuJiang> wuJiangDetails = default (List<WuJiang>);

    [ProtoMember(6, IsRequired = true)]
    public HengSaoBattleEnd battleEnd = default(HengSaoBattleEnd);
}
