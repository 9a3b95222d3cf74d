/*
 * Protobuf request wrapping a single research request together with an integer tech count.
 */
using ProtoBuf;
using UnityEngine;

[ProtoContract(Name="LegionResearchtenReq")]
public sealed class LegionResearchtenReq
{
    [ProtoMember(1, IsRequired=true)]
    public LegionResearchReq req;
    [ProtoMember(2, IsRequired=true)]
    public int techcount;
}
