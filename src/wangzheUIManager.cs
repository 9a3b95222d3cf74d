/*
 * Drives the main WangZhe screen from a WangZhePB snapshot taken from HttpWrapper when the screen
 * is shown. loadValue is the single render path: it sets the rank, remaining-fight and buy state,
 * then rebinds the formation window, handing it Refresh so the window can trigger a redraw. A
 * ShowTime coroutine, started on enable and stopped on deactivation, swaps the remaining-count
 * display for a countdown while the wrapper reports a pending fight time. Button handlers open
 * rank, record, reward, rule and store windows, or run buy and cooldown-reset purchases, after
 * which only the info part of the snapshot is replaced before redrawing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using ProtoBuf;
using System.Security.Cryptography;

public sealed class wangzheUIManager : UIManager
{		
	public UILabel rank;
	public UILabel unRank;
	public GameObject leaveCountRoot;
	public UISprite selectBtnSprite;
		
	public UILabel leaveCount;
	
	public UI3DFX fx;

	public WangZheBaseWindow baseWindow;
	
	private GameObject coolDownCDRoot;
	private UILabel cooldownTimeLabel;
	
	private GameObject background;

	private GameObject ruleObj;

	/// <summary>
	/// Cache of opponent details keyed by player id, shared by rank and fight-record lookups; it is
	/// cleared each time the rank window is opened.
	/// </summary>
	private Dictionary<string, WangZheRankPlayerInfo> players = new Dictionary<string, WangZheRankPlayerInfo> ();
	/// <summary>
	/// Set in DoInitShow; handlers and ShowTime dereference it without a null check.
	/// </summary>
	private WangZhePB info;

	protected override void InitOther ()
	{
		resetTopWindow = false;
		// Widgets are taken from the container components by position, so each container's order
		// must match these indices: labels 0 to 3 are rank, unranked, remaining count and cooldown
		// time.
		List<UILabel> labels = GetComponent<UILabelContainer> ().labels;
		List<GameObject> pars = GetComponent<GameObjectContainer> ().pars;
		List<UI3DFX> uiFxs = GetComponent<UI3DFxContainer> ().ui3dFx;
		List<UISprite> sprites = GetComponent<UISpriteContainer>().sprites;
		
		rank = labels [0];
		unRank = labels [1];
		leaveCount = labels[2];
		cooldownTimeLabel = labels[3];
		
		fx = uiFxs [0];

		leaveCountRoot = pars[0];
		coolDownCDRoot = pars[1];
		baseWindow = pars [2].AddComponent<WangZheBaseWindow> ();
		selectBtnSprite = sprites[0];

		background = this.transform.FindChild ("background").gameObject;
		hideTopWindow = true;
	}
	
	private void Refresh() 
	{
		loadValue (info);
	}
	
	private void loadValue(WangZhePB info) 
	{
		// A rank of zero or less means unranked, so the unranked label is shown and the numeric
		// one hidden.
		if (info.info.rank <= 0) {
			unRank.gameObject.SetActive(true);
			rank.gameObject.SetActive(false);
		} else {
			unRank.gameObject.SetActive(false);
			rank.gameObject.SetActive(true);
			rank.text = info.info.rank.ToString();
		}
		
		// With fights left, the select-button sprite is swapped and the count shown; in both other
		// branches the other sprite is used and the count hidden.
		if (info.info.leaveCount > 0) {
			selectBtnSprite.spriteName = "ui_com_icon_xuanzeduiwu";
			selectBtnSprite.MakePixelPerfect ();
			
			leaveCountRoot.SetActive(true);
			
			// Below the total, the current count gets its own colour markup, so 2 of 5 is drawn in
			// two colours; at the total, such as 5 of 5, the whole text uses one colour.
			if(info.info.leaveCount < info.info.totalCount) {
				leaveCount.text = string.Format("[3df39e]{0}[-][c3e6b0]/{1}[-]", info.info.leaveCount, info.info.totalCount);
			} else {
				leaveCount.text = string.Format("[c3e6b0]{0}/{1}[-]", info.info.leaveCount, info.info.totalCount);
			}
		} else if (info.info.buyCount < HttpWrapper.instance.SysInfo.CurrentVIPBuyCount.wangZheCount || HttpWrapper.instance.PlayerInfo.VipLevel < HttpWrapper.instance.SysInfo.maxVipLevel) {
			selectBtnSprite.spriteName = "ui_com_icon_czcs";
			selectBtnSprite.MakePixelPerfect ();
			
			leaveCountRoot.SetActive(false);
		} else {
			selectBtnSprite.spriteName = "ui_com_icon_czcs";
			selectBtnSprite.MakePixelPerfect ();
			
			leaveCountRoot.SetActive(false);
		}
		
		// ShowTime makes the cooldown root visible only when the coroutine starts, so after this
		// call it stays hidden until ShowTime is started again.
		coolDownCDRoot.SetActive (false);
		
		List<WuJiangBase> wujiangs = HttpWrapper.instance.GetAllWuJiangs ();
		
		// Refresh is the callback, so when the window invokes it the screen re-renders through
		// loadValue with the same snapshot.
		baseWindow.BindValue (info.formations, wujiangs, Refresh);
	}
	
	protected override void DoInitShow (object[] pars, Action onFinished)
	{
		WangZhePB info = HttpWrapper.instance.GetWangZheInfo ();
		// The snapshot is stored before rendering because Refresh, the coroutine and every handler
		// read the field, not this local.
		this.info = info;
		
		loadValue(info);
		
		PVPBottomView.Show(gameObject.GetComponentInChildren<UIPanel>().gameObject, EPVPType.WangZhe);
		
		if(fx != null) {
			fx.Play();
		}
		
		RuleDialogView.ShowRuleDialogView(gameObject, ERuleDialogType.WangZhe);
		
		base.DoInitShow (pars, onFinished);
		
		LocalUtils.Utils.SetLayer (background, LayerManager.After3DUILayer);

		// The server rank arrives asynchronously and overwrites what loadValue showed, using the
		// same zero-or-less rule. The lambda parameter rank shadows the field, hence this.rank.
		HttpWrapper.instance.LoadWangZheRank (rank => {
			if (rank <= 0) {
				unRank.gameObject.SetActive(true);
				this.rank.gameObject.SetActive(false);
			} else {
				unRank.gameObject.SetActive(false);
				this.rank.gameObject.SetActive(true);
				this.rank.text = rank.ToString();
			}
		}, null);
	}
		
	protected override void DoEnable ()
	{
		base.DoEnable ();
		
		// The coroutine is started by name so the StopCoroutine(string) call in DeActive can stop
		// it; Unity stops coroutines by string only when they were started by string.
		StartCoroutine ("ShowTime");
	}
	
	protected override void DeActive ()
	{
		base.DeActive ();
		StopCoroutine ("ShowTime");
	}
	
	private IEnumerator ShowTime() {
		// With fights left and a pending cooldown, the count display gives way to the countdown.
		if (info.info.leaveCount > 0 && HttpWrapper.instance.WangZheNextFightTime > 0) {
			leaveCountRoot.SetActive(false);
			coolDownCDRoot.SetActive(true);
		}
		
		while (HttpWrapper.instance.WangZheNextFightTime > 0) {
			if(info.info.leaveCount > 0) {
				// The wrapper's value is in milliseconds: 90000 becomes the TimeSpan string
				// 00:01:30, which is parsed as a time of day and formatted as 01:30, so hours are
				// not shown.
				TimeSpan ts = TimeSpan.FromMilliseconds(HttpWrapper.instance.WangZheNextFightTime);
				cooldownTimeLabel.text = Convert.ToDateTime(ts.ToString()).ToString("mm:ss");
			}
			
			// The time is polled once a second, and the loop ends only when the wrapper reports
			// zero or less.
			yield return new WaitForSeconds (1.0f);
		}
		
		// After the countdown, the count display comes back only if fights remain.
		if (HttpWrapper.instance.WangZheNextFightTime <= 0) {
			coolDownCDRoot.SetActive(false);
			if (info.info.leaveCount > 0) {
				leaveCountRoot.SetActive(true);
			} else {
				leaveCountRoot.SetActive(false);
			}
		}
	}

	//页面回调
	private void OnRankDetail(RankPlayerInfo rankInfo) {
		// Entries without a player id open nothing.
		if (string.IsNullOrEmpty (rankInfo.playerBaseInfo.playerID)) {
			return;
		}
		
		WangZheRankPlayerInfo info;
		if (players.ContainsKey (rankInfo.playerBaseInfo.playerID) == true) {
			info = players [rankInfo.playerBaseInfo.playerID];
			
			ShowWindow(UIController.instance.uiManager.gameObject, "ui_win_wangzheoppformation", new object[]{info});
		} else {
			// Details are cached before the window opens, so another click on the same player
			// skips the request until the cache is cleared.
			HttpWrapper.instance.WangZheRankPlayerDetail (rankInfo.playerBaseInfo.playerID, resp => {
				players[rankInfo.playerBaseInfo.playerID] = resp;
				ShowWindow(UIController.instance.uiManager.gameObject, "ui_win_wangzheoppformation", new object[]{resp});
			}, null);
		}
	}

	private void OnRankBtnClick(GameObject sender) {
		// Clearing here means each newly opened ladder fetches fresh details.
		players.Clear ();
		
		// OnRankDetail is handed to the rank window as the last element of its parameters.
		var action = new System.Action<RankPlayerInfo> (OnRankDetail);
		
		HttpWrapper.instance.LoadLadder(RankType.WangZhe, 50, resp => {
			ShowWindow(gameObject, "ui_win_singlerank", new object[] {RankType.WangZhe, resp.infos, string.Empty, action});
		}, null);
	}
	
	private void OnFightRecordBtnClick(GameObject sender) {		
		// The record window receives the response, true and FightRecordDetail as its callback.
		HttpWrapper.instance.InitWangZheFightRecord (20, delegate(PVPFightRecordResp resp) {
			System.Action<FightRecord> action = new System.Action<FightRecord> (FightRecordDetail);

			ShowWindow(gameObject, "ui_win_fightrecord", new object[] {resp, true, action});
		}, null);
	}
	
	private void FightRecordDetail(FightRecord record) {
		if(string.IsNullOrEmpty(record.oppInfo.playerID)) {
			return;
		}
		
		WangZheRankPlayerInfo info;
		// This uses the same cache as rank lookups, but nothing on this path clears it.
		if(players.ContainsKey(record.oppInfo.playerID) == true) {
			info = players[record.oppInfo.playerID];
			
			// The details are attached to the record itself because ShowRecord reads them from
			// there.
			record.wangzheInfo = info;
			ShowRecord(record);
		} else {	
			HttpWrapper.instance.WangZheRankPlayerDetail (record.oppInfo.playerID, resp => {
				players[record.oppInfo.playerID] = resp;
				record.wangzheInfo = resp;
				ShowRecord(record);
			}, null);
		}
	}
	private void ShowRecord(FightRecord record) {
		// Only a lost fight that the player did not start and has not revenged opens the hostility
		// window, which also gets the player's own snapshot; every other record opens the
		// opponent-formation window.
		if(!record.win && !record.myChanllenge && !record.revenged) {
			SingletonBehaviour<UIController>.instance.ShowWindow(SingletonBehaviour<UIController>.instance.uiManager.gameObject, "ui_win_wangzhehostility", new object[]{record.wangzheInfo, info});
		} else {
			SingletonBehaviour<UIController>.instance.ShowWindow(SingletonBehaviour<UIController>.instance.uiManager.gameObject, "ui_win_wangzheoppformation", new object[]{record.wangzheInfo});
		}
	}
	
	private void OnEnemyBtnClick(GameObject sender) {
		ShowWindow (gameObject, "ui_win_rankreward", new object[] {HttpWrapper.instance.GetWangZheReward()});
	}
	
	private void OnRuleBtnClick(GameObject sender) {
		// The rule view's object is kept through the callback and passed back on later clicks.
		RuleView.ShowRuleView(gameObject, ruleObj, ERuleType.WangZhe, delegate(GameObject o) {
			this.ruleObj = o;
		});
	}
	
	/// <summary>
	/// The outcome depends on state. With fights left, the handler either opens the opponent window
	/// or offers a cooldown reset. With none left, it offers to buy more when the buy-count and
	/// gold checks pass. Otherwise it resends the current formations.
	/// </summary>
	private void OnOppBtnClick(GameObject sender) {
		Localization loc = Localization.instance;
		
		if (info.info.leaveCount > 0) {
			if (HttpWrapper.instance.WangZheNextFightTime <= 0) {
				// All three formations must hold generals before the opponent window opens;
				// FormationChanged is passed on for the later battle request.
				if(!info.allFormationed()) {
					FloatView.instance.Show(Localization.instance.Get("unBatlleEnough"), 2f, 0.5f);
					return;
				}
				
				ShowWindow(gameObject, "ui_win_wangzheopp", new object[]{ info, baseWindow.FormationChanged});
			} else {
				// When the player is short of gold, confirming the dialog leads to adding gold
				// instead of resetting.
				if(HttpWrapper.instance.PlayerInfo.gold < info.info.resetCDMoney) {
					ShowAlertView(loc.Get("BuyTitle"), string.Format(loc.Get("WangZheResetMoneyNotEnough"), info.info.resetCDMoney), loc.Get("cancel"), null, loc.Get("sure"), 
						delegate() {
							TopWindowContent.instance.AddGold(gameObject);
						});
				} else {
					ShowBuyCountAlertView(loc.Get("BuyTitle"), loc.Get("WangZheBuyCDHint"), info.info.resetCDMoney, 
						loc.Get("cancel"), null, loc.Get("sure"), 
						delegate() {
							HttpWrapper wrapper = HttpWrapper.instance;
							// The spend, with the reset price and current gold, is reported to the
							// SDK helper before the reset request is sent.
							GenSDKHelper.instance.consume (wrapper.serverDbName, wrapper.serverName, wrapper.PlayerInfo.playerId, wrapper.PlayerInfo.nickName, info.info.resetCDMoney, "ResetWangZheCD", wrapper.PlayerInfo.gold, 1);
							HttpWrapper.instance.WangZheResetCD(success => {
								if(success) {
									WangZhePB latest = HttpWrapper.instance.GetWangZheInfo();
									// Only the info part is replaced, so formations edited on this
									// screen are kept.
									this.info.info.CopyFrom(latest.info);
									loadValue(this.info);
									
									TopWindowContent.instance.UpdateValue();
								}
							}, null);
						});
				}
			}
		} else if (CheckStatusHelper.CheckWangZheBuyCount(info.info.buyCount, UpdateValue) && TopWindowContent.instance.CheckGold(info.info.buyMoney)) {
			// The remaining purchases shown are the VIP allowance minus buys so far; for example,
			// 3 allowed and 1 bought shows 2 of 3.
			int wangzheSaoDangCount = HttpWrapper.instance.SysInfo.CurrentVIPBuyCount.wangZheCount;
			
			ShowBuyCountAlertView(loc.Get("BuyTitle"), string.Format(loc.Get("WangZheBuyHint"), 
					(wangzheSaoDangCount - info.info.buyCount), wangzheSaoDangCount), info.info.buyMoney, 
					loc.Get("cancel"), null, loc.Get("sure"), 
					delegate() {
						HttpWrapper wrapper = HttpWrapper.instance;
						GenSDKHelper.instance.consume (wrapper.serverDbName, wrapper.serverName, wrapper.PlayerInfo.playerId, wrapper.PlayerInfo.nickName, info.info.buyMoney, "BuyWangZheCount", wrapper.PlayerInfo.gold, 1);
						HttpWrapper.instance.BuyWangZheCount(success => {
							// The screen is redrawn from the wrapper's snapshot once the request
							// returns, whatever success holds.
							WangZhePB latest = HttpWrapper.instance.GetWangZheInfo();
							this.info.info.CopyFrom(latest.info);
							loadValue(this.info);
							TopWindowContent.instance.UpdateValue();
						}, null);
					});
		} else {
			ChangeFormation();
		}
	}
	
	public void ChangeFormation() {
		// The success flag is not used; the current formations are sent as they stand.
		HttpWrapper.instance.wangzheChangeFormation(info.formations, success => {
			
		}, null);
	}
	
	private void OnStoreBtnClick(GameObject sender) {
		// The store opens with the "wz" argument while the other windows are hidden.
		ShowWindowWithOthersHide (sender, "ui_win_store", new object[] { "wz" });
	}
	
	private void OnBuyClick(GameObject sender)
	{
		// This follows the same purchase flow as the no-fights branch of OnOppBtnClick, but the
		// screen is redrawn only when the purchase succeeds.
		if (CheckStatusHelper.CheckWangZheBuyCount(info.info.buyCount, UpdateValue) && TopWindowContent.instance.CheckGold(info.info.buyMoney)) {
			Localization loc = Localization.instance;
			int wangzheSaoDangCount = HttpWrapper.instance.SysInfo.CurrentVIPBuyCount.wangZheCount;
			
			ShowBuyCountAlertView(loc.Get("BuyTitle"), string.Format(loc.Get("WangZheBuyHint"), 
					(wangzheSaoDangCount - info.info.buyCount), wangzheSaoDangCount), info.info.buyMoney, 
					loc.Get("cancel"), null, loc.Get("sure"), 
					delegate() {
						HttpWrapper wrapper = HttpWrapper.instance;
						GenSDKHelper.instance.consume (wrapper.serverDbName, wrapper.serverName, wrapper.PlayerInfo.playerId, wrapper.PlayerInfo.nickName, info.info.buyMoney, "BuyWangZheCount", wrapper.PlayerInfo.gold, 1);
						HttpWrapper.instance.BuyWangZheCount(success => {
							if(success) {	
								WangZhePB latest = HttpWrapper.instance.GetWangZheInfo();
								this.info.info.CopyFrom(latest.info);
								loadValue(info);
								TopWindowContent.instance.UpdateValue();
							}
						}, null);
					});
		}
	}
	
	/// <summary>
	/// Passed to CheckWangZheBuyCount as its callback; it redraws from the stored snapshot.
	/// </summary>
	private void UpdateValue() {
		loadValue (info);
	}

	private void OnCloseBtnClick (GameObject sender)
	{
		ReturnBack (sender);
	}
	
	protected override string groupName {
		get {
			return "WangZhe";
		}
	}
}
