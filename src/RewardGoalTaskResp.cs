/*
 * Server answer to a goal-task claim: a success flag, updated player, general, package and
 * fight-soul data, the changed task item, and the new completed-task total.
 */
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]  
public sealed class RewardGoalTaskResp
{
    [ProtoMember (1, IsRequired = true)]
    public bool success;

    [ProtoMember (2, IsRequired = true)]
    public PlayerInfo playerInfo;

    [ProtoMember (3, IsRequired = true)]
    public List<WuJiangBase> infos = new List<WuJiangBase>();

    [ProtoMember (4, IsRequired = true)]
    public List<PackageItemInfo> packageItems = new List<PackageItemInfo>();
        
    [ProtoMember (5, IsRequired = true)]
    public List<FightSoulItem> fightSoulItems = new List<FightSoulItem>();

    [ProtoMember (6, IsRequired = true)]
    public GoalTaskItem item;

    [ProtoMember (7, IsRequired = true)]
    public int total;
}
