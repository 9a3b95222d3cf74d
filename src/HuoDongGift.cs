/*
 * Protobuf entry for one activity gift: its id, a count against needCount, its received status and
 * its reward items.
 */
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract()]
public sealed class HuoDongGift
{
    [ProtoMember(1, IsRequired = true)]
    public int id;
    [ProtoMember(2, IsRequired = true)]
    public int count;
    [ProtoMember(3, IsRequired = true)]
    public int needCount;
    [ProtoMember(4, IsRequired = true)]
    public int ReceivedStatus;
    [ProtoMember(5, IsRequired = true)]
    public List<RewardItem> rewarItemList;

    public HuoDongGift()
    {
        rewarItemList = new List<RewardItem>();
    }

    public void CopyFrom(HuoDongGift gift)
    {
        this.id = gift.id;
        this.count = gift.count;
        this.needCount = gift.needCount;
        this.ReceivedStatus = gift.ReceivedStatus;
        // The list is assigned by reference, not copied item by item. Afterwards both gifts share
        // one reward list, so a change made through either shows in both.
        this.rewarItemList = gift.rewarItemList;
    }
}
