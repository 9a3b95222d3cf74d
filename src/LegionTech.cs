/*
 * Protobuf message holding one tech's state: its level and cap, required legion level, experience
 * progress, current and next bonus values, and a list of research entries. CopyFrom overwrites an
 * existing instance in place from another one.
 */
using System.Collections.Generic;
using ProtoBuf;
using UnityEngine;

[ProtoContract(Name="LegionTech")]
public sealed class LegionTech
{
    [ProtoMember(1, IsRequired=true)]
    public string techType;
    [ProtoMember(2, IsRequired=true)]
    public int level;
    [ProtoMember(3, IsRequired=true)]
    public int maxLevel;
    [ProtoMember(4, IsRequired=true)]
    public int needLegionLevel;
    [ProtoMember(5, IsRequired=true)]
    public int exp;
    [ProtoMember(6, IsRequired=true)]
    public int needExp;
    [ProtoMember(7, IsRequired=true)]
    public double addVal;
    [ProtoMember(8, IsRequired=true)]
    public double nextAddVal;
    [ProtoMember(9, IsRequired=true)]
    public int currentLegionMaxTechLevel;
    [ProtoMember(10, IsRequired=true)]
    public List<LegionResearch> researchs;

    public LegionTech()
    {
        // Starts the list empty rather than null, so a fresh instance can be iterated or added to
        // at once.
        this.researchs = new List<LegionResearch>();
    }

    public void CopyFrom(LegionTech sou)
    {
        this.techType = sou.techType;
        this.level = sou.level;
        this.maxLevel = sou.maxLevel;
        this.needLegionLevel = sou.needLegionLevel;
        this.exp = sou.exp;
        this.needExp = sou.needExp;
        this.addVal = sou.addVal;
        this.nextAddVal = sou.nextAddVal;
        this.currentLegionMaxTechLevel = sou.currentLegionMaxTechLevel;
        // Copies the list reference, not its entries, so both objects then share one list and a
        // change through either shows in both.
        this.researchs = sou.researchs;
    }
}
