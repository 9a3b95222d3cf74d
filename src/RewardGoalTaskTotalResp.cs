/*
 * Server answer to claiming the seven-task total reward; success and totalReceived start as false
 * (new bool()) until deserialization sets them.
 */
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]  
public sealed class RewardGoalTaskTotalResp
{
    [ProtoMember (1, IsRequired = true)]
    public bool success = new bool ();

    [ProtoMember(2, IsRequired = true)]
    public PlayerInfo playerInfo;

    [ProtoMember (3, IsRequired = true)]
    public List<WuJiangBase> infos = new List<WuJiangBase>();

    [ProtoMember (4, IsRequired = true)]
    public List<PackageItemInfo> packageItems = new List<PackageItemInfo>();

    [ProtoMember(5, IsRequired = true)]
    public bool totalReceived = new bool();
}
