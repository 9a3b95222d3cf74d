using ProtoBuf;

[ProtoContract]  
public sealed class GoalTaskItem
{
    [ProtoMember (1, IsRequired = true)]
    public int day;

    [ProtoMember (2, IsRequired = true)]
    public string taskId;

    [ProtoMember (3, IsRequired = true)]
    public string taskType;

    [ProtoMember (4, IsRequired = true)]
    public int needCount;

    [ProtoMember (5, IsRequired = true)]
    public int currentCount;

    [ProtoMember (6, IsRequired = true)]
    public int status;

    [ProtoMember(7, IsRequired = false)]
    public RewardItem reward;

    [ProtoMember(8, IsRequired = false)]
    public RewardItem limitReward;
        
    /// <summary>
    /// Optional field; when absent after deserialising it stays 0.
    /// </summary>
    [ProtoMember(9, IsRequired = false)]
    public int val;

    public void CopyFrom(GoalTaskItem sou)
    {
        day = sou.day;
        taskId = sou.taskId;
        taskType = sou.taskType;
        needCount = sou.needCount;
        currentCount = sou.currentCount;
        status = sou.status;
        // Both rewards are copied into the existing objects, so this throws if either side lacks
        // one of these optional fields.
        reward.CopyFrom(sou.reward);
        limitReward.CopyFrom(sou.limitReward);
        val = sou.val;
    }
}
