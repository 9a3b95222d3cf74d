/*
 * Level-gift reward window built on JiangLiUIBase. The gift list is fetched once and reused, and
 * each item's claim button sends GetLevelGift. After a successful claim, any gold gained is
 * reported to the SDK helper, the claimed row and the top bar are refreshed, the caller's update
 * callback runs, and the received rewards are shown.
 */
using System;
using System.Collections.Generic;
using LocalUtils;
using UnityEngine;

public sealed class levelgiftUIManager : JiangLiUIBase<levelgiftUIManager>
{
	public LevelGiftList levelGiftList;

	private LevelGiftResp levelGiftResp;

	protected override void Awake()
	{
		base.Awake();
		List<GameObject> pars = GetComponent<GameObjectContainer>().pars;
		levelGiftList = pars[0].AddComponent<LevelGiftList>();
		levelGiftList.OnBtnClick = OnGetBtnClick;
	}

	public static void Show(GameObject parent, GameObject obj, Action update, Action<GameObject> cacheObj)
	{
		// The item prefab name is passed so it is loaded with the window. The callback hands the
		// created window object to the caller to cache.
		Show(parent, obj, "ui_win_levelgift", delegate(levelgiftUIManager script)
		{
			script.Show(update);
			cacheObj(script.gameObject);
		}, "ui_item_levelgift");
	}

	protected override void LoadValue()
	{
		base.LoadValue();
		// The fetch happens only while no response is stored, so later loads reuse the first list.
		if (levelGiftResp == null)
		{
			InitPayGift();
		}
	}

	private void InitPayGift()
	{
		SingletonBehaviour<HttpWrapper>.instance.LevelGift(delegate(LevelGiftResp resp)
		{
			levelGiftResp = resp;
			BindPayGift();
		}, null);
	}

	private void BindPayGift()
	{
		// The second argument is the index of the first unclaimed gift, or -1 when every gift has
		// been claimed.
		levelGiftList.UpdateList(levelGiftResp.items, levelGiftResp.items.FindIndex((LevelGiftItem item) => !item.received));
		levelGiftList.Reposition();
	}

	public void OnGetBtnClick(LevelGiftItem item)
	{
		HttpWrapper wrapper = SingletonBehaviour<HttpWrapper>.instance;
		// Gold and the general names are captured before the request, so the gold gained and the
		// newly received rewards can be worked out afterwards.
		int beforeGold = wrapper.PlayerInfo.gold;
		List<string> allWuJiangNames = SingletonBehaviour<HttpWrapper>.instance.GetAllWuJiangNames();
		SingletonBehaviour<HttpWrapper>.instance.GetLevelGift(item.level, delegate(bool success)
		{
			if (success)
			{
				int num = wrapper.PlayerInfo.gold;
				// The SDK is told only about an actual gold increase. Example: 100 before and 150
				// after reports 50 under "LevelGift_{level}".
				if (num > beforeGold)
				{
					SingletonBehaviour<GenSDKHelper>.instance.give(wrapper.serverDbName, wrapper.serverName, wrapper.PlayerInfo.playerId, wrapper.PlayerInfo.nickName, num - beforeGold, $"LevelGift_{item.level}", wrapper.PlayerInfo.gold);
				}
				LevelGiftItemProp[] componentsInChildren = levelGiftList.GetComponentsInChildren<LevelGiftItemProp>();
				foreach (LevelGiftItemProp levelGiftItemProp in componentsInChildren)
				{
					if (levelGiftItemProp.Value.level == item.level)
					{
						levelGiftList.UpdateValue(levelGiftItemProp.Value);
					}
				}
				SingletonBehaviour<TopWindowContent>.instance.UpdateValueWithOutOther();
				onUpdate();
				ReceivedItemView.ShowReceivedItemView(base.gameObject, viewObj, item.rewardItems, allWuJiangNames, delegate(GameObject o)
				{
					// The created view is kept in viewObj, so it is passed in again on the next
					// claim.
					viewObj = o;
				});
			}
		}, null);
	}
}
