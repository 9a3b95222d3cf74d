/*
 * Shows a month card panel with up to four reward slots, a remaining-day counter and one button
 * whose label and action follow the card state. LoadValue fetches the card on the first load and
 * rebinds the cached reply after that. The first fetch also requests a refresh, guarded by
 * refreshMonthCard. BindMonthCard fills the reward slots and then calls LoadMonthCard to set the
 * counter and button. A click claims the reward while days remain and otherwise opens the gold
 * top-up flow.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class monthcardUIManager : JiangLiUIBase<monthcardUIManager> {
	public List<PayGiftItemRewardProp> rewards;

	public UIButton btnLingqu;
	public UILabel lbBtn;

	public GameObject xufei;
	public UILabel remainDay;

	public OnClickWrapper lingquBtn;

	private MonthCardResp monthCardResp = null;
	private bool refreshMonthCard = true;

	protected override void Awake() {
		base.Awake();
		List<UILabel> labels = base.GetComponent<UILabelContainer>().labels;
		List<GameObject> pars = base.GetComponent<GameObjectContainer>().pars;
		List<UIButton> buttons = base.GetComponent<UIButtonContainer>().buttons;
		List<OnClickWrapper> onClicks = base.GetComponent<OnClickContainer>().onClickWrappers;

		// pars 0 to 3 become the four reward slots, and pars[4] is the renewal group, so the
		// container order must match.
		this.rewards = new List<PayGiftItemRewardProp>() {
			pars[0].AddComponent<PayGiftItemRewardProp>(),
			pars[1].AddComponent<PayGiftItemRewardProp>(),
			pars[2].AddComponent<PayGiftItemRewardProp>(),
			pars[3].AddComponent<PayGiftItemRewardProp>(),
		};

		this.btnLingqu = buttons[0];
		this.lbBtn = labels[0];

		this.xufei = pars[4];

		this.remainDay = labels[1];

		this.lingquBtn = onClicks[0];
		this.lingquBtn.onClick = OnLingquBtnClick;
	}

	public static void Show(GameObject parent, GameObject obj, System.Action update, System.Action<GameObject> cacheObj) {
		JiangLiUIBase<monthcardUIManager>.Show(
			parent,
			obj,
			"ui_win_monthcard",
			delegate(monthcardUIManager script) {
				script.Show(update);
				cacheObj(script.gameObject);
			}
		);
	}

	protected override void LoadValue() {
		base.LoadValue();

		// Only the first load goes to the server; later loads rebind the cached reply.
		if (monthCardResp == null) {
			InitMonthCard();
		} else {
			BindMonthCard();
		}
	}

	private void InitMonthCard() {
		SingletonBehaviour<HttpWrapper>.instance.InitMonthCard(
			delegate(MonthCardResp resp) {
				monthCardResp = resp;
				BindMonthCard();
				if (refreshMonthCard) {
					SingletonBehaviour<HttpWrapper>.instance.RefreshMonthCard(delegate (MonthCardResp newResp) {
						monthCardResp = newResp;
						BindMonthCard();
						refreshMonthCard = false;
					}, null);
				}
			}
		, null);
	}

	private void BindMonthCard() {
		// Slots beyond the reply's reward count are hidden. For example, two rewards show slots 0
		// and 1 and hide slots 2 and 3.
		for (int i = 0; i < rewards.Count; i++) {
			if (i < monthCardResp.rewardItemList.Count) {
				rewards[i].gameObject.SetActive(true);
				rewards[i].BindValue(monthCardResp.rewardItemList[i], 77);
			} else {
				rewards[i].gameObject.SetActive(false);
			}
		}
		LoadMonthCard();
	}

	private void LoadMonthCard() {
		Localization loc = Localization.instance;

		// remainDays of -1 or below means no card: the button reads buy and the counter is hidden.
		// Otherwise the counter shows days out of 30 in NGUI colour tags, red at zero; 12 gives
		// "[ffffff]12[-]/30".
		if (monthCardResp.remainDays > -1) {
			xufei.SetActive(true);
			string color = "ffffff";
			if (monthCardResp.remainDays == 0) {
				color = "ff0000";
			}
			remainDay.text = string.Format("[{0}]{1}[-]/30", color, monthCardResp.remainDays);
			// At zero days the button offers renewal and stays enabled. With days left it offers
			// claiming and is enabled only if today's reward is not yet received.
			if (monthCardResp.remainDays == 0) {
				lbBtn.text = loc.Get("monthCard_xufei");
				ButtonHelper.SetButtonEnabledYellow(btnLingqu, true);
			} else {
				lbBtn.text = loc.Get("monthCard_lingqu");
				ButtonHelper.SetButtonEnabledYellow(btnLingqu, !monthCardResp.received);
			}
		} else {
			lbBtn.text = loc.Get("monthCard_buy");
			ButtonHelper.SetButtonEnabledYellow(btnLingqu, true);
			xufei.SetActive(false);
		}
	}

	void OnLingquBtnClick(GameObject sender) {
		// Only a positive day count claims. Zero or below (the renew and buy states) routes to
		// AddGold instead.
		if (monthCardResp.remainDays > 0) {
			var wrapper = SingletonBehaviour<HttpWrapper>.instance;
			var beforeGold = wrapper.PlayerInfo.gold;
			var allWuJiangNames = SingletonBehaviour<HttpWrapper>.instance.GetAllWuJiangNames();
			SingletonBehaviour<HttpWrapper>.instance.GetMonthCard(monthCardResp.id, delegate(RewardMonthCardResp resp) {
				if (resp.status) {
					int afterGold = wrapper.PlayerInfo.gold;
					if (afterGold > beforeGold) {
						SingletonBehaviour<GenSDKHelper>.instance.give(wrapper.serverDbName, wrapper.serverName, wrapper.PlayerInfo.playerId, SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.nickName, afterGold - beforeGold, "MonthCard", wrapper.PlayerInfo.gold);
					}
					// The returned card replaces the cache. Only LoadMonthCard runs, so the reward
					// slots keep their previous binding.
					monthCardResp = resp.monthCard;
					SingletonBehaviour<TopWindowContent>.instance.UpdateValue();
					LoadMonthCard();
					ReceivedItemView.ShowReceivedItemView(gameObject, viewObj, monthCardResp.rewardItemList, allWuJiangNames, delegate(GameObject o) {
						viewObj = o;
					});
				}
			}, null);
		} else {
			SingletonBehaviour<TopWindowContent>.instance.AddGold(gameObject);
		}
	}

	void OnPayBtnClick(GameObject sender) {
		SingletonBehaviour<TopWindowContent>.instance.AddGold(gameObject);
	}
}
