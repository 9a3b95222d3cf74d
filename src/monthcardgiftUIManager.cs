/*
 * Shows a month card gift window whose button follows monthCardGiftStatus and whose six reward
 * slots are filled from the cardgiftrewards table. DoInitShow stores the caller's update action
 * and calls LoadValue. LoadValue fetches the card, sets the button sprite and label, signals
 * onFinished and then binds the rewards. A click with status 1 starts a payment and a click with
 * status 2 claims the gift; UpdateValue then notifies the caller and reloads. A click on the
 * shadow background closes the window.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class monthcardgiftUIManager : UIManager {
	public List<GiftItemRewardProp> rewards;

	public UISprite btnIconBack;
	public UILabel btnLabel;
	public GameObject btn;

	private MonthCardResp myResp;
	private GameObject viewObj;

	/// <summary>
	/// Child references are taken by fixed index: pars[0] is the button and pars 1 to 6 become
	/// reward slots.
	/// </summary>
	protected override void InitOther() {
		this.ShowWindowAni = true;
		this.BackWindowAni = true;
		this.ShowShadow = true;

		List<UISprite> sprites = base.GetComponent<UISpriteContainer>().sprites;
		List<UILabel> labels = base.GetComponent<UILabelContainer>().labels;
		List<GameObject> pars = base.GetComponent<GameObjectContainer>().pars;

		btnIconBack = sprites[0];
		btn = pars[0];

		btnLabel = labels[0];

		this.rewards = new List<GiftItemRewardProp>() {
			pars[1].AddComponent<GiftItemRewardProp>(),
			pars[2].AddComponent<GiftItemRewardProp>(),
			pars[3].AddComponent<GiftItemRewardProp>(),
			pars[4].AddComponent<GiftItemRewardProp>(),
			pars[5].AddComponent<GiftItemRewardProp>(),
			pars[6].AddComponent<GiftItemRewardProp>(),
		};
	}

	private System.Action onUpdate;

	protected override void DoInitShow(object[] pars, System.Action onFinished) {
		// pars[0] must be an Action, because UpdateValue calls onUpdate without a null check.
		this.onUpdate = pars[0] as System.Action;
		LoadValue(onFinished);
	}

	protected override void DoAfterEnable() {
		SingletonBehaviour<Shadow>.instance.BindBackgroundClickAction(OnCloseBtnClick);
	}

	private void LoadValue(System.Action onFinised) {
		SingletonBehaviour<HttpWrapper>.instance.InitMonthCard(delegate(MonthCardResp resp) {
			this.myResp = resp;

			Localization loc = Localization.instance;

			// Status 0 disables the button as already claimed, 2 enables claiming, and any other
			// value enables a recharge prompt. OnLingquBtnClick acts only on 1 and 2.
			if (myResp.monthCardGiftStatus == 0) {
				ButtonHelper.SetButtonEnabled(btn, false);
				btnIconBack.spriteName = "ui_com_anniu15";
				btnLabel.text = loc.Get("monthcardgift_yilingqu");
			} else if (myResp.monthCardGiftStatus == 2) {
				ButtonHelper.SetButtonEnabled(btn, true);
				btnIconBack.spriteName = "ui_com_anniu14";
				btnLabel.text = loc.Get("monthCard_lingqu");
			} else {
				ButtonHelper.SetButtonEnabled(btn, true);
				btnIconBack.spriteName = "ui_com_anniu14";
				btnLabel.text = loc.Get("monthcardgift_lijichongzhi");
			}
			// onFinished runs before the rewards are bound, and UpdateValue passes null so reloads
			// skip it.
			if (onFinised != null) {
				onFinised();
			}
			BindMonthCard();
		}, null);
	}

	private void BindMonthCard() {
		// One RewardItem instance is refilled for each slot and passed to every BindValue call.
		RewardItem reward = new RewardItem();
		IResTable tbl = ResTableContainer.Get(CardGiftTbl.tblName);
		for (int i = 0; i < rewards.Count; i++) {
			// Rows are keyed month0 to month5. A row with an empty name hides its slot, and a row
			// with a name needs an integer count or int.Parse throws.
			string key = "month" + i;
			reward.itemName = tbl.Get(key, CardGiftTbl.name);
			if (!string.IsNullOrEmpty(reward.itemName)) {
				reward.count = int.Parse(tbl.Get(key, CardGiftTbl.count));
				var data = tbl.Get(key, CardGiftTbl.desc);
				rewards[i].gameObject.SetActive(true);
				rewards[i].BindValue(reward, data, 77);
			} else {
				rewards[i].gameObject.SetActive(false);
			}
		}
	}

	void OnCloseBtnClick(GameObject sender) {
		this.ReturnBack(this.gameObject);
	}

	private void UpdateValue() {
		onUpdate();
		LoadValue(null);
	}

	void OnLingquBtnClick(GameObject sender) {
		if (myResp.monthCardGiftStatus == 1) {
			// Under third-party pay, the SDK pay call goes out with the player's details.
			// Otherwise the pay window opens with UpdateValue as its action, and update selects
			// the month card there.
			if (SingletonBehaviour<GenSDKHelper>.instance.is3rdPay) {
				var wrapper = SingletonBehaviour<HttpWrapper>.instance;
				SingletonBehaviour<GenSDKHelper>.instance.pay(wrapper.serverDbName, wrapper.serverName, wrapper.PlayerInfo.playerId, wrapper.PlayerInfo.nickName, wrapper.PlayerInfo.Level, wrapper.PlayerInfo.VipLevel);
			} else {
				System.Action action = UpdateValue;
				System.Action update = delegate {
					(SingletonBehaviour<UIController>.instance.uiManager as payUIManager).ClickMonthCard();
				};
				ShowWindow(this.gameObject, "ui_win_pay", new object[] { action }, true, update);
			}
		} else if (myResp.monthCardGiftStatus == 2) {
			var allWuJiangNames = SingletonBehaviour<HttpWrapper>.instance.GetAllWuJiangNames();
			var wrapper = SingletonBehaviour<HttpWrapper>.instance;
			var beforeGold = wrapper.PlayerInfo.gold;
			SingletonBehaviour<HttpWrapper>.instance.GetMonthCardGift(delegate(RewardMonthCardGiftResp resp) {
				if (resp.success) {
					int afterGold = wrapper.PlayerInfo.gold;
					if (afterGold > beforeGold) {
						SingletonBehaviour<GenSDKHelper>.instance.give(wrapper.serverDbName, wrapper.serverName, wrapper.PlayerInfo.playerId, SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.nickName, afterGold - beforeGold, "MonthCardGift", wrapper.PlayerInfo.gold);
					}
					ReceivedItemView.ShowReceivedItemView(gameObject, viewObj, resp.rewardItemList, allWuJiangNames, delegate(GameObject o) {
						viewObj = o;
					});
				}
				// The reload runs whether or not the claim succeeded, so the button reflects the
				// server's status either way.
				UpdateValue();
			}, null);
		}
	}

	protected override string groupName {
		get {
			return "monthcardgift";
		}
	}
}
