/*
 * Request naming the one goal task whose reward is to be claimed.
 */
using ProtoBuf;

[ProtoContract]  
public sealed class RewardGoalTaskReq
{
    [ProtoMember (1, IsRequired = true)]
    public string taskId;
}
