/*
 * Runs the AlwaysAttack screen. DoInitShow requests init data, caches the assets it needs, then
 * calls LoadValue to build and place one stage item per entry and set the fight and restart
 * buttons. DoShowUI scrolls the view toward the current stage. Click handlers open the detail,
 * formation, sweep-result, store and rule windows, and they redraw through LoadValue after a
 * successful request. The stored initResp and the items list are shared by all of these, so
 * initResp must be set before LoadValue, DoShowUI or any click handler runs.
 */
using System.Collections.Generic;
using UnityEngine;
using LocalUtils;
using System;
using System.Linq;

public sealed class alwaysattackUIManager : UIManager
{
    protected override string groupName
    {
        get { return "AlwaysAttack"; }
    }

    public UILabel leaveCount;
    public UIButton fightBtn;
    public UIButton restartBtn;
	public UILabel fightLabel;
	
	public UIScrollView scroll;
	public UIGrid grid;
	public GameObject daGuanRoot;
	
	/// <summary>
	/// Latest server response. DoInitShow and AfterReloadValue replace it; every other method reads
	/// it.
	/// </summary>
	AlwaysAttackInitResp initResp;
    GameObject ruleObj;
	
    /// <summary>
    /// Holds one entry per child of daGuanRoot, in child order. LoadValue rebuilds it, and DoShowUI
    /// indexes it by the current stage id.
    /// </summary>
    readonly List<AlwaysAttackDaGuanPropItem> items = new List<AlwaysAttackDaGuanPropItem>();
	
    protected override void InitOther()
    {
        resetTopWindow = true;
		
		// The container slots are read by position, so each index below must match the order set
		// up in the prefab.
		var labels = GetComponent<UILabelContainer>().labels;
		var pars = GetComponent<GameObjectContainer>().pars;
		var buttons = GetComponent<UIButtonContainer>().buttons;
		var grids = GetComponent<UIGridContainer>().grids;
		
        leaveCount = labels[0];
        fightBtn = buttons[0];
        restartBtn = buttons[1];
		fightLabel = labels[1];
		
        scroll = pars[0].GetComponent<UIScrollView>();
        // Dragging refreshes every stage item.
        scroll.onDrag = onDrag;
        grid = grids[0];
		daGuanRoot = pars[1];
    }
	
    void onDrag()
    {
        for (int i = 0; i < items.Count; i++)
        {
            items[i].onDragRefresh();
        }
    }
	
    void LoadValue(AlwaysAttackInitResp initResp)
    {
        var info = initResp.alwaysAttackInfo;
		
		int max = SingletonBehaviour<HttpWrapper>.instance.SysInfo.CurrentVIPLevelInfo.alwaysAttackCount;
        // The format receives remaining and maximum: with max 5 and todayCount 2 it gets 3 and 5.
        leaveCount.text = string.Format(Localization.instance.Get("leavecountformat"), max - info.todayCount, max);
		
        items.Clear();
		
        var cache = SingletonBehaviour<ObjectCache>.instance;
            
        // Creates only the missing children. With 3 existing children and 5 stages it makes 2.
        // Surplus children are never removed, so they stay in items but are not rebound below.
        for (int i = daGuanRoot.transform.childCount; i < initResp.daguans.Count; i++)
        {
            var newPropObj = cache.CreateObject("ui_item_alwaysattackdaguan", false) as GameObject;
            newPropObj.MakeRelation(daGuanRoot, false);
            newPropObj.SetActive(true);
        }
		
        for (int i = 0; i < daGuanRoot.transform.childCount; i++)
        {
            var child = daGuanRoot.transform.GetChild(i).gameObject;
            items.Add(child.GetComponent<AlwaysAttackDaGuanPropItem>() ?? child.AddComponent<AlwaysAttackDaGuanPropItem>());
        }
		
		for (int i = 0; i < initResp.daguans.Count; i++)
		{
			var item = initResp.daguans[i];
			// Each stage's x and y come from the alwaysAttack table row for its id.
			float x = ResTableFullNameWrapper.GetIntItem("alwaysAttack", "AlwaysAttack_" + item.id.ToString(), "x");
			float y = ResTableFullNameWrapper.GetIntItem("alwaysAttack", "AlwaysAttack_" + item.id.ToString(), "y");
			items[i].transform.localPosition = new Vector3(x, y, 0);
			items[i].BindValue(item, OnDaGuanDetail, info.currentDaGuan);
		}
		
		
		var localization = Localization.instance;
        // CanSaoDang is checked first, so it wins when CanFight is also true.
        if (info.CanSaoDang)
        { 
            fightLabel.text = localization.Get("saodang");
            ButtonHelper.SetButtonEnabledYellowExt(fightBtn, true, false);
        }
        else if (info.CanFight)
        { 
            fightLabel.text = localization.Get("tiaozhan");
            ButtonHelper.SetButtonEnabledYellowExt(fightBtn, true, false);
        }
        else
        {
            // When neither action is allowed, status 2 shows the passed label. Any other status
            // keeps the challenge label, and in both cases the button is disabled.
            if (info.status == 2)
            {
                fightLabel.text = localization.Get("passed");
            }
            else
            {
                fightLabel.text = localization.Get("tiaozhan");
            }
            ButtonHelper.SetButtonEnabledYellowExt(fightBtn, false, false);
        }
		ButtonHelper.SetButtonEnabledOrange(restartBtn, info.CanRestart, false);
    }
	
    void OnDaGuanDetail(AlwaysAttackDaGuanItem data)
    {
		var info = initResp.alwaysAttackInfo;
		
		// Stages after the current one open nothing. Only the current stage can be fought from the
		// detail window.
		if (data.id > info.currentDaGuan)
		{
			return;
		}
		
		bool canFight = data.id == info.currentDaGuan && (info.CanFight || info.CanSaoDang);
		
		Action<object[]> doFight = DoFormationFight;
		// The detail window gets the stage data, whether it can be fought, the fight callback and
		// the total stage count.
		ShowWindow(gameObject, "ui_win_alwaysattackdaguandetail", new object[] { data, canFight, doFight, initResp.daguans.Count }, true);
    }
	
    void CheckAssets(List<string> assets, AlwaysAttackInitResp initResp)
    {
        AddAsset(assets, "ui_item_alwaysattackdaguan");
        AddAsset(assets, new[] { "ui_win_receiveditemview", "ui_item_receiveditem" });
        AddAsset(assets, "ui_win_rule");
    }
	
    protected override void DoInitShow(object[] pars, Action onFinished)
    {
        SingletonBehaviour<HttpWrapper>.instance.InitAlwaysAttack(resp =>
        {
            initResp = resp;
			
			var assets = new List<string>();
            CheckAssets(assets, initResp);
			// LoadValue and onFinished run only after the assets are cached, so the stage item
			// prefab exists before LoadValue creates copies of it.
			SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, () =>
			{
				var allPanel = gameObject.GetComponentInChildren<UIPanel>();
				HuoDongBottomView.Show(allPanel.gameObject, EHuoDongType.AlwaysAttack);
				LoadValue(initResp);
				onFinished();
				RuleDialogView.ShowRuleDialogView(gameObject, ERuleDialogType.GCBZ);
			}, assets.ToArray());
        }, null);
    }
	
	public override void AfterReloadValue()
	{
		// Fetches fresh data and redraws without caching assets again.
		SingletonBehaviour<HttpWrapper>.instance.InitAlwaysAttack(delegate(AlwaysAttackInitResp resp)
		{
			initResp = resp;
			LoadValue(initResp);
		}, null);
	}
	
	protected override void DoShowUI()
	{
		base.DoShowUI();
		scroll.ResetPosition();
        grid.Reposition();
		
		var info = initResp.alwaysAttackInfo;
		// This reduces to -(x + 580) and is clamped to [-575, 0]. For x = 0 the result is -580,
		// clamped to -575. For x = -300 it is -280. For x = -700 it is 120, clamped to 0.
		float moveDis = -(685f + items[info.currentDaGuan].transform.localPosition.x - 105);
		if (moveDis > 0)
		{
			moveDis = 0;
		}
		else if (moveDis < -575)
		{
			moveDis = -575;
		}
		scroll.MoveRelative(new Vector3(moveDis, 0, 0));
		
		// Refreshes the items after the scroll moves, the same as after a drag.
		onDrag();
	}
	
    protected override void DoEnable()
    {
        base.DoEnable();
        SingletonBehaviour<AudioManager>.instance.PlayBg("music_main");
    }
	
    void DoFight(List<String> wuJiangs)
    {
        var req = new AlwaysAttackBattleReq();
        req.wuJiangs = wuJiangs;
        TransTo(SingletonBehaviour<UIController>.instance.uiManager.gameObject, "ui_win_BattleTemp", new object[]{req, true});
    }
	
	void DoFormationFight(object[] pars)
	{
        // pars[0] is the list of chosen names and pars[1] is the level count passed to ReturnBack.
        int backLevel = (int)pars[1];
        SingletonBehaviour<BattleLoading>.instance.ResetShow(() =>
		{
            // Unity's overloaded null check detects a destroyed manager. In that case the loading
            // screen is hidden instead of returning back and starting the battle.
            if(this != null && gameObject != null)
				ReturnBack(SingletonBehaviour<UIController>.instance.uiManager.gameObject, backLevel, ()=>DoFight((List<String>)pars[0]));
            else if (SingletonBehaviour<BattleLoading>.instance != null)
                SingletonBehaviour<BattleLoading>.instance.Hide();
		});
	}
	
    void OnFightClick(GameObject sender)
    {
		var info = initResp.alwaysAttackInfo;
		
        if (info.CanSaoDang)
        {
            // The names are read before the sweep request and passed along to the result window.
            var allWuJiangNames = SingletonBehaviour<HttpWrapper>.instance.GetAllWuJiangNames();
            SingletonBehaviour<HttpWrapper>.instance.AlwaysAttackSaoDang(resp =>
            {
                if (resp.success)
                {
                    // Redraws from the stored initResp; no new init request is made here.
                    LoadValue(initResp);
					SingletonBehaviour<TopWindowContent>.instance.UpdateValue();
					ShowWindow(gameObject, "ui_win_alwaysattacksaodang", new object[]{resp, allWuJiangNames});
                }
            }, null);
        }
		else if (info.CanFight)
		{
			Action<object[]> doFight = DoFormationFight;
			ShowWindow(gameObject, "ui_win_alwaysAttackformation", new object[] { doFight, 1 });
		}
    }

    List<RewardItem> getRewardItems(AlwaysAttackSaoDangResp resp)
    {
		List<RewardItem> rewardItems = new List<RewardItem>();
		foreach (var dropItem in resp.rewardItems)
		{
			rewardItems.Add(new RewardItem { itemName = dropItem.name, count = dropItem.count });
		}
		
        SortList(rewardItems);
		
		return rewardItems;
    }
	
    void SortList(List<RewardItem> rewardItems)
    {
        // Names starting with "money_" come first and are ordered among themselves by ordinal
        // comparison. Other items follow, with the higher DropColor first and then the higher
        // count first. For example, two items of equal color with counts 3 and 7 sort as 7, then
        // 3.
        rewardItems.Sort((x, y) =>
        {
            if (x.itemName.StartsWith("money_") && y.itemName.StartsWith("money_"))
                return String.Compare(x.itemName, y.itemName, StringComparison.Ordinal);
            if (x.itemName.StartsWith("money_") && !y.itemName.StartsWith("money_"))
                return -1;
            if (!x.itemName.StartsWith("money_") && y.itemName.StartsWith("money_"))
                return 1;
			
            int xColor = DropHelper.DropColor(x.itemName);
            int yColor = DropHelper.DropColor(y.itemName);
			
            int color = yColor.CompareTo(xColor);
            if (color != 0)
                return yColor.CompareTo(xColor);
			
            return y.count.CompareTo(x.count);
        });
    }
	
    void OnRestartClick(GameObject sender)
    {
        // Restart asks for confirmation first. It redraws and updates the top window only when the
        // request reports success.
        if (initResp.alwaysAttackInfo.CanRestart)
        {
			var localization = Localization.instance;
			ShowAlertView(localization.Get("tip"), localization.Get("alwaysAttackRestart"), localization.Get("cancel"), null, localization.Get("sure"), () =>
			{
				SingletonBehaviour<HttpWrapper>.instance.AlwaysAttackRestart(success =>
				{
					if (success)
					{
						LoadValue(initResp);
						SingletonBehaviour<TopWindowContent>.instance.UpdateValue();
					}
				}, null);
			});
        }
    }

	void OnstoreClick(GameObject sender)
	{
		TransTo(sender, "ui_win_store", new object[]{"gcbz"});
	}

    void OnRulerClick(GameObject sender)
    {
        // The callback stores the rule object that was created, so later clicks pass it back for
        // reuse.
        RuleView.ShowRuleView(gameObject, ruleObj, ERuleType.GCBZ, o =>
        {
            ruleObj = o;
        });
    }

    void OnRulerCloseBtnClick(GameObject sender)
    {
        // Hides the rule object that OnRulerClick stored.
        ruleObj.SetActive(false);
    }

    void OnRulerStretchClick(GameObject sender)
    {
        // Stretch closes the rule view the same way the close button does.
        OnRulerCloseBtnClick(sender);
    }

    void OnCloseBtnClick(GameObject sender)
    {
        ReturnBack(sender);
    }

    bool ShowHint(GameObject obj)
    {
        // Returns true when the rule dialog child is absent or inactive.
        var win = gameObject.transform.Find("ui_win_ruledialog");
        return win == null || win.gameObject.activeSelf == false;
    }
}
