/*
 * Drives a gift activity panel that fetches the activity state, fills a gift list, shows a
 * countdown and lets the player claim gifts or jump to another window. LoadValue calls
 * InitPayGift, which stores the reply in myResp; BindPayGift then binds it and starts the ShowTime
 * coroutine. If timesup is set, a second refresh request replaces the gift list. OnGetBtnClick
 * handles claims: it reports any gold gained, updates the matching list row and shows the received
 * items. The find button checks two level gates before it opens another window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public sealed class lookforgiftUIManager : JiangLiUIBase<lookforgiftUIManager> {
	public HuoDongGiftList huoDongGiftList;

	public GameObject timeObj;
	public GameObject endObj;

	public UILabel timeLabel;
	public UILabel leaveDayLabel;
	public UILabel leaveTimeLabel;

	public OnClickWrapper lookForBtn;

	private LookForGiftResp myResp;

	/// <summary>
	/// Child references are taken from the container components by fixed index, so the prefab's
	/// lists must keep this order and length.
	/// </summary>
	protected override void Awake() {
		base.Awake();

		List<GameObject> pars = base.GetComponent<GameObjectContainer>().pars;
		List<UILabel> labels = base.GetComponent<UILabelContainer>().labels;
		List<OnClickWrapper> onClicks = base.GetComponent<OnClickContainer>().onClickWrappers;

		huoDongGiftList = pars[0].AddComponent<HuoDongGiftList>();

		timeObj = pars[1];
		endObj = pars[2];

		timeLabel = labels[0];
		leaveDayLabel = labels[1];
		leaveTimeLabel = labels[2];

		lookForBtn = onClicks[0];

		this.huoDongGiftList.OnBtnClick = OnGetBtnClick;

		this.huoDongGiftList.ValStrFormat = Localization.instance.Get("lookForGiftDesp");

		lookForBtn.onClick = OnLookForBtnClick;
	}

	/// <summary>
	/// Loads the window prefab together with its gift item prefab. It then passes update to the
	/// instance Show and hands the created object to cacheObj.
	/// </summary>
	public static void Show(GameObject parent, GameObject obj, System.Action update, System.Action<GameObject> cacheObj) {
		JiangLiUIBase<lookforgiftUIManager>.Show(
			parent,
			obj,
			"ui_win_lookforgift",
			delegate(lookforgiftUIManager script) {
				script.Show(update);
				cacheObj(script.gameObject);
			},
			new string[] {
					"ui_item_huodonggift"
				}
		);
	}

	protected override void LoadValue() {
		base.LoadValue();

		InitPayGift();
	}

	private void InitPayGift() {
		SingletonBehaviour<HttpWrapper>.instance.InitLookForGift(
			delegate(LookForGiftResp resp) {
				myResp = resp;
				BindPayGift();
				// A timesup reply triggers a refresh request. Its result only rebuilds the list;
				// the labels and the coroutine from the first bind stay as they are.
				if (myResp.timesup) {
					SingletonBehaviour<HttpWrapper>.instance.RefreshLookForGift(delegate(LookForGiftResp refreshResp) {
						myResp = refreshResp;
						huoDongGiftList.UpdateList(myResp.huoDongGifts, 0);
						huoDongGiftList.Reposition();
					}, null);
				}
			},
			null
		);
	}

	private void BindPayGift() {
		this.huoDongGiftList.UpdateList(this.myResp.huoDongGifts, 0);
		this.huoDongGiftList.Reposition();

		this.timeLabel.text = string.Format("{0}--{1}", this.myResp.startTimeString, this.myResp.endTimeString);

		this.timeObj.SetActive(myResp.timesup);
		this.endObj.SetActive(!myResp.timesup);

		// Each BindPayGift call starts another ShowTime instance, and earlier instances are not
		// stopped here.
		StartCoroutine("ShowTime");
	}

	IEnumerator ShowTime() {
		int count = 0;
		long lastLeaveTime = this.myResp.endTime;
		// Nothing in this loop changes endTime, so a second equal reading stops it, normally on
		// the second pass. It keeps running only while myResp is replaced with a new endTime.
		while (this.myResp.endTime > 0 && enabled) {
			if (this.myResp.endTime == lastLeaveTime) {
				count++;
				if (count >= 2) {
					break;
				}
			}
			lastLeaveTime = this.myResp.endTime;

			// endTime is read as milliseconds left. For example, 90061000 shows 1 in the day label
			// and 01:01:01 in the time label, depending on CompleteZero padding.
			var showTime = System.TimeSpan.FromMilliseconds(this.myResp.endTime);
			int hour = showTime.Hours;
			int min = showTime.Minutes;
			int sec = showTime.Seconds;

			this.leaveDayLabel.text = showTime.Days.ToString();
			this.leaveTimeLabel.text = string.Format("{0}:{1}:{2}", CompleteZero(hour), CompleteZero(min), CompleteZero(sec));

			yield return new WaitForSeconds(1);
		}
		// A positive endTime leads to a fresh fetch and rebind, which starts a new ShowTime. The
		// countdown therefore advances by polling about once per second.
		if (this.myResp.endTime <= 0) {
			this.timeObj.SetActive(false);
			this.endObj.SetActive(true);
		} else {
			SingletonBehaviour<HttpWrapper>.instance.InitLookForGift(delegate(LookForGiftResp resp) {
				this.myResp = resp;
				this.BindPayGift();
			}, null);
		}
	}

	public void OnGetBtnClick(HuoDongGift item) {
		// A claim is allowed only when startTime is at most zero and endTime is positive;
		// otherwise a localized notice is shown instead.
		if (myResp.startTime <= 0 && myResp.endTime > 0) {
			var wrapper = SingletonBehaviour<HttpWrapper>.instance;
			// Gold is sampled before the request so that any increase after success can be
			// reported with a tag such as LookForGift_5_3 (activity 5, gift 3).
			var beforeGold = wrapper.PlayerInfo.gold;
			var allWuJiangNames = SingletonBehaviour<HttpWrapper>.instance.GetAllWuJiangNames();
			SingletonBehaviour<HttpWrapper>.instance.GetLookForGift(item.id, delegate(bool success) {
				if (success) {
					int afterGold = wrapper.PlayerInfo.gold;
					if (afterGold > beforeGold) {
						SingletonBehaviour<GenSDKHelper>.instance.give(wrapper.serverDbName, wrapper.serverName, wrapper.PlayerInfo.playerId, SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.nickName, afterGold - beforeGold, string.Format("LookForGift_{0}_{1}", myResp.activityID, item.id), wrapper.PlayerInfo.gold);
					}
					// Every child gift row whose value id matches the claimed gift is passed to
					// UpdateValue.
					HuoDongGiftItemProp[] items = this.huoDongGiftList.GetComponentsInChildren<HuoDongGiftItemProp>();
					foreach (HuoDongGiftItemProp giftProp in items) {
						if (giftProp.Value.id == item.id) {
							huoDongGiftList.UpdateValue(giftProp.Value);
						}
					}
					SingletonBehaviour<TopWindowContent>.instance.UpdateValueWithOutOther();
					this.onUpdate();
					ReceivedItemView.ShowReceivedItemView(gameObject, viewObj, item.rewarItemList, allWuJiangNames, delegate(GameObject o) {
						viewObj = o;
					});
				}
			}, null);
		} else {
			SingletonBehaviour<FloatView>.instance.Show(Localization.instance.Get("huodongjieshu"), 2, 0.5f);
		}
	}

	void OnLookForBtnClick(GameObject sender) {
		SysInfo info = SingletonBehaviour<HttpWrapper>.instance.SysInfo;
		int currentLevelID = SingletonBehaviour<HttpWrapper>.instance.CurrentLevelId;

		// Player level is checked first, then the current level id. Only when both thresholds are
		// met does it move to ui_win_huntsoul, passing ChangeToLookForGift as an action.
		if (SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.Level < info.lookForLevel) {
			SingletonBehaviour<FloatView>.instance.Show(string.Format(Localization.instance.Get("lookForClick"), info.lookForLevel), 2, 0.5f);
			return;
		} else if (currentLevelID < info.lookForLevelId) {
			SingletonBehaviour<FloatView>.instance.Show(string.Format(Localization.instance.Get("lookForClickLevelId"), CheckStatusHelper.LevelTitle(info.lookForLevelId)), 2, 0.5f);
			return;
		} else {
			System.Action action = ChangeToLookForGift;
			SingletonBehaviour<UIController>.instance.TransTo(SingletonBehaviour<UIController>.instance.uiManager.gameObject, "ui_win_huntsoul", new object[] { action }, true);
		}
	}

	/// <summary>
	/// Selects item 8 on jiangliUIManager, which must be the current ui manager for the as-cast to
	/// give a usable reference.
	/// </summary>
	void ChangeToLookForGift() {
		(SingletonBehaviour<UIController>.instance.uiManager as jiangliUIManager).OnJiangLiItemClick(8);
	}
}
