/*
 * Detail window for one AlwaysAttack stage. It shows the stage's position, title and description
 * from the "alwaysAttack" table, a deduplicated reward list, and a fight button whose state comes
 * from a flag. DoInitShow expects pars as [stage, canFight, fight callback, total count] and
 * caches assets before LoadValue runs. The fight button opens the formation window with the fight
 * callback.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public sealed class alwaysattackdaguandetailUIManager : UIManager {
	public UILabel title;
	public UILabel desp;
	public UILabel num;
	public DropItemList itemList;
	public GameObject fightBtn;

	private AlwaysAttackDaGuanItem daguan;
	private bool canFight;
	private Action<object[]> onFight;
	/// <summary>
	/// Overwritten by pars[3] in DoInitShow.
	/// </summary>
	private int total = 10;

	protected override string groupName {
		get {
			return "AlwaysAttackDaGuanDetail";
		}
	}

	protected override void InitOther() {
		this.ShowWindowAni = true;
		this.BackWindowAni = true;
		this.ShowShadow = true;
		this.resetTopWindow = true;
		var labels = GetComponent<UILabelContainer>().labels;
		var pars = GetComponent<GameObjectContainer>().pars;
		this.title = labels[0];
		this.desp = labels[1];
		this.num = labels[2];
		this.itemList = pars[0].AddComponent<DropItemList>();
		this.fightBtn = pars[1];
	}

	void LoadValue(AlwaysAttackDaGuanItem daguan, bool canFight) {
		// A zero-based id of 2 with total 10 gives "(3/10)".
		num.text = "(" + (daguan.id + 1) + "/" + total + ")";
		var bestitem = "AlwaysAttack_" + daguan.id;
		title.text = ResTableFullNameWrapper.GetItem("alwaysAttack", bestitem, "title");
		desp.text = ResTableFullNameWrapper.GetItem("alwaysAttack", bestitem, "desp");
		if (canFight) {
			ButtonHelper.SetButtonEnabledOrange(fightBtn, true, false);
		} else {
			ButtonHelper.SetButtonEnabledOrange(fightBtn, false, false);
		}
		List<string> items = new List<string>();
		// Rewards are converted to drop names and kept once each, then sorted in descending
		// ordinal order; for example, "b", "a", "c" becomes c, b, a.
		foreach (var reward in daguan.rewards) {
			var rewardName = daguan.ConvertDropItem(reward.name);
			if (!items.Exists(i => i.Equals(rewardName))) {
				items.Add(rewardName);
			}
		}
		items.Sort((x, y) => {
			return string.Compare(y, x, StringComparison.Ordinal);
		});
		itemList.UpdateList(items, 0);
	}

	protected override void DoInitShow(object[] pars, System.Action onFinished) {
		this.daguan = (AlwaysAttackDaGuanItem)pars[0];
		this.canFight = (bool)pars[1];
		this.onFight = (Action<object[]>)pars[2];	
		this.total = (int)pars[3];
		SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, this.groupName, null, () => {
			LoadValue(this.daguan, this.canFight);
			if (onFinished != null) {
				onFinished();
			}
		}, "ui_item_drop");
	}

	/// <summary>
	/// Repositions the drop list once the window is shown.
	/// </summary>
	protected override void DoShowUI() {
		base.DoShowUI();
		itemList.Reposition();
	}

	void OnCloseBtnClick(GameObject sender) {
		this.ReturnBack(gameObject);
	}


	void OnTiaoZhanClick(GameObject sender) {
		// Passes the stored fight callback on to the formation window along with the value 2.
		ShowWindow(gameObject, "ui_win_alwaysAttackformation", new object[] {onFight, 2});
	}

	protected override void DoAfterEnable() {	
		SingletonBehaviour<Shadow>.instance.BindBackgroundClickAction(OnCloseBtnClick);
	}
}
