/*
 * Detail window for one XianRenXiaoGuan stage. InitOther binds the labels and objects from
 * container components by fixed index. DoInitShow stores the response, the stage and an update
 * callback, and caches assets. LoadValue then fills the title, remaining count, fight value, drop
 * list and five warrior slots. The button handlers check the time window and remaining count
 * before they sweep on the server, open the formation window, or start a battle. A battle starts
 * through BattleLoading.ResetShow and, once the window has returned back, broadcasts MsgDef.W with
 * the warrior list and stage id.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public sealed class xianrenxiaoguandetailUIManager : UIManager
{
	/// <summary>
	/// The group name passed to ObjectCache.CacheAssets in DoInitShow.
	/// </summary>
	protected override string groupName
	{
		get
		{
			return("XianRenXiaoGuanDetail");
		}
	}
	
	public UILabel title;
	
	public UILabel myFightCapacity;
	
	public UILabel leaveCount;
	
	public DropItemList itemList;
	
	public List<WuJiangItem> wuJiangs;
	
	public GameObject saodang;
	
	public GameObject tiaozhan;
	
	public GameObject zhenrong;
	
	/// <summary>
	/// Set from pars[0] in DoInitShow and read by LoadValue and the sweep, formation and challenge
	/// handlers, so DoInitShow must run first.
	/// </summary>
	private XianRenResp myResp;

	private XianRenXiaoGuan xiaoGuan;
	
	/// <summary>
	/// Must hold a non-null callback, because UpdateValue calls it without a check after a
	/// successful sweep.
	/// </summary>
	private Action onUpdate;

	public GameObject activityObj;

	/// <summary>
	/// Stored from ReceivedItemView's callback and passed back in when the next sweep shows its
	/// rewards.
	/// </summary>
	GameObject viewObj;

	/// <summary>
	/// Binds fields by fixed index. Labels 0 to 2 become title, myFightCapacity and leaveCount.
	/// Object 0 gets the drop list and objects 1 to 5 the five warrior slots. Objects 6 to 9 become
	/// tiaozhan, zhenrong, saodang and activityObj. Reordering the containers breaks this mapping.
	/// </summary>
	protected override void InitOther()
	{
		ShowWindowAni = true;
		BackWindowAni = true;
		ShowShadow = true;
		resetTopWindow = true;
		
		List<UILabel> lbs = GetComponent<UILabelContainer>().labels;
		List<GameObject> objs = GetComponent<GameObjectContainer>().pars;
		title = lbs[0];
		myFightCapacity = lbs[1];
		leaveCount = lbs[2];
		itemList = objs[0].AddComponent<DropItemList>();
		wuJiangs = new List<WuJiangItem>(){
			objs[1].AddComponent<WuJiangItem>(),objs[2].AddComponent<WuJiangItem>(),
			objs[3].AddComponent<WuJiangItem>(),objs[4].AddComponent<WuJiangItem>(),
			objs[5].AddComponent<WuJiangItem>(),
		};
		tiaozhan = objs[6];
		zhenrong = objs[7];
		saodang = objs[8];
		activityObj = objs[9];
	}
	
	/// <summary>
	/// pars must hold a XianRenResp, a XianRenXiaoGuan and an Action, in that order. A wrong type
	/// throws InvalidCastException on the cast.
	/// </summary>
	protected override void DoInitShow (object [] pars, Action onFinished)
	{
		myResp = (XianRenResp)pars[0];
		xiaoGuan = (XianRenXiaoGuan)pars[1];
		onUpdate = (Action)pars[2];

		// LoadValue and onFinished run only inside the callback passed to CacheAssets, which also
		// lists ui_item_drop. onFinished may be null.
		SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, () =>
		                                                     {
			LoadValue();
			if (onFinished != null)
			{
				onFinished();
			}
		}, "ui_item_drop"
		);
	}

	/// <summary>
	/// Repositions the drop list after the base class has shown the window.
	/// </summary>
	protected override void DoShowUI ()
	{
		base.DoShowUI ();
		itemList.Reposition();
	}

	/// <summary>
	/// Fills every widget from myResp and xiaoGuan. UpdateValue runs it again after a sweep.
	/// </summary>
	void LoadValue()
	{
		activityObj.SetActive(SingletonBehaviour<HttpWrapper>.instance.ShowXianRenActivity);

		// The localization key is built from the stage id, e.g. xianrenguanqia_3 for id 3.
		title.text = Localization.instance.Get("xianrenguanqia_" + xiaoGuan.xiaoguanId);
		// The format string receives leaveCount as argument 0 and totalCount as argument 1.
		leaveCount.text = string.Format(Localization.instance.Get("leavecountformat"), myResp.leaveCount, myResp.totalCount);
		myFightCapacity.text = SingletonBehaviour<HttpWrapper>.instance.GetFormationFight(myResp.formation).ToString();
		List<string> items = new List<string>();
		items.AddRange(xiaoGuan.dropItems);
		itemList.UpdateList(items);
		List<string> mine = myResp.formation.wuJiangs;
		// Fills all five slots. The first mine.Count slots show formation warriors, and the rest
		// get empty values with breakLevel -1. With three warriors, for example, slots 3 and 4 are
		// cleared. Warriors past the fifth are not shown.
		for(int i = 0; i < wuJiangs.Count; i++)
		{
			if (i < mine.Count)
			{
				WuJiangBase wj = SingletonBehaviour<HttpWrapper>.instance.GetWuJiang(mine[i]);
				wuJiangs[i].BindValue(wj.name, wj.star, wj.level, wj.breakLevel, true);
			}
			else
			{
				wuJiangs[i].BindValue(string.Empty, 0, 0, -1, true);
			}
		}
		// Sweep needs uses left and a stage id below unlockLevelId. With unlockLevelId 5, stage 4
		// qualifies but stage 5 does not.
		ButtonHelper.SetButtonEnabledOrange(saodang, myResp.leaveCount > 0 && xiaoGuan.xiaoguanId < myResp.unlockLevelId);
		// Challenge needs uses left and at least one warrior in the saved formation.
		ButtonHelper.SetButtonEnabledYellowExt(tiaozhan, myResp.leaveCount > 0 && myResp.formation.wuJiangs.Count > 0);
	}
	
	/// <summary>
	/// Fight callback given to the formation window; obj[0] must be a List&lt;string&gt; of the
	/// chosen warriors. After the BattleLoading reset it returns to the main UI manager's object,
	/// passing 2 while the state is Loading and 0 otherwise. It then broadcasts MsgDef.W with that
	/// list and the stage id.
	/// </summary>
	void OnFormationFight(object[] obj)
	{
		if (CheckStatusHelper.CheckFormationWuJiang((List<string>)obj[0]))
		{
			SingletonBehaviour<BattleLoading>.instance.ResetShow(() =>
			{
				// If this component has been destroyed by the time the callback runs, Unity's
				// overloaded == reports it as null, and only the loading screen is hidden.
				if (this != null && gameObject != null)
				{
					ReturnBack(SingletonBehaviour<UIController>.instance.uiManager.gameObject, (BattleLoading.instance.state == BattleLoading.LoadingState.Loading ? 2 : 0), () =>
					{
						MsgCenterT<int>.instance.Broadcast(MsgDef.W, obj[0], xiaoGuan.xiaoguanId);
					});
				}
				else if (SingletonBehaviour<BattleLoading>.instance != null)
				{
					SingletonBehaviour<BattleLoading>.instance.Hide();
				}
			});
		}
	}
	
	/// <summary>
	/// When timesup is false, this also shows a hint built from the start and end time strings.
	/// </summary>
	bool InTheBattleTime()
	{
		//true代表在时间段内，false而表示不在时间段内
		if (!myResp.timesup)//如果不在时间段内
		{
			SingletonBehaviour<FloatView>.instance.Show(string.Format(Localization.instance.Get("xianrenbattletime"),myResp.startTimeStr,myResp.endTimeStr));
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Falls back to the system-wide unlockXianRenLevel when the response lists no per-stage
	/// levels. Otherwise it reads unlockLevels with the stage id as the index.
	/// </summary>
	int GetUnlockLevel(int levelId)
	{
		if (myResp.unlockLevels.Count == 0)
		{
			return SingletonBehaviour<HttpWrapper>.instance.SysInfo.unlockXianRenLevel;
		}
		return myResp.unlockLevels[levelId];
	}
	
	/// <summary>
	/// Sweeps only when all four checks pass: in time, uses left, player level at least the stage's
	/// unlock level, and stage id below unlockLevelId. Because &amp;&amp; short-circuits,
	/// InTheBattleTime runs first and may show its hint. The locked-stage hint in the else branch
	/// can then appear after it. A too-low player level on its own shows nothing from this method.
	/// </summary>
	void OnSaoDangClick(GameObject sender)
	{
		if (InTheBattleTime() && CheckLeaveCount()
			&& SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.Level >= GetUnlockLevel(xiaoGuan.xiaoguanId)
			&& myResp.unlockLevelId > xiaoGuan.xiaoguanId)
		{
			// Captured before the request is sent and later passed to the reward view.
			var v = SingletonBehaviour<HttpWrapper>.instance.GetAllWuJiangNames();
			SingletonBehaviour<HttpWrapper>.instance.XianRenSaoDang(xiaoGuan.xiaoguanId, delegate(XianRenBattleEndResp resp) {
				if (resp.success) {
					// On success this refreshes this window and the owner through onUpdate, then
					// the top bar.
					UpdateValue ();
					SingletonBehaviour<TopWindowContent>.instance.UpdateValue();
					var rewards = WPUtils.ConvertAll1<BattleDropItem, RewardItem>
							(resp.items, delegate (BattleDropItem item) {
						var reward = new RewardItem();
						reward.itemName = item.name;
						reward.count = item.count;
						return reward;
					});
					// allRewards refers to the same list as rewards, not a copy. Silver is
					// inserted at index 0 so that it is listed first.
					var allRewards = rewards;
					allRewards.Insert(0, new RewardItem {itemName = "money_silver", count = resp.addSilver});
					ReceivedItemView.ShowReceivedItemView(gameObject, viewObj, allRewards, v, (o) => { viewObj = o; }
							, true);
				}
			}, null);
		}
		else if (myResp.unlockLevelId <= xiaoGuan.xiaoguanId)
		{
			SingletonBehaviour<FloatView>.instance.Show(Localization.instance.Get("xianrensandanghint"));
		}
	}
	
	/// <summary>
	/// Opens ui_win_pveformation with the current formation, OnFormationFight as the fight callback
	/// and the localized fight label; the fourth argument is null.
	/// </summary>
	void OnZhenRongClick(GameObject sender)
	{
		if (InTheBattleTime() && CheckLeaveCount())
		{
			Action<object[]> onFight = OnFormationFight;
			ShowWindow(gameObject, "ui_win_pveformation", new object[]{	myResp.formation, 	
				onFight, Localization.instance.Get("fight"), null}, true);
		}
	}
	
	/// <summary>
	/// Fights with the saved formation and returns back from this window's object. OnFormationFight
	/// instead uses the list chosen in the formation window and returns to the main UI manager's
	/// object.
	/// </summary>
	void OnTiaoZhanClick(GameObject sender)
	{
		if (InTheBattleTime() && CheckLeaveCount() && CheckStatusHelper.CheckFormationWuJiang(myResp.formation))
		{
			SingletonBehaviour<BattleLoading>.instance.ResetShow(() =>
			{
				if (this != null && gameObject != null)
				{
					ReturnBack(gameObject, () =>
					{
						MsgCenterT<int>.instance.Broadcast(MsgDef.W, myResp.formation.wuJiangs, xiaoGuan.xiaoguanId);
					});
				}
				else if (SingletonBehaviour<BattleLoading>.instance != null)
				{
					SingletonBehaviour<BattleLoading>.instance.Hide();
				}
			});
		}
	}
	
	bool CheckLeaveCount()
	{
		return CheckStatusHelper.CheckLeaveCount(myResp.leaveCount);
	}
	
	void UpdateValue()
	{
		LoadValue();
		onUpdate();
	}
	
	void OnCloseBtnClick(GameObject sender)
	{
		ReturnBack(gameObject, null);
	}
	
	/// <summary>
	/// A click on the shared shadow background closes this window the same way as the close button.
	/// </summary>
	protected override void DoAfterEnable()
	{
		SingletonBehaviour<Shadow>.instance.BindBackgroundClickAction(OnCloseBtnClick);
	}
}
