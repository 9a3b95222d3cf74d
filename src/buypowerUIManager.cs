/*
 * Window for buying power with gold. When shown, it fetches the current buy state from HttpWrapper
 * and fills in the price, the amount and the remaining purchases. While the window is enabled, a
 * coroutine refreshes the time to the next point and to a full refill every second. A buy click
 * checks the VIP count and then the gold balance, and routes to an alert or the pay window.
 * Otherwise it buys and refreshes through LoadValue, which also invokes the onUpdate callback
 * passed in at show time.
 */
using UnityEngine;
using System.Collections;
using System;
	
public sealed class buypowerUIManager : UIManager
{
	#region Constants

	/// <summary>
	/// Milliseconds per recovered power point, as used in ShowTime's full refill time.
	/// </summary>
	private const long reconvertime  = 360000L;

	#endregion
	
	#region Fields

	public UILabel lbNum;
	public UILabel lbPrice;

	public UILabel lbTips;

	public UIButton btnBuy;

	public GameObject nextObj;
	public GameObject fullObj;
	public GameObject fullHint;

	public UILabel nextTime;
	public UILabel fullTime;
	public GameObject activityObj;

	private System.Action onUpdate;

	#endregion
	
	#region Public methods
	/// <summary>
	/// Latest purchase state. It is replaced by each InitBuyPower or BuyPower reply and read by
	/// InitValue and OnBuyBtnClick.
	/// </summary>
	BuyResp myResp = new BuyResp();

	protected override void InitOther ()
	{
		ShowWindowAni = true;
		BackWindowAni = true;
		ShowShadow = true;

		var labels		= GetComponent<UILabelContainer>().labels;
		var pars		= GetComponent<GameObjectContainer>().pars;
		var buttons		= GetComponent<UIButtonContainer>().buttons;

		lbNum 			= labels[0];
		lbPrice 		= labels[1];
		lbTips 			= labels[2];
		btnBuy 			= buttons[0];
		
		nextObj			= pars[0];
		fullObj 		= pars[1];
		fullHint		= pars[2];
		
		nextTime		= labels[3];
		fullTime 		= labels[4];
		activityObj     = pars[3];
	}

	protected override void DoInitShow (object[] pars, System.Action onFinished)
	{
		// pars[0] must be an Action, because LoadValue and UpdateValue invoke it without a null
		// check.
		onUpdate = pars [0] as System.Action;

		SingletonBehaviour<HttpWrapper>.instance.InitBuyPower (delegate (BuyResp resp) {
			myResp = resp;
			InitValue ();
			onFinished ();
		}, null);
	}

	public override void AfterReloadValue ()
	{
		SingletonBehaviour<HttpWrapper>.instance.InitBuyPower (delegate(BuyResp resp) 
		{
			myResp = resp;
			InitValue ();
		}, null);
	}

	protected override void DoAfterEnable ()
	{
		SingletonBehaviour<Shadow>.instance.BindBackgroundClickAction (OnCloseBtnClick);
	}

	protected override void DoEnable ()
	{
		// Started by name so DeActive can stop it with StopCoroutine using the same name.
		StartCoroutine ("ShowPowerTime");
	}

	protected override void DeActive ()
	{
		StopCoroutine ("ShowPowerTime");
	}

	#endregion
	
	#region Private methods

	void LoadValue (BuyResp resp)
	{
		myResp = resp;
		InitValue ();
		onUpdate ();
		SingletonBehaviour<FloatView>.instance.Show (Localization.instance.Get("buySuccess"), 2, 0.5f);
	}
	
	void InitValue ()
	{
		activityObj.SetActive(SingletonBehaviour<HttpWrapper>.instance.ShowBuyPowerActivity);
		lbNum.text = myResp.num.ToString();
		lbPrice.text = myResp.price.ToString();
		var vipMaxBuyTimes = SingletonBehaviour<HttpWrapper>.instance.SysInfo.CurrentVIPBuyCount.pveCount;
		// The remaining count is the VIP limit minus purchases so far. For example, a limit of 5
		// with 2 bought gives 3 left of 5.
		lbTips.text = string.Format(Localization.instance.Get("buyPower_todayCount"), 
		                            vipMaxBuyTimes - myResp.buyCount, vipMaxBuyTimes);
		// forceEnabled keeps the collider active once the limit is reached, so the button still
		// takes clicks while it shows the disabled sprite.
		ButtonHelper.SetButtonEnabledOrange(btnBuy, myResp.buyCount < vipMaxBuyTimes, true);
	}
	
	void UpdateValue ()
	{
		onUpdate();
		InitValue ();
	}

	IEnumerator ShowPowerTime ()
	{
		var playerInfo = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo;

		// Ticks once a second until power reaches its maximum, then switches to the full display.
		while (playerInfo.power < playerInfo.maxPower) {
			ShowTime ();
			yield return new WaitForSeconds (1f);
		}

		if (playerInfo.power >= playerInfo.maxPower) {
			ShowFull ();
		}
	}

	void ShowTime ()
	{
		var playerInfo = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo;
		if (playerInfo.power >= playerInfo.maxPower)
			return;

		var maxpower   = playerInfo.maxPower - playerInfo.power;

		var nextvalue = SingletonBehaviour<HttpWrapper>.instance.NextPowerTime;
		var nexttimespan = System.TimeSpan.FromMilliseconds (nextvalue);
		// Full time is the points after the next one times reconvertime, plus the wait for the
		// next point. For example, power 8 of 10 with 60000 ms left gives 360000 + 60000 = 420000
		// ms, shown as 00:07:00.
		var fulltimespan = System.TimeSpan.FromMilliseconds ((maxpower - 1) * reconvertime + nextvalue);
		
		nextTime.text = nexttimespan.ToString ();
		fullTime.text = fulltimespan.ToString ();
		fullHint.SetActive (false);
	}

	void ShowFull ()
	{
		nextObj.SetActive (false);
		fullObj.SetActive (false);
		fullHint.SetActive (true);
	}

	private void OnCloseBtnClick (GameObject sender)
	{
		ReturnBack (gameObject, null);
	}


	private void OnBuyBtnClick (GameObject sender)
	{
		var localization = Localization.instance;
		
		// Checks run in order: the VIP purchase limit, then gold, and only then is the purchase
		// sent.
		if (myResp.buyCount >= SingletonBehaviour<HttpWrapper>.instance.SysInfo.CurrentVIPBuyCount.pveCount) {
			System.Action update = UpdateValue;
			ShowAlertView (localization.Get ("tip"), 
			               localization.Get ("buypowercountnotenough"),
			               localization.Get ("cancel"), null,
			               localization.Get ("vipup"), () => {
				// With third-party payment the SDK pay call is made. Otherwise the in-game pay
				// window opens with UpdateValue as its parameter.
				if (SingletonBehaviour<GenSDKHelper>.instance.is3rdPay) {
					var httpWrapper = SingletonBehaviour<HttpWrapper>.instance;
				SingletonBehaviour<GenSDKHelper>.instance.pay(
							httpWrapper.serverDbName, httpWrapper.serverName,
							httpWrapper.PlayerInfo.playerId, httpWrapper.PlayerInfo.nickName, httpWrapper.PlayerInfo.Level, httpWrapper.PlayerInfo.VipLevel
							);
				} else {
					ShowWindow (gameObject, "ui_win_pay", new object[]{update}, true);
				}
			}, false);
		} else if (SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.gold < myResp.price) {
			System.Action update = UpdateValue;
			ShowAlertView (localization.Get ("BuyTitle"), 
			               localization.Get ("buy_gold"), 
			               localization.Get ("cancel"), null,
			               localization.Get ("sure"), () => {
				ShowWindow(gameObject, "ui_win_pay", new object[]{update}, true); 
			}, false);
		} else {
			SingletonBehaviour<HttpWrapper>.instance.BuyPower (LoadValue, null);
		}
	}

	#endregion
	
	// Override
	protected override string groupName {
		get {
			return "buyPower";
		}
	}

}
