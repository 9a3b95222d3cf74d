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
        // Each reward is copied only when the source carries it, into the existing object or a
        // new one; an absent optional field keeps the reward already held.
        if (sou.reward != null)
        {
            if (reward == null)
                reward = new RewardItem();
            reward.CopyFrom(sou.reward);
        }
        if (sou.limitReward != null)
        {
            if (limitReward == null)
                limitReward = new RewardItem();
            limitReward.CopyFrom(sou.limitReward);
        }
        val = sou.val;
    }
}
