/*
 * Protobuf message holding a first-payment gift's received status and its reward items. CopyFrom
 * rebuilds this object's reward list from fresh RewardItem copies of the source's items.
 */
using ProtoBuf;
using System.Collections.Generic;

[ProtoContract()]
public sealed class FirstPayGiftResp
{
    [ProtoMember(1, IsRequired = true)]
    public int ReceivedStatus;
    [ProtoMember(2, IsRequired = true)]
    public List<RewardItem> rewardItemList;

    public FirstPayGiftResp()
    {
        rewardItemList = new List<RewardItem>();
    }

    public void CopyFrom(FirstPayGiftResp sou)
    {
        this.ReceivedStatus = sou.ReceivedStatus;
        // Clearing first leaves exactly the source's items, with none left over from earlier, and
        // an empty source leaves an empty list.
        this.rewardItemList.Clear();
        for (int i = 0; i < sou.rewardItemList.Count; ++i)
        {
            RewardItem item = new RewardItem();
            item.CopyFrom(sou.rewardItemList[i]);
            this.rewardItemList.Add(item);
        }
    }
}
