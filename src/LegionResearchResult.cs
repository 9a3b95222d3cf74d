/*
 * Protobuf record of one research outcome: an integer status, a multiplier and the experience
 * added.
 */
using ProtoBuf;
using UnityEngine;

[ProtoContract(Name="LegionResearchResult")]
public sealed class LegionResearchResult
{
    [ProtoMember(1, IsRequired=true)]
    public int status;
    [ProtoMember(2, IsRequired=true)]
    public int multiple;
    [ProtoMember(3, IsRequired=true)]
    public int addExp;
}
