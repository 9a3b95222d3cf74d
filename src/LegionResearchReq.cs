/*
 * Protobuf request carrying an integer research kind and a tech type string.
 */
using ProtoBuf;
using UnityEngine;

[ProtoContract(Name="LegionResearchReq")]
public sealed class LegionResearchReq
{
    [ProtoMember(1, IsRequired=true)]
    public int researchType;
    [ProtoMember(2, IsRequired=true)]
    public string techType;
}
