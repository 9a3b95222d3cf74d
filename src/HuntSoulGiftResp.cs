/*
 * Protobuf message describing a hunt-soul gift activity: its id, start and end as numbers and
 * display strings, a timesup flag and its gifts. CopyFrom copies every field from another
 * instance. It reuses the existing HuoDongGift objects when the two lists are the same length.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract()]
public sealed class HuntSoulGiftResp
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

    public HuntSoulGiftResp()
    {
        huoDongGifts = new List<HuoDongGift>();
    }

    public void CopyFrom(HuntSoulGiftResp sou)
    {
        this.timesup = sou.timesup;
        this.activityID = sou.activityID;
        this.startTime = sou.startTime;
        this.endTime = sou.endTime;
        this.startTimeString = sou.startTimeString;
        this.endTimeString = sou.endTimeString;
        // With equal counts each existing gift is overwritten in place and keeps its identity, so
        // 3 against 3 gives three in-place copies. With 3 against 5, the list is cleared and five
        // new gifts are built instead.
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
