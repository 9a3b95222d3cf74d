/*
 * Protobuf response bundling one research result with the updated tech, player info and package
 * item, all four fields marked required.
 */
using ProtoBuf;
using UnityEngine;

[ProtoContract(Name="LegionResearchResp")]
public sealed class LegionResearchResp
{
    [ProtoMember(1, IsRequired=true)]
    public LegionResearchResult result;
    [ProtoMember(2, IsRequired=true)]
    public LegionTech tech;
    [ProtoMember(3, IsRequired=true)]
    public PlayerInfo playerInfo;
    [ProtoMember(4, IsRequired=true)]
    public PackageItemInfo packageItem;
}
