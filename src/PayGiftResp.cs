/*
 * Protobuf message describing a pay-gift activity with the same shape as the hunt-soul one: id,
 * timing, timesup flag and gift list. CopyFrom copies every field. It reuses existing HuoDongGift
 * objects when the two lists match in length.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract()]
public sealed class PayGiftResp
{
    [ProtoMember(1, IsRequired = true)]
    public bool timesup;
    [ProtoMember(2, IsRequired = true)]
    public int activityID;
    [ProtoMember(3, IsRequired = true)]
    public long startTime;
    [ProtoMember(4, IsRequired = true)]
    public long endTime;
    [ProtoMember(5, IsRequired = true)]
    public string startTimeString;
    [ProtoMember(6, IsRequired = true)]
    public string endTimeString;
    [ProtoMember(7, IsRequired = true)]
    public List<HuoDongGift> huoDongGifts;

    public PayGiftResp()
    {
        huoDongGifts = new List<HuoDongGift>();
    }

    public void CopyFrom(PayGiftResp sou)
    {
        this.timesup = sou.timesup;
        this.activityID = sou.activityID;
        this.startTime = sou.startTime;
        this.endTime = sou.endTime;
        this.startTimeString = sou.startTimeString;
        this.endTimeString = sou.endTimeString;
        // Matching lengths let each gift be refreshed in place, so any holder of these objects
        // sees the new values. Otherwise, for example 2 against 4, the list is cleared and four
        // new gifts replace it.
        if (this.huoDongGifts.Count == sou.huoDongGifts.Count)
        {
            for (int i = 0; i < sou.huoDongGifts.Count; i++)
            {
                this.huoDongGifts[i].CopyFrom(sou.huoDongGifts[i]);
            }
        }
        else
        {
            this.huoDongGifts.Clear();
            for (int i = 0; i < sou.huoDongGifts.Count; i++)
            {
                HuoDongGift gift = new HuoDongGift();
                gift.CopyFrom(sou.huoDongGifts[i]);
                this.huoDongGifts.Add(gift);
            }
        }
    }
}
