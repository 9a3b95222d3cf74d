/*
 * Protobuf response listing several research results alongside the updated tech, player info and
 * package item, all marked required.
 */
using System.Collections.Generic;
using ProtoBuf;
using UnityEngine;

[ProtoContract(Name="ListLegionResearchResp")]
public sealed class ListLegionResearchResp
{
    [ProtoMember(1, IsRequired=true)]
    public List<LegionResearchResult> results;
    [ProtoMember(2, IsRequired=true)]
    public LegionTech tech;
    [ProtoMember(3, IsRequired=true)]
    public PlayerInfo playerInfo;
    [ProtoMember(4, IsRequired=true)]
    public PackageItemInfo packageItem;

    public ListLegionResearchResp()
    {
        // Starts the results list empty rather than null.
        this.results = new List<LegionResearchResult>();
    }
}
