/*
 * Detail window for one xiaoguan. DoInitShow expects the daguan info, the xiaoguan info and a
 * refresh callback, fetches that daguan's formation, and caches the drop asset. LoadValue then
 * fills the stars, title, remaining count, formation fight value, drops, the five wuJiang slots
 * and the button states. The challenge and formation buttons start a fight, and the sweep button
 * opens the sweep window. After a sweep, ChangeValue reloads the view and notifies the caller.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public sealed class qunxiongxiaoguandetailUIManager : UIManager
{
	public UILabel daguanName;
	public UILabel myFightCapacity;
	public UILabel leaveCount;
	public DropItemList itemList;
	public List<WuJiangItem> wuJiangs;
	public UIButton saodang;
	public UIButton tiaozhan;
	public UIButton zhenrong;

	private GameObject star1;
	private GameObject star2;
	private GameObject star3;
	private QunXiongDaGuanInfo daGuan;
	private QunXiongXiaoGuanInfo xiaoGuan;
	private Formation formation;
	private System.Action onUpdate;

	protected override string groupName
	{
		get
		{
			return "QunXiongXiaoGuanDetail";
		}
	}

	/// <summary>
	/// labels[2] is not used. Every index must match the order of the prefab's containers.
	/// </summary>
	protected override void InitOther()
	{
		ShowWindowAni = true;
		BackWindowAni = true;
		ShowShadow = true;

		resetTopWindow = true;

		List<UILabel> labels = GetComponent<UILabelContainer>().labels;
		List<GameObject> pars = GetComponent<GameObjectContainer>().pars;
		List<UIButton> buttons = GetComponent<UIButtonContainer>().buttons;

		daguanName = labels[0];
		myFightCapacity = labels[1];
		leaveCount = labels[3];
		itemList = pars[0].AddComponent<DropItemList>();
		wuJiangs = new List<WuJiangItem>
		{
			pars[1].AddComponent<WuJiangItem>(),
			pars[2].AddComponent<WuJiangItem>(),
			pars[3].AddComponent<WuJiangItem>(),
			pars[4].AddComponent<WuJiangItem>(),
			pars[5].AddComponent<WuJiangItem>()
		};
		saodang = buttons[0];
		tiaozhan = buttons[1];
		zhenrong = buttons[2];
		star1 = pars[6];
		star2 = pars[7];
		star3 = pars[8];
	}

	protected override void DoInitShow(object[] pars, System.Action onFinished)
	{
		// The casts expect pars[0], pars[1] and pars[2] to be QunXiongDaGuanInfo,
		// QunXiongXiaoGuanInfo and System.Action in that order; a wrong type throws
		// InvalidCastException.
		daGuan = (QunXiongDaGuanInfo)pars[0];
		xiaoGuan = (QunXiongXiaoGuanInfo)pars[1];
		onUpdate = (System.Action)pars[2];

		formation = SingletonBehaviour<HttpWrapper>.instance.QunXiongFormation(daGuan.id);

		SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, delegate()
		{
			LoadValue();

			if(onFinished != null)
			{
				onFinished();
			}
		}, new string[]{"ui_item_drop"});
	}

	protected override void DoShowUI()
	{
		base.DoShowUI();

		itemList.Reposition();
	}

	private void LoadValue()
	{
		IResTable t = ResTableContainer.Get(QunXiongTbl.QunXiong_tbl);

		// Each star shows once the count reaches it, so star = 2 lights star1 and star2 only.
		star1.SetActive(xiaoGuan.star >= 1);
		star2.SetActive(xiaoGuan.star >= 2);
		star3.SetActive(xiaoGuan.star >= 3);

		string xiaoGuanKey = QunXiongTbl.GetXiaoGuanKey(xiaoGuan.daguanId, xiaoGuan.id);
		string[] strs = t.GetRow(xiaoGuanKey, new string[] {
			QunXiongTbl.QunXiong_title,
			QunXiongTbl.QunXiong_desp,
		});

		daguanName.text = strs[0];
		// The localized format gets leaveCount as {0} and totalCount as {1}.
		leaveCount.text = string.Format(Localization.instance.Get("leavecountformat"), daGuan.leaveCount, daGuan.totalCount);
		myFightCapacity.text = SingletonBehaviour<HttpWrapper>.instance.GetFormationFight(formation).ToString();

		List<string> itemNames = new List<string>();

		// Uses the same drop rule as the daguan list: names containing "[" become
		// item_tongyongcailiao1, and duplicates are removed.
		foreach(string item in xiaoGuan.dropItems)
		{
			string itemNameNew = !item.Contains("[") ? item : "item_tongyongcailiao1";

			if(!itemNames.Contains(itemNameNew))
			{
				itemNames.Add(itemNameNew);
			}
		}

		itemList.UpdateList(itemNames, 0);

		List<string> list = formation.wuJiangs;
		// Always fills all five slots. The first formation.wuJiangs.Count slots show that
		// wuJiang's data, and the rest are bound empty with breakLevel -1. For example, 3 wuJiangs
		// leave slots 3 and 4 empty, and entries beyond five are ignored.
		for(int i = 0; i < wuJiangs.Count; i++)
		{
			if(i < list.Count)
			{
				WuJiangBase wuJiang = SingletonBehaviour<HttpWrapper>.instance.GetWuJiang(list[i]);
				wuJiangs[i].BindValue(wuJiang.name, wuJiang.star, wuJiang.level, wuJiang.breakLevel, true);
			}
			else
			{
				wuJiangs[i].BindValue(string.Empty, 0, 0, -1, true);
			}
		}

		// Sweep is enabled only when charges remain and there are 3 or more stars. Challenge is
		// enabled only when charges remain and the formation has at least one wuJiang.
		ButtonHelper.SetButtonEnabledOrange(saodang, daGuan.leaveCount > 0 && !(xiaoGuan.star < 3), true);
		ButtonHelper.SetButtonEnabledYellowExt(tiaozhan, daGuan.leaveCount > 0 && formation.wuJiangs.Count > 0, true);
	}

	/// <summary>
	/// Called back from the formation window with obj[0] as the wuJiang list. The fight is
	/// broadcast only after the loading screen has shown and this window has returned back. If
	/// Unity has already destroyed the window, the loading screen is hidden instead.
	/// </summary>
	private void OnFormationFight(object[] obj)
	{
		if(CheckStatusHelper.CheckFormationWuJiang((List<string>)obj[0]))
		{
			SingletonBehaviour<BattleLoading>.instance.ResetShow(delegate()
			{
				if(this != null && gameObject != null)
				{
					ReturnBack(SingletonBehaviour<UIController>.instance.uiManager.gameObject, 2, delegate()
					{
						MsgCenterT<int>.instance.Broadcast((int)UIEvents.PVE_StartFight, obj);
					});
				}
				else
				{
					if(SingletonBehaviour<BattleLoading>.instance != null)
					{
						SingletonBehaviour<BattleLoading>.instance.Hide();
					}
				}
			});
		}
	}

	private void OnZhenRongClick(GameObject sender)
	{
		if(CheckLeaveCount())
		{
			System.Action<object[]> onFight = OnFormationFight;
			string fightText = Localization.instance.Get("fight");

			// The formation window receives the formation, the OnFormationFight callback, the
			// localized fight label and a null fourth argument.
			ShowWindow(gameObject, "ui_win_pveformation", new object[]{formation, onFight, fightText, null}, true, null);
		}
	}

	private void OnTiaoZhanClick(GameObject sender)
	{
		// Fights with the current formation directly, skipping the formation window.
		if(CheckLeaveCount() && CheckStatusHelper.CheckFormationWuJiang(formation))
		{
			SingletonBehaviour<BattleLoading>.instance.ResetShow(delegate()
			{
				if(this != null && gameObject != null)
				{
					ReturnBack(gameObject, delegate()
					{
						MsgCenterT<int>.instance.Broadcast((int)UIEvents.PVE_StartFight, new object[]{formation.wuJiangs});
					});
				}
				else
				{
					if(SingletonBehaviour<BattleLoading>.instance != null)
					{
						SingletonBehaviour<BattleLoading>.instance.Hide();
					}
				}
			});
		}
	}

	/// <summary>
	/// Runs after a sweep: reloads this view, then notifies the caller. onUpdate is invoked without
	/// a null check, so it must be non-null.
	/// </summary>
	private void ChangeValue()
	{
		LoadValue();
		onUpdate();
	}

	private bool CheckLeaveCount()
	{
		return CheckStatusHelper.CheckLeaveCount(daGuan.leaveCount);
	}

	private void OnSaoDangClick(GameObject sender)
	{
		// The three checks run left to right and stop at the first failure, so CheckSaodangling,
		// which also receives ChangeValue and 1, runs only when charges remain and the xiaoguan
		// has three stars.
		if(CheckLeaveCount() && CheckStatusHelper.CheckThreeStar(xiaoGuan.star) && CheckStatusHelper.CheckSaodangling(new System.Action(ChangeValue), 1))
		{
			System.Action onSaoDangFinish = ChangeValue;

			ShowWindow(sender, "ui_win_saodang", new object[]{ESaodangType.qunxiong, xiaoGuan, onSaoDangFinish, daGuan}, true, null);
		}
	}

	private void OnCloseBtnClick(GameObject sender)
	{
		ReturnBack(gameObject, null);
	}

	/// <summary>
	/// Clicking the shadow background closes this window the same way the close button does.
	/// </summary>
	protected override void DoAfterEnable()
	{
		SingletonBehaviour<Shadow>.instance.BindBackgroundClickAction(OnCloseBtnClick);
	}
}
