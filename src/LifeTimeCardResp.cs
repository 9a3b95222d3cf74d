/*
 * Protobuf state of a lifetime card: whether it was bought, whether its reward was received, a
 * gift status code and the reward items. CopyFrom deep-copies the rewards into fresh RewardItem
 * objects.
 */
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract()]
public sealed class LifeTimeCardResp
{
    [ProtoMember(1, IsRequired = true)]
    public bool received;
    [ProtoMember(2, IsRequired = true)]
    public bool isbuy;
    [ProtoMember(3, IsRequired = true)]
    public List<RewardItem> rewardItemList;
    [ProtoMember(4, IsRequired = true)]
    public int lifeTimeCardGiftStatus;

    public LifeTimeCardResp()
    {
        rewardItemList = new List<RewardItem>();
    }

    public void CopyFrom(LifeTimeCardResp sou)
    {
        this.received = sou.received;
        this.isbuy = sou.isbuy;
        this.lifeTimeCardGiftStatus = sou.lifeTimeCardGiftStatus;
        // Clearing before the loop leaves exactly the source's rewards; when the source list is
        // empty, this list ends up empty too.
        this.rewardItemList.Clear();
        for (int i = 0; i < sou.rewardItemList.Count; ++i)
        {
            RewardItem item = new RewardItem();
            item.CopyFrom(sou.rewardItemList[i]);
            this.rewardItemList.Add(item);
        }
    }
}
