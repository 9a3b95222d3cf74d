/*
 * PVP ladder window. InitOther maps container widgets and adds a rank list and five hero slots to
 * child objects. On first show it attaches the PVP bottom bar. InitValue then fetches PVP info to
 * fill rank, formation power, remaining challenges and hero slots, and afterwards fetches the
 * ladder, caches the rank item asset and fills the rank list. Button handlers open record, detail,
 * store, reward and formation windows, or buy challenges and reset the cooldown, re-rendering from
 * pvpInfo after the server succeeds. DoEnable subscribes to opponent messages, binds the top bar
 * refresh and starts the countdown coroutine; DoDisable and DeActive undo these.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public sealed class pvpUIManager : BaseUIManager
{
	/// <summary>
	/// Message id under which SetOppInfo is subscribed in DoEnable and unsubscribed in DoDisable;
	/// senders must use the same id.
	/// </summary>
	public const int Notify_PVPBattle = 28;
	
	public UILabel rank;
	
	public UILabel unRank;
	
	public UI3DFX rankFX;
	
	public UILabel fight;

	public UILabel leaveCount;

	public GameObject leaveCountLayout;
	
	public UIButton buyBtn;

	public PVPLadderRankList rankList;
	
	public UIButton opponentBtn;

	public List<PVPWuJiangItem> wuJiangs;

	public UILabel LeaveTimeLabel;
	
	private PVPLadderResp initInfo;

	/// <summary>
	/// Set in the GetPVPInfo callback of InitValue and read by LoadValue, ShowTime and the click
	/// handlers.
	/// </summary>
	private PVPInfo pvpInfo;

	private PlayerBaseInfo oppInfo;

	private GameObject background;
	
	protected override string groupName
	{
		get
		{
			return "PVPLadder";
		}
	}
	
	protected override void InitOther()
	{
		base.InitOther();
		resetTopWindow = false;
		List<UILabel> labels = this.GetComponent<UILabelContainer>().labels;
		List<UI3DFX> uis = this.GetComponent<UI3DFxContainer>().ui3dFx;
		List<UIButton> buttons = this.GetComponent<UIButtonContainer>().buttons;
        List<GameObject> pars = this.GetComponent<GameObjectContainer>().pars;
		this.rank = labels[0];
		this.unRank = labels[1];
		this.rankFX = uis[1];
		this.fight = labels[2];
		this.leaveCount = labels[3];
        this.LeaveTimeLabel = labels[5];
		this.leaveCountLayout = pars[4];
		this.buyBtn = buttons[0];
		this.rankList = pars[5].AddComponent<PVPLadderRankList>();
		this.opponentBtn = buttons[1];
		this.wuJiangs = new List<PVPWuJiangItem>();
		// Five hero slots; LoadValue fills as many as the formation holds and blanks the rest.
		this.wuJiangs.Add(pars[6].AddComponent<PVPWuJiangItem>());
		this.wuJiangs.Add(pars[7].AddComponent<PVPWuJiangItem>());
		this.wuJiangs.Add(pars[8].AddComponent<PVPWuJiangItem>());
		this.wuJiangs.Add(pars[9].AddComponent<PVPWuJiangItem>());
		this.wuJiangs.Add(pars[10].AddComponent<PVPWuJiangItem>());
		rankList.OnDetailClick = new Action<RankPlayerInfo>(OnRankItemDetailClick);
        // InitValue moves this object to After3DUILayer once PVP info arrives.
        this.background = transform.FindChild("background").gameObject;

        hideTopWindow = true;
	}
	
	private void CheckAssets(List<string> assets)
	{
		AddAsset(assets, "ui_item_pvpladderrank");
	}
	
	private void LoadValue(PVPInfo info)
	{
		// A rank of 0 or below counts as unranked, so the unRank label replaces the number.
		if (info.rank <= 0)
		{
			this.unRank.gameObject.SetActive(true);
			this.rank.gameObject.SetActive(false);
		}
		else
		{
			this.unRank.gameObject.SetActive(false);
			this.rank.gameObject.SetActive(true);
			this.rank.text = info.rank.ToString();
		}
		this.fight.text = SingletonBehaviour<HttpWrapper>.instance.GetFormationFight(SingletonBehaviour<HttpWrapper>.instance.PVPBattleFormation).ToString();
        // With challenges left only the opponent button shows. Otherwise only the buy button
        // shows, enabled while buyCount is below the VIP pvpCount: bought 2 with a limit of 3
        // keeps it enabled, and bought 3 disables it. A negative leaveCount is set to 0 on the
        // shared pvpInfo before it is displayed.
        if (info.leaveCount > 0)
		{
			this.buyBtn.gameObject.SetActive(false);
			this.opponentBtn.gameObject.SetActive(true);
			ButtonHelper.SetButtonEnabledOrange(this.opponentBtn, true, false);
		}
		else
		{
            info.leaveCount = 0;
            this.buyBtn.gameObject.SetActive(true);
			this.opponentBtn.gameObject.SetActive(false);
			ButtonHelper.SetButtonEnabledOrange(this.buyBtn, info.buyCount < SingletonBehaviour<HttpWrapper>.instance.SysInfo.CurrentVIPBuyCount.pvpCount, true);
		}

		this.leaveCount.text = string.Format(Localization.instance.Get("leavecountformat"), info.leaveCount, info.totalCount);
		// Slot i shows formation hero i, looked up by id; slots past the formation's end get an
		// empty name and breakLevel -1, so BindValue clears them.
		for (var i = 0; i < this.wuJiangs.Count; i++)
		{
			if (i < info.formation.wuJiangs.Count)
			{
				WuJiangBase wuJiang = SingletonBehaviour<HttpWrapper>.instance.GetWuJiang(info.formation.wuJiangs[i]);
				this.wuJiangs[i].BindValue(wuJiang.name, wuJiang.star, wuJiang.level, wuJiang.breakLevel);
			}
			else
			{
				this.wuJiangs[i].BindValue(string.Empty, 0, 0, -1);
			}
		}
	}
	/// <summary>
	/// Shows the cooldown once a second while nextFightTime, in milliseconds, is positive: 90000
	/// gives a TimeSpan of 00:01:30, which is parsed as a time and formatted as "01:30". The loop
	/// only reads nextFightTime, so it ends when that value has been set to zero or less elsewhere;
	/// the label is then cleared and the hint reloaded.
	/// </summary>
	IEnumerator ShowTime()
	{
		while(pvpInfo.nextFightTime > 0)
		{
            TimeSpan ts = TimeSpan.FromMilliseconds(pvpInfo.nextFightTime);
            LeaveTimeLabel.text = String.Format(Localization.instance.Get("pvpnextfighttime"), Convert.ToDateTime(ts.ToString()).ToString("mm:ss"));
            yield return new WaitForSeconds(1);
		}
        if (pvpInfo.nextFightTime <= 0)
        {
            LeaveTimeLabel.text = string.Empty;
            LoadHint();
        }
	}
	
	private void LoadRankList(PVPLadderResp info)
	{
		this.rankList.UpdateList(info.first20, 0);
		this.rankList.Reposition();
	}
	
	protected override void DoShowUI()
	{
        base.DoShowUI();
        if (!this.rankFX.IsPlaying)
        {
            this.rankFX.Play(null);
        }
	}
	
	protected override void DoInitShow(object[] pars, Action onFinished)
	{
		// The bottom bar is parented under the first UIPanel found among the children.
		PVPBottomView.Show(this.gameObject.GetComponentInChildren<UIPanel>().gameObject, EPVPType.PVP);
		this.InitValue(onFinished);
	}
	public override void AfterReloadValue ()
	{
		// Refetches everything without a completion callback.
		this.InitValue(null);
	}
	
	private void InitValue(Action onFinished)
	{
		SingletonBehaviour<HttpWrapper>.instance.GetPVPInfo(delegate(PVPInfo info)
		{
			// pvpInfo must be stored before LoadHint and LoadValue read it.
			this.pvpInfo = info;
			this.LoadHint();
			this.LoadValue(this.pvpInfo);
			if (onFinished != null)
			{
				// onFinished fires once the player's own values are shown, before the ladder
				// request; the rank list is filled later.
				onFinished();
			}
			LocalUtils.Utils.SetLayer(background, LayerManager.After3DUILayer);
            // The rank list is filled only after both the ladder reply and the caching of the rank
            // item asset have finished.
            SingletonBehaviour<HttpWrapper>.instance.InitPVPLadder(10, delegate(PVPLadderResp resp)
            {
                this.initInfo = resp;
                List<string> assets = new List<string>();
                this.CheckAssets(assets);
                SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, this.groupName, null, delegate()
                {
                    this.LoadRankList(this.initInfo);
                }, assets.ToArray());
            }, null);
		}, null);
	}
	
	public override void doHide()
	{
		base.doHide();
	}
	
	public override void doUnhide()
	{
		base.doUnhide();
	}
	
	protected override void DoEnable()
	{
		base.DoEnable();
		// Reactivates the window if a detail window's callback had deactivated it, then lets
		// Reshow refresh it.
		if (!this.gameObject.activeSelf)
		{
			this.gameObject.SetActive(true);
			MarkChangedHelper.Reshow(this.gameObject);
		}
		MsgCenterT<int>.instance.Subscribe(Notify_PVPBattle, this.SetOppInfo);
        SingletonBehaviour<AudioManager>.instance.PlayBg("music_main", true, 2f, 1f);
		// A top bar refresh calls UpdateValue, which re-renders from the cached pvpInfo without a
		// server call; DeActive unbinds it.
		SingletonBehaviour<TopWindowContent>.instance.BindUpdateOther(new Action(this.UpdateValue));
        // Started by name, so that StopCoroutine("ShowTime") in DeActive can stop it.
        StartCoroutine("ShowTime");
	}
	
	protected override void DeActive()
	{
		SingletonBehaviour<TopWindowContent>.instance.BindUpdateOther(null);
        StopCoroutine("ShowTime");
	}
	
	private void UpdateValue()
	{
		this.LoadValue(this.pvpInfo);
	}
	
	protected override void DoDisable()
	{
		base.DoDisable();
		MsgCenterT<int>.instance.Unsubscribe(Notify_PVPBattle, this.SetOppInfo);
	}
	
	private void SetOppInfo(object obj)
	{
		// The as cast leaves oppInfo null for any payload that is not a PlayerBaseInfo.
		this.oppInfo = (obj as PlayerBaseInfo);
	}
	
	private void OnFightRecordClick(GameObject sender)
	{
		// Fetches 20 fight records and opens the record window with them, a true flag and
		// OnPVPRecordClick as the callback for viewing one record.
		SingletonBehaviour<HttpWrapper>.instance.InitPVPFightRecord(20, delegate(PVPFightRecordResp resp)
		{
			Action<FightRecord> lookRecord = new Action<FightRecord>(this.OnPVPRecordClick);
			ShowWindow(this.gameObject, "ui_win_fightrecord", new object[]
			{
				resp,
				true,
				lookRecord
			}, true, null);
		}, null);
	}
	
	private void OnPVPRecordClick(FightRecord record)
	{
		// An opponent with no heroes loaded is first fetched with RankPlayerDetail and merged in
		// with UpdatePlayerInfo, so the detail window receives full data; OnRankItemDetailClick
		// follows the same pattern.
		if (record.oppInfo.wuJiangs.Count == 0)
		{
			SingletonBehaviour<HttpWrapper>.instance.RankPlayerDetail(1, record.oppInfo.playerID, delegate(RankPlayerDetailResp resp)
			{
				record.oppInfo.UpdatePlayerInfo(resp);
				this.ShowRecord(record);
			}, null);
		}
		else
		{
			this.ShowRecord(record);
		}
	}
	
	private void ShowRecord(FightRecord record)
	{
		// A record that was lost, not started by the player and not yet revenged opens the
		// hostility detail window with pvpInfo; every other record opens the plain player detail.
		// Both hide this window once shown.
		if (!record.win && !record.myChanllenge && !record.revenged)
		{
			SingletonBehaviour<UIController>.instance.ShowWindowWithOthersHide(SingletonBehaviour<UIController>.instance.uiManager.gameObject, "ui_win_pvphostilitydetail", new object[]
			{
				record.oppInfo,
				this.pvpInfo
			}, true, delegate
			{
				this.gameObject.SetActive(false);
			});
		}
		else
		{
			SingletonBehaviour<UIController>.instance.ShowWindowWithOthersHide(SingletonBehaviour<UIController>.instance.uiManager.gameObject, "ui_win_playerdetail", new object[]
			{
				record.oppInfo
			}, true, delegate
			{
				this.gameObject.SetActive(false);
			});
		}
	}
	
	private void OnRankItemDetailClick(RankPlayerInfo player)
	{
		if (player.playerBaseInfo.wuJiangs.Count == 0)
		{
			SingletonBehaviour<HttpWrapper>.instance.RankPlayerDetail(1, player.playerBaseInfo.playerID, delegate(RankPlayerDetailResp resp)
			{
				player.playerBaseInfo.UpdatePlayerInfo(resp);
				this.ShowWindowWithOthersHide(this.gameObject, "ui_win_playerdetail", new object[]
				{
					player.playerBaseInfo
				}, true, delegate
				{
					this.gameObject.SetActive(false);
				});
			}, null);
		}
		else
		{
			this.ShowWindowWithOthersHide(this.gameObject, "ui_win_playerdetail", new object[]
			{
				player.playerBaseInfo
			}, true, delegate
			{
				this.gameObject.SetActive(false);
			});
		}
	}
	
	private void OnBuyClick(GameObject sender)
	{
		// Buying needs a purchase left (CheckPVPBuyCount, given UpdateValue as a refresh) and
		// enough gold for buyMoney. The prompt shows purchases left as limit minus bought, so a
		// limit of 5 with 2 bought shows 3 of 5.
		if (CheckStatusHelper.CheckPVPBuyCount(pvpInfo.buyCount, new Action(this.UpdateValue))
		    && SingletonBehaviour<TopWindowContent>.instance.CheckGold(pvpInfo.buyMoney))
		{
			Localization lo = Localization.instance;
			int allPvpCount = SingletonBehaviour<HttpWrapper>.instance.SysInfo.CurrentVIPBuyCount.pvpCount;
			{
				this.ShowBuyCountAlertView(lo.Get("BuyTitle"),
		                           string.Format(lo.Get("PVPBuyHint"), allPvpCount - pvpInfo.buyCount, 
		                                         allPvpCount),
		                           pvpInfo.buyMoney, 
		                           lo.Get("cancel"), null, lo.Get("sure"),
				                           delegate
				{
					HttpWrapper hw = SingletonBehaviour<HttpWrapper>.instance;
					// On confirm, the spend is reported through consume before BuyPvpCount is
					// sent; on success the view and top bar are refreshed.
					SingletonBehaviour<GenSDKHelper>.instance.consume(hw.serverDbName, hw.serverName, hw.PlayerInfo.playerId, hw.PlayerInfo.nickName, pvpInfo.buyMoney, "BuyPVPCount", hw.PlayerInfo.gold, 1);
					SingletonBehaviour<HttpWrapper>.instance.BuyPvpCount(delegate(bool success)
					{
						if (success)
						{
							LoadValue(this.pvpInfo);
							SingletonBehaviour<TopWindowContent>.instance.UpdateValue();
						}
					}, null);
				}, false, "ui_com_yuanbao1");
			}
		}
	}
	
	private void OnOpponentClick(GameObject sender)
	{
		Localization lo = Localization.instance;
		// A challenge needs a formation with at least one hero.
		if (pvpInfo.formation.wuJiangs.Count == 0)
		{
			SingletonBehaviour<FloatView>.instance.Show(lo.Get("pvpcheckformation"), 2f, 0.5f);
			return;
		}
		// During a cooldown the player may pay resetCDMoney: with too little gold, confirming
		// leads to AddGold; otherwise confirming reports the spend and calls PVPResetCD. With no
		// cooldown, the opponent window opens with a null first argument and pvpInfo.
		if (pvpInfo.nextFightTime > 0)
		{
			if (SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.gold < pvpInfo.resetCDMoney)
			{
				this.ShowAlertView(lo.Get("BuyTitle"), string.Format(lo.Get("PVPResetMoneyNotEnough"), pvpInfo.resetCDMoney),
				                   lo.Get("cancel"), null, lo.Get("sure"), 
				                   delegate
				{
					SingletonBehaviour<TopWindowContent>.instance.AddGold(this.gameObject);
				}, false);
			}
			else
			{
				this.ShowBuyCountAlertView(lo.Get("BuyTitle"), lo.Get("PVPBuyCDHint"),pvpInfo.resetCDMoney, lo.Get("cancel"), null, lo.Get("sure"), 
				                   delegate
				{
					HttpWrapper hw = SingletonBehaviour<HttpWrapper>.instance;
					SingletonBehaviour<GenSDKHelper>.instance.consume(hw.serverDbName, hw.serverName, hw.PlayerInfo.playerId, hw.PlayerInfo.nickName, pvpInfo.resetCDMoney, "ResetPVPCD", hw.PlayerInfo.gold, 1);
					SingletonBehaviour<HttpWrapper>.instance.PVPResetCD(delegate(bool success)
					{
						if (success)
						{
							LoadValue(this.pvpInfo);
							SingletonBehaviour<TopWindowContent>.instance.UpdateValue();
						}
					}, null);
				}, false, "ui_com_yuanbao1");
			}
		}
		else
		{
			this.ShowWindowWithOthersHide(this.gameObject, "ui_win_pvpdetail", new object[]
			{
				null,
				this.pvpInfo
			}, true, delegate
			{
				this.gameObject.SetActive(false);
			});
		}
	}

	private void OnRewardClick(GameObject sender)
	{
        // Reward data is read directly from HttpWrapper, with no request callback.
        CheckRewardResp resp = SingletonBehaviour<HttpWrapper>.instance.GetPVPReward();
        ShowWindow(gameObject, "ui_win_rankreward", new object[] { resp }, true, null);
	}
	
	private void OnstoreClick(GameObject sender)
	{
		// Opens the store with the "jjc" argument, parented to the clicked button.
		this.ShowWindowWithOthersHide(sender, "ui_win_store", new object[]
		{
			"jjc"
		}, true, null);
	}
	
	private void OnChangeFormationClick(GameObject sender)
	{
		Action<object[]> changeFormation = new Action<object[]>(this.ChangeFormation);
		string confirmLocKey = Localization.instance.Get("sure");
		Formation f = SingletonBehaviour<HttpWrapper>.instance.PVPBattleFormation;
        // The formation window receives the current PVP formation, ChangeFormation as its confirm
        // callback and the localized "sure" text.
        ShowWindow(base.gameObject, "ui_win_pveformation", new object[] { f, changeFormation, confirmLocKey, null }, true, null); 
    }
	
	private void ChangeFormation(object[] obj)
	{
		// Steps back one window first, then sends the hero id list from obj[0] and re-renders from
		// pvpInfo when the server answers.
		this.ReturnBack(SingletonBehaviour<UIController>.instance.uiManager.gameObject, 1, delegate
		{
			SingletonBehaviour<HttpWrapper>.instance.PVPChangeFormation((List<string>)obj[0], delegate
			{
				this.LoadValue(this.pvpInfo);
			}, null);
		});
	}
}
