/*
 * Protobuf request that reports a finished HengSao battle by daguan and xiaoguan id.
 * hengsaobattleendUIManager.DoInitShow fills killItems with one entry per player and sets
 * killCount to their sum.
 */
using UnityEngine;
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public sealed class HengSaoEndPB
{
    public HengSaoEndPB()
    {
       killItems = new List<KillWuJiangItem>();
    }

    [ProtoMember (1, IsRequired = true)]
    public int daguanID = default (int);

    [ProtoMember (2, IsRequired = true)]
    public int xiaoguanID = default (int);

    [ProtoMember (3, IsRequired = true)]
    public int killCount = default (int);

    [ProtoMember (4, IsRequired = true)]
    public List<KillWuJiangItem> killItems = default (List<KillWuJiangItem>);
    
}
