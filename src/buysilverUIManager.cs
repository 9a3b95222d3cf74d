/*
 * Window for buying silver with gold, either once or ten at a time. DoInitShow and
 * AfterReloadValue fetch the current prices and purchase count through InitBuySilver, and
 * BindValue shows them and enables the buttons. BuySilver checks player level, level progress,
 * remaining daily count and gold. It then plays fx2, and when fx2 ends it reports the spend to
 * GenSDKHelper and sends the purchase. The reply goes to LoadValue, which refreshes the window,
 * calls the onUpdate callback from pars, and shows one or ten result entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public sealed class buysilverUIManager : UIManager {

	public UILabel lbNum;
	public UILabel lbPrice;
	public UILabel oldlbPrice;
	public UILabel newlbPrice;
	public UILabel lbTips;
	public UIButton btnBuy;
	public UIButton btntenBuy;
	public GameObject goSuccess;
	public GameObject goTenSuccess;
	public GameObject goMultiple; 
	public UISprite lianjin1;
	public UISprite multiple;
	public UILabel addSilver;
	public UILabel totalSilver;
	/// <summary>
	/// oneProp shows a single purchase result, while buysilverresultprops holds ten slots, one per
	/// result of a ten purchase.
	/// </summary>
	private BuySilverResultProp oneProp;
	private List<BuySilverResultProp> buysilverresultprops;
	public UI3DFX fx1;
	public UI3DFX fx2;
	public UI3DFX fx3;
	
	
	private BuySilver myResp = new BuySilver();
	private BuySilverResult myResu = new BuySilverResult();
	private Action onUpdate;
	private int Counts;
	
	protected override string groupName {
		get {
			return "buySilver";
		}
	}
	protected override	void InitOther () {
		
		ShowWindowAni = true;
		BackWindowAni = true;
		ShowShadow = true;
		
		var labels = GetComponent<UILabelContainer> ().labels;
		var sprites = GetComponent<UISpriteContainer>().sprites;
		// The objects container must hold at least 14 entries: 0 single success, 1 multiple, 2 ten
		// success, 3 to 12 the ten result slots, and 13 the single result slot.
		var objs = GetComponent<GameObjectContainer>().pars;
		var ui3dfxes = GetComponent<UI3DFxContainer> ().ui3dFx;
		var buttons = GetComponent<UIButtonContainer> ().buttons;
		
		
		lbNum = labels [0];
		lbPrice = labels [1];
		oldlbPrice = labels [4];
		newlbPrice = labels [5];
		totalSilver = labels [6];
		lbTips = labels [2];
		btnBuy = buttons [0];
		btntenBuy = buttons [1];
		goSuccess = objs [0];
		goTenSuccess = objs [2];
		goMultiple = objs[1];
		multiple = sprites [0];
		lianjin1 = sprites [1];
		addSilver = labels [3];
		
		fx1 = ui3dfxes [0];
		fx2 = ui3dfxes [1];
		fx3 = ui3dfxes [2];
		oneProp = objs [13].AddComponent<BuySilverResultProp>();
		buysilverresultprops = new List<BuySilverResultProp>();
		for (int i = 0; i < 10; i ++) {
			buysilverresultprops.Add(objs[i + 3].AddComponent<BuySilverResultProp>());
		}
	}
	
	protected override void DoInitShow (object[] pars, Action onFinished) {
		// pars[0] must be an Action, because LoadValue and UpdateValue invoke onUpdate without a
		// null check.
		onUpdate = pars [0] as Action;
		SingletonBehaviour<HttpWrapper>.instance.InitBuySilver ((BuySilver resp) => {
			myResp = resp;
			BindValue ();
			
			goSuccess.SetActive (false);
			goTenSuccess.SetActive (false);
			lianjin1.spriteName = "ui_com_lianjin1";
			// onFinished is held back until the first InitBuySilver reply has been bound.
			onFinished ();
		}, null);
	}

	public override void AfterReloadValue () {
		SingletonBehaviour<HttpWrapper>.instance.InitBuySilver (
			(BuySilver resp) => {
			myResp = resp;
			BindValue ();
		}, null);
	}

	protected override	void DoShowUI () {
		fx1.Play ();
	}
	
	protected override	void DoAfterEnable () {
		SingletonBehaviour<Shadow>.instance.BindBackgroundClickAction (OnCloseBtnClick);
	}
	
	private	void LoadValue (BuySilverResp resp) {
		if (this == null || !gameObject.activeInHierarchy)
			return;
		// On a failed purchase, nothing is rebound or shown.
		if (resp.resp.success) {
			myResp = resp.resp;
			BindValue ();
			onUpdate ();
			// Counts is set to the count of the request this reply answers just before LoadValue
			// runs, so it matches the request that was sent.
			if (Counts < 10) {
				goSuccess.SetActive (true);
				oneProp.BindValue (resp.results [0]);
			} else {
				// A ten purchase needs at least ten entries in resp.results. Their addSilver
				// values are summed for totalSilver; for example, ten results of 1000 give 10000.
				var count = 0;
				for (int i = 0; i < buysilverresultprops.Count; i ++) {
					buysilverresultprops[i].BindValue (resp.results [i]);
					count = resp.results [i].addSilver + count;
				}
				totalSilver.text = count.ToString();
				goTenSuccess.SetActive(true);
			}
		}
	}
	
	private	void BindValue () {
		
		var player = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo;
		var sys = SingletonBehaviour<HttpWrapper>.instance.SysInfo;
		var levelId = SingletonBehaviour<HttpWrapper>.instance.CurrentLevelId;
		lbNum.text = myResp.num.ToString ();
		lbPrice.text = myResp.price.ToString();
		oldlbPrice.text = myResp.tenOldPrice.ToString();
		newlbPrice.text = myResp.tenPrice.ToString();

		var totalCount = SingletonBehaviour<HttpWrapper>.instance.SysInfo.CurrentVIPBuyCount.silverCount;
		// Example: 20 purchases allowed for the VIP level with 12 already made leaves 8. That
		// enables the single buy but keeps the ten buy disabled, because 8 is under 10.
		var restCount = totalCount - myResp.buyCount;
		lbTips.text = string.Format (Localization.instance.Get ("buySilver_todayCount"), restCount , totalCount);
		// Both buttons also need the player level and CurrentLevelId to reach the cashcow
		// thresholds, the same checks that BuySilver repeats before buying.
		ButtonHelper.SetButtonEnabledOrange (btnBuy, 
			myResp.buyCount < totalCount 
			&& player.Level >= sys.cashcowLevel 
			&& levelId >= sys.cashcowLevelId);
		ButtonHelper.SetButtonEnabledOrange (btntenBuy, 
			myResp.buyCount < totalCount 
	    	&& player.Level >= sys.cashcowLevel 
		    && levelId >= sys.cashcowLevelId
			&& restCount >= 10);
	}
	
	/// <summary>
	/// Passed to the pay window as its callback. It calls onUpdate and then rebinds the counts and
	/// buttons.
	/// </summary>
	private void UpdateValue () {
		onUpdate ();
		BindValue ();	
	}
	
	private void OnCloseBtnClick (GameObject sender) {
		fx1.Stop ();
		fx2.Stop ();
		fx3.Stop ();
		ReturnBack (this.gameObject);
	}
	
	/// <summary>
	/// Returns the window from a shown result to its idle state: results hidden, the first lianjin
	/// sprite, and fx1 playing again.
	/// </summary>
	private void OnStretchClick (GameObject sender) {
		goSuccess.SetActive (false);
		goTenSuccess.SetActive (false);
		lianjin1.spriteName = "ui_com_lianjin1";
		fx3.Stop ();
		fx1.Play ();
	}
	
	private	void OnBuyBtnClick (GameObject sender) {
		BuySilver (1);
	}
	
	private void OnBuyTenBtnClick (GameObject sender) {
		BuySilver (10);
	}
	
	private void BuySilver (int count) {
		
		lianjin1.spriteName = "ui_com_lianjin2";
		var local = Localization.instance;
		var sys = SingletonBehaviour<HttpWrapper>.instance.SysInfo;
		var player = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo;
		var levelId = SingletonBehaviour<HttpWrapper>.instance.CurrentLevelId;
		
		if (player.Level < sys.cashcowLevel) {
			SingletonBehaviour<FloatView>.instance.Show (string.Format (local.Get ("cashcowUnlock"),
			                                                            sys.cashcowLevel));
			return;
		}
		
		if (levelId < sys.cashcowLevelId){
			SingletonBehaviour<FloatView>.instance.Show ( string.Format(local.Get("cashcowUnlockLevelId"),
			                                                            CheckStatusHelper.LevelTitle(sys.cashcowLevelId)));
			return;
		}

		// Example: with 8 purchases left, asking for 10 opens the VIP alert instead of buying. Its
		// confirm action goes to the third-party pay SDK when is3rdPay is set, and otherwise opens
		// ui_win_pay.
		if (count > (sys.CurrentVIPBuyCount.silverCount - myResp.buyCount)) {
			ShowAlertView(local.Get("tip"), local.Get("buysilvercountnotenough"), local.Get("cancel"), null, local.Get("vipup"), () => {
				if (SingletonBehaviour<GenSDKHelper>.instance.is3rdPay) {
					var http = SingletonBehaviour<HttpWrapper>.instance;
					SingletonBehaviour<GenSDKHelper>.instance.pay(
						http.serverDbName,
						http.serverName,
						http.PlayerInfo.playerId,
						http.PlayerInfo.nickName,
						http.PlayerInfo.Level,
						http.PlayerInfo.VipLevel);
				}
				else {
					ShowWindow (this.gameObject, "ui_win_pay", new object[]{ new Action(UpdateValue) });
				}
			}, false);
			return;
		}
		
		// The gold check uses price for a single buy and tenPrice for a ten buy.
		if (player.gold < ((count == 1) ? myResp.price : myResp.tenPrice)) {
			ShowAlertView(local.Get("BuyTitle"), local.Get("buy_gold"), local.Get("cancel"), null, local.Get("sure"), ()=>{
				ShowWindow (this.gameObject, "ui_win_pay", new object[]{ new Action(UpdateValue) });
			}, false);
			return;
		}
		fx1.Stop ();
		// Taps made while fx2 is playing do nothing, so they send no extra purchase request.
		if (!fx2.IsPlaying) {
			SingletonBehaviour<AudioManager>.instance.PlayUI ("sound_yqs");
			fx2.Play (() => {
				// The window may have closed or been destroyed during the animation, and in that
				// case the purchase is not sent.
				if (this != null && this.gameObject.activeInHierarchy) {
					var http = SingletonBehaviour<HttpWrapper>.instance;
					if (count == 1) {
						// The spend is reported to GenSDKHelper before the purchase request is
						// sent, whatever that request's outcome.
						SingletonBehaviour<GenSDKHelper>.instance.consume(
							http.serverDbName, 
							http.serverName,
							http.PlayerInfo.playerId,
							http.PlayerInfo.nickName,
							myResp.price, 
							string.Format("BuySilver_{0}", 1),
							http.PlayerInfo.gold, 1);
					} else {
						SingletonBehaviour<GenSDKHelper>.instance.consume(
							http.serverDbName, 
							http.serverName,
							http.PlayerInfo.playerId,
							http.PlayerInfo.nickName,
							myResp.tenPrice, 
							string.Format("BuySilver_{0}", 10),
							http.PlayerInfo.gold, 1);
					}
					
					SingletonBehaviour<HttpWrapper>.instance.BuySilver (count, (BuySilverResp resp) => {
						Counts = count;
						LoadValue (resp);
					}, null);
					if (!fx3.IsPlaying) {
						fx3.Play ();
					}
				}
				});
		}
	}
}
