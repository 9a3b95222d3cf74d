/*
 * Protobuf message holding the outcome of a HengSao battle: total kills, per-wuJiang results,
 * dropped items and rank. The constructor creates both lists empty, so readers can iterate them
 * without null checks.
 */
using UnityEngine;
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public sealed class HengSaoBattleEnd
{
    public HengSaoBattleEnd()
    {
       wuJiangs = new List<BattleEndWuJiang>();
       items = new List<BattleDropItem>();
    }

    [ProtoMember (1, IsRequired = true)]
    public int killCount = default (int);

    [ProtoMember (2, IsRequired = true)]
    public List<BattleEndWuJiang> wuJiangs = default (List<BattleEndWuJiang>);

    [ProtoMember (3, IsRequired = true)]
    public List<BattleDropItem> items = default (List<BattleDropItem>);

    [ProtoMember(4, IsRequired = true)]
    public int rank = default(int);
}
