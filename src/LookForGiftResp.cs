/*
 * Carries a gift activity reply over protobuf with timing fields, display strings and a gift list.
 * CopyFrom overwrites an existing instance in place.
 */
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public sealed class LookForGiftResp {
	[ProtoMember(1, IsRequired = true)]
	public bool timesup = false;
	[ProtoMember(2, IsRequired = true)]
	public int activityID = 0;
	[ProtoMember(3, IsRequired = true)]
	public long startTime = 0L;
	[ProtoMember(4, IsRequired = true)]
	public long endTime = 0L;
	[ProtoMember(5, IsRequired = true)]
	public string startTimeString = null;
	[ProtoMember(6, IsRequired = true)]
	public string endTimeString = null;
	[ProtoMember(7, IsRequired = true)]
	public List<HuoDongGift> huoDongGifts;

	public LookForGiftResp() {
		this.huoDongGifts = new List<HuoDongGift>();
	}

	public void CopyFrom(LookForGiftResp sou) {
		this.timesup = sou.timesup;
		this.activityID = sou.activityID;
		this.startTime = sou.startTime;
		this.endTime = sou.endTime;
		this.startTimeString = sou.startTimeString;
		this.endTimeString = sou.endTimeString;
		// When the counts match, the existing gift objects are reused and overwritten one by one.
		// Otherwise the list is cleared and rebuilt with fresh copies. sou and its list must be
		// non-null.
		if (huoDongGifts.Count == sou.huoDongGifts.Count) {
			for (int i = 0; i < sou.huoDongGifts.Count; i++) {
				huoDongGifts[i].CopyFrom(sou.huoDongGifts[i]);
			}
		} else {
			huoDongGifts.Clear();
			for (int i = 0; i < sou.huoDongGifts.Count; i++) {
				HuoDongGift gift = new HuoDongGift();
				gift.CopyFrom(sou.huoDongGifts[i]);
				huoDongGifts.Add(gift);
			}
		}
	}
}
