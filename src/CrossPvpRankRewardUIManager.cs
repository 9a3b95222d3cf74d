using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Cross-server reward window: the reward tiers by rank and the player's official title. pars[0]
/// is the tier list, pars[1] the title, empty while the player holds none.
/// </summary>
public sealed class CrossPvpRankRewardUIManager : UIManager
{
	private RankRewardList rewardList;
	private UILabel official;
	private List<RewardRecord> records;

	protected override void InitOther()
	{
		ShowWindowAni = true;
		BackWindowAni = true;
		ShowShadow = true;
		official = GetComponent<UILabelContainer>().labels[0];
		rewardList = GetComponent<GameObjectContainer>().pars[0].AddComponent<RankRewardList>();
	}

	protected override void DoInitShow(object[] pars, Action onFinished)
	{
		records = (List<RewardRecord>)pars[0];
		string title = (string)pars[1];
		official.text = String.IsNullOrEmpty(title) ? Localization.instance.Get("crosspvp_NoOfficial") : title;

		var assets = new List<string>();
		AddAsset(assets, "ui_item_rankreward");
		// The row prefab must be cached before the list builds its rows.
		SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, () =>
		{
			rewardList.UpdateList(records, 0);
			if (onFinished != null)
				onFinished();
		}, assets.ToArray());
	}

	protected override void DoShowUI()
	{
		base.DoShowUI();
		rewardList.Reposition();
	}

	private void OnCloseBtnClick(GameObject sender)
	{
		ReturnBack(sender);
	}

	protected override void DoAfterEnable()
	{
		SingletonBehaviour<Shadow>.instance.BindBackgroundClickAction(OnCloseBtnClick);
	}

	protected override string groupName
	{
		get
		{
			return "CrossPvpRankReward";
		}
	}
}
