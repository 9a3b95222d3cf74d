/*
 * Protobuf state of a month card: its id, whether the day's reward was received, the days
 * remaining, a gift status code and the reward items. CopyFrom copies the scalars and rebuilds the
 * rewards from fresh RewardItem copies.
 */
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract()]
public sealed class MonthCardResp
{
    [ProtoMember(1, IsRequired = true)]
    public string id;
    [ProtoMember(2, IsRequired = true)]
    public bool received;
    [ProtoMember(3, IsRequired = true)]
    public int remainDays;
    [ProtoMember(4, IsRequired = true)]
    public List<RewardItem> rewardItemList;
    [ProtoMember(5, IsRequired = true)]
    public int monthCardGiftStatus;

    public MonthCardResp()
    {
        rewardItemList = new List<RewardItem>();
    }

    public void CopyFrom(MonthCardResp sou)
    {
        this.id = sou.id;
        this.received = sou.received;
        this.remainDays = sou.remainDays;
        this.monthCardGiftStatus = sou.monthCardGiftStatus;
        // The list is emptied first, so after the loop it holds one new copy per source item and
        // nothing older.
        this.rewardItemList.Clear();
        for (int i = 0; i < sou.rewardItemList.Count; ++i)
        {
            RewardItem item = new RewardItem();
            item.CopyFrom(sou.rewardItemList[i]);
            this.rewardItemList.Add(item);
        }
    }
}
