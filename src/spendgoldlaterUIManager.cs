/*
 * Drives a gift-activity window that loads SpendGoldGift data, lists the gifts, shows the
 * start–end range and ticks a countdown from the response's endTime. Awake binds the list, labels
 * and pay button from container components. LoadValue's request callback stores myResp and calls
 * BindValue, which starts ShowTime. Claiming a gift calls GetSpendGoldGift and, on success,
 * reports gold gained, redraws the matching entries and opens the received-items view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public sealed class spendgoldlaterUIManager : JiangLiUIBase<spendgoldlaterUIManager>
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
	
	public static void Show(GameObject parent,GameObject obj,Action update, Action<GameObject> cacheObj)
	{
		// The callback passes update to the instance Show and reports the created window
		// GameObject through cacheObj.
		spendgoldlaterUIManager.Show(parent, obj, "ui_win_spendgoldlater", (script) => {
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
		timeObj.SetActive(myResp.timesup);
		endObj.SetActive(!myResp.timesup);

		StartCoroutine("ShowTime");
	}
	IEnumerator ShowTime()
	{
		// i counts passes where endTime has not changed since the last pass and is never reset;
		// seeding cachedSecTime with endTime makes the first pass count, so a second unchanged
		// pass ends the loop.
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

			// endTime is taken as milliseconds: 90061000 gives Days 1, Hours 1, Minutes 1, Seconds
			// 1.
			TimeSpan timeSpan = TimeSpan.FromMilliseconds(myResp.endTime);
			int hour = timeSpan.Hours;
			int minute = timeSpan.Minutes;
			int sec = timeSpan.Seconds;

			leaveDayLabel.text = timeSpan.Days.ToString();
			leaveTimeLabel.text = string.Format("{0}:{1}:{2}",CompleteZero(hour),CompleteZero(minute),CompleteZero(sec));
			yield return new WaitForSeconds(1);        
		}
		// An exit with time still left, from a stalled endTime or a disabled component, calls
		// InitValue again, and its response starts a new ShowTime.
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
		// Claims go out only while startTime is not positive and endTime is positive; otherwise a
		// localized notice is shown.
		if (myResp.startTime <= 0 && myResp.endTime > 0)
		{
			var wrapper = SingletonBehaviour<HttpWrapper>.instance;
			// Gold is read before the request so only a gain is reported: 100 before and 150 after
			// reports 50, tagged with the activity and gift ids.
			var beforeGold = wrapper.PlayerInfo.gold;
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
					// Every list entry whose gift id matches the claimed one is redrawn.
					foreach (var myItem in myItems)
					{
						if (myItem.Value.id == item.id)
						{
							huoDongGiftList.UpdateValue(myItem.Value);
						}
					}
					SingletonBehaviour<TopWindowContent>.instance.UpdateValueWithOutOther();
					onUpdate();

					// 打开兑换成功界面 
					ReceivedItemView.ShowReceivedItemView(this.gameObject, viewObj, item.rewarItemList, allWuJiangNames, (o) =>
					{
						viewObj = o;
					},false);                    
				}
			}, null);
		}
		else
		{
			SingletonBehaviour<FloatView>.instance.Show(Localization.instance.Get("huodongjieshu"),2,0.5f);
		}
	}

	void OnPayBtnClick(GameObject sender)
	{
		SingletonBehaviour<TopWindowContent>.instance.AddGold(this.gameObject);
	}
}
