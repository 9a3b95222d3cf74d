/*
 * Panel for the daily top-up gift event. Show loads its prefab under a parent and reports the
 * created object back. Loading fetches the event from the server, fills the gift list and time
 * labels, and starts a per-second countdown. When the countdown stops while time remains, the
 * event is fetched again; when it runs out, the panel switches to the ended view. Claiming a gift
 * is allowed only while the event is running. A claim refreshes the list and top bar, reports any
 * gold gained to the SDK, and shows the received items.
 */
using System;
using System.Collections;
using UnityEngine;

public sealed class dailypayUIManager : JiangLiUIBase<dailypayUIManager> {
	public HuoDongGiftList huoDongGiftList;
    public GameObject timeObj;
	public GameObject endObj;

	public UILabel timeLabel;
	public UILabel leaveDayLabel;
	public UILabel leaveTimeLabel;

	public OnClickWrapper payBtn;

	DailyPayGiftResp myResp;

	protected override void Awake() {
		base.Awake();

		var pars = GetComponent<GameObjectContainer>().pars;
		var labels = GetComponent<UILabelContainer>().labels;
		var onClicks = GetComponent<OnClickContainer>().onClickWrappers;

        // The slots in the three containers are fixed: pars[0] to [2] are the list, timer and end
        // objects, and labels[0] to [2] are the date, days and clock labels.
        huoDongGiftList = pars[0].AddComponent<HuoDongGiftList>();
		timeObj = pars[1];
		endObj = pars[2];

		timeLabel = labels[0];
		leaveDayLabel = labels[1];
		leaveTimeLabel = labels[2];

		payBtn = onClicks[0];

		huoDongGiftList.OnBtnClick = OnGetBtnClick;
		huoDongGiftList.ValStrFormat = Localization.instance.Get("dailyPayGiftDesp");
		payBtn.onClick = OnPayBtnClick;
	}

	public static void Show(GameObject parent, GameObject obj, System.Action update, System.Action<GameObject> cacheObj) {
		// Loads "ui_win_dailypay" along with the gift item asset, then passes the update action to
		// the script and gives its GameObject to cacheObj so the caller can keep it.
		JiangLiUIBase<dailypayUIManager>.Show(parent, obj, "ui_win_dailypay", delegate(dailypayUIManager script) {
			script.Show(update);
			cacheObj(script.gameObject);
		}, "ui_item_huodonggift");
	}

	protected override void LoadValue() {
        base.LoadValue();
        InitValue();
	}

	void InitValue() {
		SingletonBehaviour<HttpWrapper>.instance.DailyPayGift((resp) => {
			myResp = resp;
			BindValue();
		}, null);
	}

	void BindValue() {
		huoDongGiftList.UpdateList(myResp.huoDongGifts);
		huoDongGiftList.Reposition();
		
		timeLabel.text = string.Format("{0}--{1}", myResp.startTimeString, myResp.endTimeString);
		// timesup selects which of the two objects is visible; they are always set to opposite
		// states.
		timeObj.SetActive(myResp.timesup);
        endObj.SetActive(!myResp.timesup);
        
        StartCoroutine("ShowTime");
	}

	IEnumerator ShowTime() {
        // count goes up on each tick where endTime equals its value from the previous tick, and it
        // never resets. The first tick always matches, so the loop ends on the next tick that
        // finds endTime unchanged. This usually happens about one second in unless endTime is
        // updated elsewhere.
        var count = 0;
	    var tempTime = myResp.endTime;
		// 倒计时结束,活动也没开始,要出BUG赶紧刷新一下喔
		while (myResp.endTime > 0 && this.enabled) {
		    if (myResp.endTime == tempTime) {
		        count++;
		        if (count >= 2) {
		            break;
		        }
		    }
		    tempTime = myResp.endTime;
		    // endTime is read as milliseconds. For example, 90,061,000 shows 1 day and 1:1:1
		    // before CompleteZero formats each part.
		    var fullTime = TimeSpan.FromMilliseconds(myResp.endTime);
            var hours = fullTime.Hours;
		    var minutes = fullTime.Minutes;
		    var seconds = fullTime.Seconds;
			leaveDayLabel.text = fullTime.Days.ToString();
			leaveTimeLabel.text = string.Format("{0}:{1}:{2}", CompleteZero(hours), CompleteZero(minutes), CompleteZero(seconds));

			yield return new WaitForSeconds(1f);
		}
		// A countdown that stopped with time left triggers a new fetch. BindValue then starts the
		// countdown again.
		if (myResp.endTime <= 0) {
			timeObj.SetActive(false);
			endObj.SetActive(true);
		} else {
		    InitValue();
		}
	}

	public void OnGetBtnClick(HuoDongGift item) {
		// 倒计时结束,活动也没开始,要出BUG赶紧刷新一下喔
		if (myResp.startTime <= 0 && myResp.endTime > 0) {
			var wrapper = SingletonBehaviour<HttpWrapper>.instance;
			// Gold is recorded before the claim so any increase can be reported afterwards.
			var beforeGold = wrapper.PlayerInfo.gold;
			var allWuJiangNames = SingletonBehaviour<HttpWrapper>.instance.GetAllWuJiangNames();
			SingletonBehaviour<HttpWrapper>.instance.GetDailyPayGift(item.id, success => {
				if (success) {
					int afterGold = wrapper.PlayerInfo.gold;
					if (afterGold > beforeGold) {
						// Only a gold increase is reported. The tag is built as "DailyPayGift_"
						// plus the activity id and item id, so activity 3 with item 5 gives
						// "DailyPayGift_3_5".
						SingletonBehaviour<GenSDKHelper>.instance.give(wrapper.serverDbName, wrapper.serverName,
                            wrapper.PlayerInfo.playerId, wrapper.PlayerInfo.nickName, afterGold - beforeGold, "DailyPayGift_" + myResp.activityID + "_" + item.id, wrapper.PlayerInfo.gold);
					}
					var gs = huoDongGiftList.GetComponentsInChildren<HuoDongGiftItemProp>();
					foreach (var g in gs) {
						// Every list entry with the claimed id is redrawn.
						if (g.Value.id == item.id) {
							huoDongGiftList.UpdateValue(g.Value);
						}
					}
					SingletonBehaviour<TopWindowContent>.instance.UpdateValueWithOutOther();
					onUpdate();
					// The received-item view object is stored in viewObj so the next claim can
					// pass it back.
					ReceivedItemView.ShowReceivedItemView(gameObject, viewObj, item.rewarItemList, allWuJiangNames, delegate(GameObject o) {
						viewObj = o;
					}, false);
				}
			}, null);
		} else {
			SingletonBehaviour<FloatView>.instance.Show(Localization.instance.Get("huodongjieshu"), 2f, 0.5f);
		}
	}

	// 充值
	void OnPayBtnClick(GameObject sender) {
		SingletonBehaviour<TopWindowContent>.instance.AddGold(gameObject);
	}
}
