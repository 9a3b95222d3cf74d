/*
 * Protobuf response describing a daily top-up gift event: whether its countdown has run out, its
 * start and end times as numbers and display strings, and its gift list. CopyFrom lets a held
 * instance take on the values of a fresh response.
 */
using ProtoBuf;
using System.Collections.Generic;

[ProtoContract]
public sealed class DailyPayGiftResp {
	[ProtoMember(1, IsRequired=true)]
	public bool timesup;    //活动是否倒计时结束
	[ProtoMember(2, IsRequired=true)]
	public int activityID;  //活动ID
	[ProtoMember(3, IsRequired=true)]
	public long startTime;  //开始时间时间戳(如果大于0,那么活动还未开始)
	[ProtoMember(4, IsRequired=true)]
	public long endTime;    //结束时间时间戳(如果大于0,那么活动正在进行)
	[ProtoMember(5, IsRequired=true)]
	public string startTimeString;  //开始时间 例:3月5号到3月10号
	[ProtoMember(6, IsRequired=true)]
	public string endTimeString;    //结束时间 例:至3月10号
	[ProtoMember(7, IsRequired = true)]
	public List<HuoDongGift> huoDongGifts;

	public DailyPayGiftResp() {
		huoDongGifts = new List<HuoDongGift>();
	}

	public void CopyFrom(DailyPayGiftResp sou) {
		timesup = sou.timesup;
		activityID = sou.activityID;
		startTime = sou.startTime;
		endTime = sou.endTime;
		startTimeString = sou.startTimeString;
		endTimeString = sou.endTimeString;
		// When both lists have the same length, each existing gift is updated in place. Otherwise
		// the list is cleared and rebuilt from copies, so after either path the count matches the
		// source.
		if(huoDongGifts.Count == sou.huoDongGifts.Count) {
			for(var i = 0; i < sou.huoDongGifts.Count; i++){
				huoDongGifts[i].CopyFrom(sou.huoDongGifts[i]);
			}
			return;
		}
		huoDongGifts.Clear();
		for(var i = 0; i < sou.huoDongGifts.Count; i++){
			var item = new HuoDongGift();
			item.CopyFrom(sou.huoDongGifts[i]);
			huoDongGifts.Add(item);
		}
	}
}
