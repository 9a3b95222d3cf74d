/*
 * Drives a three-row donation dialog for a legion. InitOther binds the labels, and DoInitShow then
 * fills each row with its tier's gain and cost, so it must run after InitOther. Rows 0 and 1 cost
 * silver and row 2 costs gold. A click checks the player's balance and either offers to buy more
 * or calls DoDonate, which posts a "donate" request with type 0, 1 or 2. Every reply shows a
 * warning first. After it is confirmed, the dialog closes and passes the returned legion, self and
 * member data to the caller's doUpdate callback.
 */
using UnityEngine;

public sealed class donateUIManager : UIManager {
	private UILabel item0Desp;	
	private UILabel item0Num;
	private UILabel item1Desp;
	private UILabel item1Num;
	private UILabel item2Desp;
	private UILabel item2Num;
	
	private System.Action<LegionInfo, SelfInfo, LegionMember> doUpdate;
	private LegionInfo legion;
	private System.Action updateAction;
	
	protected override void InitOther ()
	{
		// Labels come in description/count pairs per tier: indexes 0–1, 2–3 and 4–5. The container
		// must hold at least six labels.
		var labelContainer = this.GetComponent<UILabelContainer> ();
		item0Desp = labelContainer.labels[0];
		item0Num = labelContainer.labels[1];
		item1Desp = labelContainer.labels[2];
		item1Num = labelContainer.labels[3];
		item2Desp = labelContainer.labels[4];
		item2Num = labelContainer.labels[5];		
		
		ShowShadow = true;
		ShowWindowAni = true;
	}
	
	protected override string groupName {
		get {
			return "donate";
		}
	}
	
	protected override void DoInitShow (object[] pars, System.Action onFinished)
	{
		// pars must hold a LegionInfo, the three-argument update callback and a System.Action, in
		// that order. Any other type makes the cast throw.
		legion = (LegionInfo)pars[0];
		doUpdate = (System.Action<LegionInfo, SelfInfo, LegionMember>)pars[1];
		updateAction = (System.Action)pars[2];

		var localization = Localization.instance;
		// "donate_gain" is a format string that takes the tier's donate value as {0}.
		item0Desp.text = string.Format (localization.Get ("donate_gain"), legion.donate1Val);
		item0Num.text = legion.donate1SilverCount.ToString();
		item1Desp.text = string.Format (localization.Get ("donate_gain"), legion.donate2Val);
		item1Num.text = legion.donate2SilverCount.ToString();
		item2Desp.text = string.Format (localization.Get ("donate_gain"), legion.donate3Val);
		item2Num.text = legion.donate3GoldCount.ToString();
		
		if (onFinished != null)
		    onFinished ();
	}
	
	/// <summary>
	/// type is the only value sent to the server. money, val and exp are used only to build the
	/// success message, and type 2 picks the gold wording instead of silver.
	/// </summary>
	void DoDonate(int type, int money, int val, int exp)
	{
		var req = new DonateReq ();
		req.playerId = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.playerId;
		req.armyId = legion.id;
		req.donateType = type;
		SingletonBehaviour<HttpWrapper>.instance.HttpRequest<DonateReq, DonateResp>("donate", req, (resp) => {
				var localization = Localization.instance;
				
				if (resp.status == DonateStatus.status_Success) {
					var text = string.Empty;
					if (type == 2) {
						text = string.Format (localization.Get ("Donate_Gold"), money);
					} else {
						text = string.Format (localization.Get ("Donate_Silver"), money);
					}
					text+= "\n" + string.Format (localization.Get ("LegionDonate"), val);
					text += "\n" + string.Format (localization.Get ("LegionExp"), exp);
					
					ShowWarning(localization.Get ("tip"), text, localization.Get ("sure"), () =>{
							ReturnBack(gameObject, ()=>{
								// The refresh runs only when all three returned objects are
								// present. Otherwise the dialog closes without calling doUpdate,
								// copying player info or running updateAction.
								if (resp.legionInfo != null && resp.selfInfo != null && resp.member != null) {
									doUpdate(resp.legionInfo, resp.selfInfo, resp.member);
									// The player's local currency is refreshed from the reply
									// before updateAction runs, so the refresh shows the spent
									// amount.
									SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.CopyFrom(resp.playerInfo);
									updateAction ();
								}
							});
						}, false);
				} else {
					// The message key joins "DonateStatus_" with the enum name, for example
					// "DonateStatus_status_NotInArmy".
					ShowWarning(localization.Get ("tip"), localization.Get ("DonateStatus_" + resp.status), localization.Get ("sure"), () =>{
							// When the player is no longer in the army, the dialog returns through
							// the overload taking 2 and skips doUpdate. Every other failure still
							// hands the reply's legion, self and member data to doUpdate.
							if (resp.status == DonateStatus.status_NotInArmy) {
								ReturnBack(gameObject, 2, null);
							}
							else {
								ReturnBack(gameObject, ()=>{
									doUpdate (resp.legionInfo, resp.selfInfo, resp.member);
								});						
							}
						}, false);
				}
			}, null, true, true, true, true);
	}

	void OnItem0Click(GameObject sender)
	{
		var localization = Localization.instance;
		// The check is strictly less-than, so having exactly the tier's cost is enough to donate.
		if (SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.silver < legion.donate1SilverCount)
		{	
			ShowAlertView(localization.Get("BuyTitle"), localization.Get ("buy_silver"), localization.Get ("cancel"), null, localization.Get ("sure"), ()=>{
					// The buy-silver window gets updateAction so it can refresh the caller. No
					// donation is made after buying, so the player has to click again.
					ShowWindow(gameObject, "ui_win_buysilver", new object[]{updateAction}, true, null);
				}, false);
		}
		else {
			DoDonate (0, legion.donate1SilverCount, legion.donate1Val, legion.donate1Exp);
		}		
	}
	
	void OnItem1Click(GameObject sender)
	{
		var localization = Localization.instance;
		if (SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.silver < legion.donate2SilverCount)
		{	
			ShowAlertView(localization.Get("BuyTitle"), localization.Get ("buy_silver"), localization.Get ("cancel"), null, localization.Get ("sure"), ()=>{
					ShowWindow(gameObject, "ui_win_buysilver", new object[]{updateAction}, true, null);
				}, false);
		}
		else {
			DoDonate (1, legion.donate2SilverCount, legion.donate2Val, legion.donate2Exp);
		}	
	}
	
	void OnItem2Click(GameObject sender)
	{
		var localization = Localization.instance;
		if (SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.gold < legion.donate3GoldCount)
		{	
			ShowAlertView(localization.Get("BuyTitle"), localization.Get ("buy_gold"), localization.Get ("cancel"), null, localization.Get ("sure"), ()=>{
					// With third-party payment, the SDK is called with the server and player
					// details. Otherwise the in-game pay window opens. Either way, no donation
					// happens here.
					if (SingletonBehaviour<GenSDKHelper>.instance.is3rdPay) {
						var httpWrapper = SingletonBehaviour<HttpWrapper>.instance;
						SingletonBehaviour<GenSDKHelper>.instance.pay(httpWrapper.serverDbName, httpWrapper.serverName, httpWrapper.PlayerInfo.playerId, httpWrapper.PlayerInfo.nickName, httpWrapper.PlayerInfo.Level, httpWrapper.PlayerInfo.VipLevel);
					}
					else
						ShowWindow(gameObject, "ui_win_pay", new object[]{updateAction}, false, null);
				}, false);
		}
		else {
			DoDonate (2, legion.donate3GoldCount, legion.donate3Val, legion.donate3Exp);
		}			
	}
	
	protected override void DoAfterEnable ()
	{
		// Clicking the shadow behind the dialog closes it the same way as the close button.
		SingletonBehaviour<Shadow>.instance.BindBackgroundClickAction(OnCloseBtnClick);
	}
	
	void OnCloseBtnClick(GameObject sender)
	{
		// The cast to System.Action selects the ReturnBack overload that takes a finish callback,
		// here null.
		ReturnBack(gameObject, (System.Action)null);
	}	
}
