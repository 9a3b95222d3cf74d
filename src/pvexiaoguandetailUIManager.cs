/*
 * Detail window for one xiaoguan stage. It shows the stage title, remaining and total attempts,
 * power cost, earned stars, drop items and the five generals of the saved formation. While
 * attempts remain, the user can sweep, fight directly, or open the formation window to fight. At
 * zero attempts, only a gold reset button is shown. Both fight paths report power use to
 * GenSDKHelper, show BattleLoading, close this window, and broadcast message 125 with a list of
 * generals. ChangeValue redraws everything from the stored stage and formation. It is bound to
 * TopWindowContent while the window is active and is also handed to checks and the sweep window as
 * a reload callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public sealed class pvexiaoguandetailUIManager : UIManager
{
	/// <summary>
	/// Message id on MsgCenterT&lt;int&gt; that both fight paths broadcast to start the battle.
	/// </summary>
	private const int battleTypePve = 125;

	public UILabel daguanName;

	public UILabel myFightCapacity;

	public UILabel leaveCount;

	public UILabel power;

	public DropItemList itemList;

	public List<WuJiangItem>	wuJiangs;


	public UIButton saodang ;
	
	public UIButton tiaozhan;


	public UIButton zhenrong ;

	public UIButton reset ;

	public GameObject star1;

	public GameObject star2;

	public GameObject star3;

	public GameObject activityObj;


	protected override string groupName {
		get {
			return "PVEXiaoGuanDetail";
		}
	}

	/// <summary>
	/// Wiring is by index: labels 0, 1, 3 and 5; pars 0 for drops, 1 to 5 for generals, 6 to 8 for
	/// stars and 9 for the activity marker; buttons 0 to 3 for saodang, tiaozhan, zhenrong and
	/// reset. The prefab must keep this order.
	/// </summary>
	protected override void InitOther ()
	{
		ShowWindowAni = true;
		BackWindowAni = true;
		ShowShadow = true;
		resetTopWindow = true;

		List<UILabel> labels = GetComponent<UILabelContainer> ().labels;
		List<GameObject> pars = GetComponent<GameObjectContainer> ().pars;
		List<UIButton> buttons = GetComponent<UIButtonContainer> ().buttons;

		daguanName = labels [0];
		myFightCapacity = labels [1];
		leaveCount = labels [3];
		power = labels [5];

		itemList = pars [0].AddComponent<DropItemList> ();
		wuJiangs = new List<WuJiangItem> ();
		wuJiangs.Add (pars [1].AddComponent<WuJiangItem> ());
		wuJiangs.Add (pars [2].AddComponent<WuJiangItem> ());
		wuJiangs.Add (pars [3].AddComponent<WuJiangItem> ());
		wuJiangs.Add (pars [4].AddComponent<WuJiangItem> ());
		wuJiangs.Add (pars [5].AddComponent<WuJiangItem> ());

		saodang = buttons [0];
		tiaozhan = buttons [1];
		zhenrong = buttons [2];
		reset = buttons [3];

		star1= pars [6];
		star2= pars [7];
		star3= pars [8] ;


		activityObj = pars [9];
	}

	void OnCloseBtnClick (GameObject sender)
	{
		ReturnBack(gameObject);
	}

	protected override void DoAfterEnable ()
	{
		Shadow.instance.BindBackgroundClickAction (OnCloseBtnClick);
	}

	private void LoadValue (XiaoGuan xiaoguan, Formation formation)
	{
		activityObj.SetActive (
			HttpWrapper.instance.ShowPVEActivity);

		// Table keys come from PVEHelper. The xiaoguan key needs both the daguanID and the stage
		// id.
		string daguanKey = PVEHelper.GetDaGuanKey (xiaoguan.daguanID);
		string xiaoguanKey = PVEHelper.GetXiaoGuanKey (xiaoguan.daguanID, xiaoguan.id);

		string daguanTitle = ResTableFullNameWrapper.GetItem ("pve_daguan",
		                                                      daguanKey,
		                                                      "title");

		string xiaoguanTitle = ResTableFullNameWrapper.GetItem ("pve_xiaoguan",
		                                                        xiaoguanKey,
		                                                        "title");

		daguanName.text = string.Format ("{0}", xiaoguanTitle);
		leaveCount.text = string.Format (Localization.instance.Get ("leavecountformat"),
		                                 xiaoguan.leaveCount,
		                                 xiaoguan.totalCount);
		power.text = xiaoguan.power.ToString ();
		
		myFightCapacity.text = HttpWrapper.instance.FormationFight.ToString ();
		
		// A star shows only on a passed stage with at least that many stars. For example, passed
		// with star 2 shows star1 and star2 but hides star3.
		star1.SetActive (xiaoguan.pass && xiaoguan.star >= 1);
		star2.SetActive (xiaoguan.pass && xiaoguan.star >= 2);
		star3.SetActive (xiaoguan.pass && xiaoguan.star >= 3);

		// While attempts remain, the three action buttons show and saodang is enabled only at 3
		// stars. At zero attempts, only reset shows.
		if (xiaoguan.leaveCount >0) {

			reset.gameObject.SetActive (false);
			saodang.gameObject.SetActive (true);
			tiaozhan.gameObject.SetActive (true);
			zhenrong.gameObject.SetActive (true);
			
			ButtonHelper.SetButtonEnabledOrange (saodang, xiaoguan.star >= 3);
		} else {
			reset.gameObject.SetActive (true);
			// Reset is enabled while buyCount is below the current VIP level's pveGuanQiaCount.
			// For example, with a limit of 3, buyCount 2 is enabled and buyCount 3 is not.
			ButtonHelper.SetButtonEnabledOrange (reset, xiaoguan.buyCount < HttpWrapper.instance.SysInfo.CurrentVIPBuyCount.pveGuanQiaCount);
			saodang.gameObject.SetActive (false);
			tiaozhan.gameObject.SetActive (false);
			zhenrong.gameObject.SetActive (false);
		}
		
		itemList.UpdateList (xiaoguan.dropItems);
		
		// Every one of the five slots is rebound. Slots past the formation's size get an empty
		// name, zeros and breakLevel -1.
		for (int i = 0; i < wuJiangs.Count; i++) {
			if (i < formation.wuJiangs.Count) {
				WuJiangBase wuJiang = HttpWrapper.instance.GetWuJiang (formation.wuJiangs [i]);
				
				wuJiangs [i].BindValue (wuJiang.name, wuJiang.star, wuJiang.level, wuJiang.breakLevel, true);
			} else {
				wuJiangs [i].BindValue (string.Empty, 0, 0, -1, true);
			}
		}
	}

	private XiaoGuan xiaoguanData;

	private Formation formation;

	/// <summary>
	/// Expects [0] XiaoGuan and [1] Formation. They are kept in fields because the click handlers
	/// and ChangeValue reuse them. Values load only after "ui_item_drop" is cached.
	/// </summary>
	protected override void DoInitShow (object[] pars, Action onFinished)
	{		
		xiaoguanData = (XiaoGuan)pars [0];
		formation = (Formation)pars [1];

		ObjectCache.instance.CacheAssets (false, groupName, null, () =>{
			LoadValue(xiaoguanData, formation);
			if ( null != onFinished){
				onFinished();
			}
		}, new string[]{ "ui_item_drop" });
	}

	protected override void DoShowUI()
	{
		base.DoShowUI();
		// The drop list is repositioned after the base show step.
		itemList.Reposition ();
	}

	public override void AfterReloadValue ()
	{
		// Any value reload closes this window.
		OnCloseBtnClick (gameObject);
	}

	/// <summary>
	/// Fight callback from the formation window. obj is the array that window builds, holding its
	/// formationWuJiangs. The `this != null` test uses Unity's destroyed-object equality: if this
	/// window was destroyed while loading, only the loading screen is hidden.
	/// </summary>
	private void OnFormationFight (object[] obj)
	{


		GenSDKHelper.instance.useItem (HttpWrapper.instance.serverDbName,
		                               HttpWrapper.instance.serverName,
		                               HttpWrapper.instance.PlayerInfo.playerId,
		                               HttpWrapper.instance.PlayerInfo.nickName,
		                               string.Empty,
		                               "Power",
		                               string.Empty,
		                               xiaoguanData.power);


		BattleLoading.instance.ResetShow (() => {
			if (this != null && gameObject != null) {
				ReturnBack (UIController.instance.uiManager.gameObject, 2, () => {
					MsgCenterT<int>.instance.Broadcast (battleTypePve, obj);
				});
			} else if (BattleLoading.instance != null) {
				BattleLoading.instance.Hide ();
			}
		});
	}

	/// <summary>
	/// The power check must pass first. The parameter order matches
	/// pveformationUIManager.DoInitShow: formation, fight callback, the "fight" label, and a null
	/// filter. With no fifth entry, that window has no formation check, so its fight button depends
	/// on fightVal &gt; 0.
	/// </summary>
	void OnZhenRongClick (GameObject sender)
	{
		if (TopWindowContent.instance.CheckPower(xiaoguanData.power))
		{
			Action<object[]> onFight = OnFormationFight;
		
			string save = Localization.instance.Get ("fight");
		
			ShowWindow (gameObject, "ui_win_pveformation", new object[] {	formation, 
																		onFight, 
																		save, 
																		null}, true);
		}
	}

	/// <summary>
	/// Fights immediately with the saved formation's generals, without opening the formation
	/// window. The broadcast runs after this window has returned.
	/// </summary>
	void OnTiaoZhanClick (GameObject sender)
	{
		if (TopWindowContent.instance.CheckPower(xiaoguanData.power)) {



			GenSDKHelper.instance.useItem (HttpWrapper.instance.serverDbName,
			                               HttpWrapper.instance.serverName,
			                               HttpWrapper.instance.PlayerInfo.playerId,
			                               HttpWrapper.instance.PlayerInfo.nickName,
			                               string.Empty,
			                               "Power",
			                               string.Empty,
			                               xiaoguanData.power);


			BattleLoading.instance.ResetShow (() => {
				if (this != null && gameObject != null) {
					ReturnBack (gameObject, () => {
						MsgCenterT<int>.instance.Broadcast (battleTypePve, new object[] { formation.wuJiangs });
					});
				} else if (BattleLoading.instance != null) {
					BattleLoading.instance.Hide ();
				}
			});
		}
	}

	/// <summary>
	/// Reset is gated by the buy-count check, which gets ChangeValue, and then by the gold check.
	/// The dialog shows the remaining and maximum buys: with a maximum of 3 and buyCount 1, it
	/// shows 2 and 3. On confirm, the gold spend is reported before BuyPVECount runs. Only a
	/// successful purchase redraws the window and the top bar.
	/// </summary>
	void OnResetClick (GameObject sender)
	{
		Localization loc = Localization.instance;
		
		if (CheckStatusHelper.CheckPVEBuyCount (xiaoguanData.buyCount, ChangeValue)) {
			if (TopWindowContent.instance.CheckGold (xiaoguanData.gold)) {
				int buyCountMax = HttpWrapper.instance.SysInfo.CurrentVIPBuyCount.pveGuanQiaCount;

				ShowBuyCountAlertView (loc.Get ("BuyTitle"),
			                           string.Format (loc.Get ("PVEBuyHint"), buyCountMax - xiaoguanData.buyCount, buyCountMax),
			                           xiaoguanData.gold,
			                           loc.Get ("cancel"),
			                           null,
			                           loc.Get ("sure"), () => {
					HttpWrapper wrapper = HttpWrapper.instance;
					GenSDKHelper.instance.consume (wrapper.serverDbName,
					                               wrapper.serverName,
					                               wrapper.PlayerInfo.playerId,
					                               wrapper.PlayerInfo.nickName,
					                               xiaoguanData.gold,
					                               string.Format ("BuyPVECount_{0}_{1}", xiaoguanData.daguanID, xiaoguanData.id),
					                               wrapper.PlayerInfo.gold,
					                               1);


					HttpWrapper.instance.BuyPVECount (xiaoguanData.daguanID, xiaoguanData.id, (success) => {
						if (success) {
							LoadValue (xiaoguanData, formation);
							
							TopWindowContent.instance.UpdateValue ();
						}
					}, null);
				}, false, "ui_com_yuanbao1");
			}
		}
	}

	/// <summary>
	/// Sweeping needs enough power, three stars and a passing saodangling check for a count of 1.
	/// The sweep window gets ESaodangType.pve, the stage data and ChangeValue, so it can refresh
	/// this window.
	/// </summary>
	void OnSaoDangClick (GameObject sender)
	{

		if (TopWindowContent.instance.CheckPower (xiaoguanData.power) && 
			CheckStatusHelper.CheckThreeStar (xiaoguanData.star) && 
			CheckStatusHelper.CheckSaodangling (ChangeValue, 1)) {
				Action onReload = ChangeValue;
				ShowWindow (sender, "ui_win_saodang", new object[]{ ESaodangType.pve, xiaoguanData, onReload }, true);
		}
	}

	private void ChangeValue ()
	{
		LoadValue (xiaoguanData, formation);
	}

	/// <summary>
	/// ChangeValue is bound on enable, and DeActive passes null; the two calls form a pair.
	/// </summary>
	protected override void DoEnable ()
	{
		base.DoEnable ();
		TopWindowContent.instance.BindUpdateOther (ChangeValue);
	}

	protected override void DeActive ()
	{
		base.DeActive ();
		TopWindowContent.instance.BindUpdateOther (null);
	}
}
