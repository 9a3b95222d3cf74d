/*
 * Defines the SpendGoldGift response message and a window that shows it. The response is filled
 * from protobuf tags 1–7 and can copy another response's flag, activity id and gifts. The window
 * requests the response on load, binds the gift list and time label, then runs a once-per-second
 * countdown that re-requests when endTime stops changing while time remains. Gift claims call
 * GetSpendGoldGift and, on success, report gold gained and refresh the list, top bar and
 * received-items view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ProtoBuf;
using UnityEngine;

[ProtoContract]
public sealed class SpendGoldGiftResp
{
	[ProtoMember(1, IsRequired = true)]
	public bool timesup;
	[ProtoMember(2, IsRequired = true)]
	public int activityID;
	/// <summary>
	/// startTime and endTime are later read as milliseconds; claims need startTime at or below zero
	/// and endTime above zero.
	/// </summary>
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
	
	public SpendGoldGiftResp()
	{
		// Creating the list here lets CopyFrom read Count on a fresh instance.
		this.huoDongGifts = new List<HuoDongGift>();
	}
	public void CopyFrom(SpendGoldGiftResp sou)
	{
		// Only timesup, activityID and the gifts are copied; the times and time strings keep their
		// current values, and a null source throws on this line.
		this.timesup = sou.timesup;
		this.activityID = sou.activityID;
		// With equal counts existing gift objects are updated in place by index; otherwise the
		// list is rebuilt, so 3 against 5 clears and adds 5 new copies.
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
				HuoDongGift newSub = new HuoDongGift();
				newSub.CopyFrom(sou.huoDongGifts[i]);
				this.huoDongGifts.Add(newSub);
			}
		}
	}
}
public sealed class spendgoldUIManager : JiangLiUIBase<spendgoldUIManager>
{
	public HuoDongGiftList huoDongGiftList;
	public GameObject timeObj;
	public GameObject endObj;
	public UILabel timeLabel;
	public UILabel leaveDayLabel;
	public UILabel leaveTimeLabel;
	public OnClickWrapper payBtn;
	private SpendGoldGiftResp myResp;

	protected override void Awake()
	{
		base.Awake();
		// Container indexes are fixed: objects 0–2 are list host, time panel and end panel; labels
		// 0–2 are range, days and time of day; click 0 is the pay button.
		List<GameObject> gameObjs = base.GetComponent<GameObjectContainer>().pars;
		List<UILabel> labels = base.GetComponent<UILabelContainer>().labels;
		List<OnClickWrapper> onClicks = base.GetComponent<OnClickContainer>().onClickWrappers;

		huoDongGiftList = gameObjs[0].AddComponent<HuoDongGiftList>();
		timeObj = gameObjs[1];
		endObj = gameObjs[2];
		timeLabel = labels[0];
		leaveDayLabel = labels[1];
		leaveTimeLabel = labels[2];
		payBtn = onClicks[0];
		
		this.huoDongGiftList.OnBtnClick = OnGetBtnClick;
		huoDongGiftList.ValStrFormat = Localization.instance.Get("spendGoidGiftDesp");
		payBtn.onClick = OnPayBtnClick;
	}
	
	public static void Show(GameObject parent,GameObject obj,Action update ,Action<GameObject> cacheObj)
	{
		// The callback hands update to the instance Show and gives the created GameObject to
		// cacheObj.
		spendgoldUIManager.Show(parent, obj, "ui_win_spendgold", (script) => {
			script.Show(update);
			cacheObj(script.gameObject);
		}, new string[]{"ui_item_huodonggift"});
	}

	protected override void LoadValue()
	{
		base.LoadValue();
		InitValue();
	}

	void InitValue()
	{
		SingletonBehaviour<HttpWrapper>.instance.SpendGoldGift((resp) =>
		{
			myResp = resp;
			BindValue();        
		}, null);
	}

	void BindValue()
	{
		huoDongGiftList.UpdateList(myResp.huoDongGifts, 0);
		huoDongGiftList.Reposition();
		timeLabel.text = string.Format("{0}--{1}",myResp.startTimeString,myResp.endTimeString);
		// timeObj is active when timesup is true and endObj when it is false.
		timeObj.SetActive(myResp.timesup);
		endObj.SetActive(!myResp.timesup);

		StartCoroutine("ShowTime");
	}
	IEnumerator ShowTime()
	{
		// i counts passes where endTime equals the previous pass and never resets; the first pass
		// always counts, so the loop stops at the next unchanged pass.
		var i = 0;
		var cachedSecTime = myResp.endTime;
	
		while (myResp.endTime > 0 && enabled)
		{
			if (myResp.endTime == cachedSecTime)
			{
				i++;
				if (i >= 2)
				{
					break;
				}		
			}
			cachedSecTime = myResp.endTime;

			// 3723000 ms yields Days 0, Hours 1, Minutes 2, Seconds 3.
			TimeSpan timeSpan = TimeSpan.FromMilliseconds(myResp.endTime);
			int hour = timeSpan.Hours;
			int minute = timeSpan.Minutes;
			int sec = timeSpan.Seconds;

			leaveDayLabel.text = timeSpan.Days.ToString();
			leaveTimeLabel.text = string.Format("{0}:{1}:{2}",CompleteZero(hour),CompleteZero(minute),CompleteZero(sec));
			yield return new WaitForSeconds(1);        
		}
		// Positive time left after the loop, from a stalled value or disabled component, triggers
		// InitValue, whose BindValue starts another ShowTime.
		if (myResp.endTime <= 0)
		{
			timeObj.SetActive(false);
			endObj.SetActive(true);
		}
		else {
		   InitValue();
		}
	}

	public void OnGetBtnClick(HuoDongGift item)
	{
		if (myResp.startTime <= 0 && myResp.endTime > 0)
		{
			var wrapper = SingletonBehaviour<HttpWrapper>.instance;
			// Gold before the claim is compared with gold after it; only a rise is reported, as
			// the difference with a tag of activity id and gift id.
			var beforeGold = wrapper.PlayerInfo.gold;
			// Hero names are fetched before the request and handed to the received-items view on
			// success.
			var allWuJiangNames = SingletonBehaviour<HttpWrapper>.instance.GetAllWuJiangNames();

			wrapper.GetSpendGoldGift(item.id, (success) =>
			{
				if (success)
				{
					var afterGold = wrapper.PlayerInfo.gold;
					if (afterGold > beforeGold)
					{
						SingletonBehaviour<GenSDKHelper>.instance.give(wrapper.serverDbName
							, wrapper.serverName
							, wrapper.PlayerInfo.playerId
							, wrapper.PlayerInfo.nickName
							, afterGold - beforeGold
							, string.Format("SpendGoldGift_{0}_{1}", myResp.activityID, item.id)
							, wrapper.PlayerInfo.gold);
					}
					
					// 更新界面
					var myItems = huoDongGiftList.GetComponentsInChildren<HuoDongGiftItemProp>();
					// Each list entry whose gift id equals the claimed id is redrawn.
					foreach (var myItem in myItems)
					{
						if (myItem.Value.id == item.id)
						{
							huoDongGiftList.UpdateValue(myItem.Value);
						}
					}
					SingletonBehaviour<TopWindowContent>.instance.UpdateValueWithOutOther();
					onUpdate();

					// The callback stores the view object in viewObj so the next claim passes it
					// back in.
					ReceivedItemView.ShowReceivedItemView(this.gameObject, viewObj, item.rewarItemList, allWuJiangNames, (o) =>
					{
						viewObj = o;
					},false);
				}
			}, null);
		}
		else {
			SingletonBehaviour<FloatView>.instance.Show(Localization.instance.Get("huodongjieshu"),2,0.5f);
		}
	}

	void OnPayBtnClick(GameObject sender)
	{
		SingletonBehaviour<TopWindowContent>.instance.AddGold(this.gameObject);
	}
}
