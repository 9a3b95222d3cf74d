/*
 * Holds the goal-task state from the server: every day's tasks, the current and total day, expiry
 * values and the total-reward data. UpdateItem merges one changed task back into that list.
 */
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]  
public sealed class GoalTaskResp
{
    [ProtoMember (1, IsRequired = true)]
    public List<GoalTaskItem> tasks = new List<GoalTaskItem>();

    [ProtoMember (2, IsRequired = true)]
    public int currentDay;

    [ProtoMember (3, IsRequired = true)]
    public int totalDay;

    [ProtoMember (4, IsRequired = true)]
    public string expireTime;

    [ProtoMember (5, IsRequired = true)]
    public long todayExpireTime;

    [ProtoMember (6, IsRequired = true)]
    public int total;
    
    [ProtoMember(7, IsRequired = true)]
    public bool totalReceived;
    
    [ProtoMember(8, IsRequired = true)]
    public List<RewardItem> totalRewards = new List<RewardItem>();

    public void UpdateItem(GoalTaskItem item)
    {
        if (item == null) return;
        
        // Overwrites the entry with the same taskId in place through CopyFrom, so the list keeps
        // its objects and their order.
        tasks.Find(i => i.taskId == item.taskId).CopyFrom(item);
    } 
}
