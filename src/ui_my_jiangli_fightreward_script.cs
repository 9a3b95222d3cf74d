/*
 * Defines protobuf messages for fight-value reward tiers and the window that lists and claims
 * them. The claim request carries a tier's fight threshold. The response returns the updated tier
 * with player, package and character data. The window refetches all tiers on every LoadValue and
 * binds them with the player's top fight. Claiming sends the tier's needFight. On status 0 it
 * reports any gold gain to GenSDKHelper, refetches the list, refreshes the top bar, runs the
 * update callback and shows the rewards. Otherwise it refreshes the matching row and shows a
 * localized status message.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using UnityEngine;

[ProtoContract]
public sealed class FightRewardItem
{
	[ProtoMember (1, IsRequired = true)]
	public int leaveCount;
	[ProtoMember (2, IsRequired = true)]
	public int totalCount;
	[ProtoMember (3, IsRequired = true)]
	public int needFight;
	[ProtoMember (4, IsRequired = true)]
	public bool received;
	[ProtoMember (5, IsRequired = true)]
	public List<RewardItem> rewardItemList;

	public FightRewardItem ()
	{
		// A newly constructed item never starts with a null reward list.
		this.rewardItemList = new List<RewardItem> ();
	}

	public void CopyFrom (FightRewardItem sou)
	{
		this.leaveCount = sou.leaveCount;
		this.totalCount = sou.totalCount;
		this.needFight = sou.needFight;
		this.received = sou.received;
		// The reward list is replaced only by a non-null, non-empty source list, so an empty
		// incoming list keeps the old rewards. When replaced, both items share one list reference.
		if (sou.rewardItemList != null && sou.rewardItemList.Count > 0) {
			this.rewardItemList = sou.rewardItemList;
		}
	}
}
[ProtoContract]
public sealed class GetFightRewardReq
{
	[ProtoMember (1, IsRequired = true)]
	public int fight;
}
[ProtoContract]
public sealed class GetFightRewardResp
{
	[ProtoMember (1, IsRequired = true)]
	public int status;
	[ProtoMember (2, IsRequired = true)]
	public FightRewardItem item;
	[ProtoMember (3, IsRequired = true)]
	public PlayerInfo playerInfo;
	[ProtoMember (4, IsRequired = true)]
	public List<PackageItemInfo> packageItems;
	[ProtoMember (5, IsRequired = true)]
	public List<WuJiangBase> infos;
	[ProtoMember (6, IsRequired = true)]
	public bool allReceived;

	/// <summary>
	/// Only packageItems and infos get lists here; item and playerInfo start null.
	/// </summary>
	public GetFightRewardResp ()
	{
		this.packageItems = new List<PackageItemInfo> ();
		this.infos = new List<WuJiangBase> ();
	}
}
public sealed class fightrewardUIManager : JiangLiUIBase<fightrewardUIManager>
{
	public FightRewardList fightRewardList;
	private FightRewardResp fightRewardResp;

	protected override void Awake ()
	{
		base.Awake ();
		var objs = GetComponent<GameObjectContainer> ().pars;

		this.fightRewardList = objs [0].AddComponent<FightRewardList> ();
		this.fightRewardList.OnBtnClick = OnGetBtnClick;
	}

	public static void Show (GameObject parent, GameObject obj, Action update, Action<GameObject> cacheObj)
	{
		Show (parent, obj, "ui_win_fightreward", (script) => {
			script.Show (update);
			cacheObj (script.gameObject);
		}, "ui_item_fightreward");
	}

	protected override void LoadValue ()
	{
		base.LoadValue ();
		InitPayGift ();
	}

	private void InitPayGift ()
	{
		SingletonBehaviour<HttpWrapper>.instance.InitFightReward ((resp) => {
			this.fightRewardResp = resp;
			BindPayGift ();
		}, null);
	}

	private void BindPayGift ()
	{
		this.fightRewardList.TopFight = SingletonBehaviour<HttpWrapper>.instance.TopFight;
		this.fightRewardList.UpdateList (this.fightRewardResp.items, 0);
		this.fightRewardList.Reposition ();
	}

	public void OnGetBtnClick (FightRewardItem item)
	{
		// Gold is read before the request so the gain can be measured afterwards; 100 before and
		// 150 after reports 50 with the label FightReward_ followed by needFight.
		int beforeGold = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.gold;
		FightRewardItem tmpItem = item;
		var allWuJiangNames = SingletonBehaviour<HttpWrapper>.instance.GetAllWuJiangNames ();
		SingletonBehaviour<HttpWrapper>.instance.GetFightReward (tmpItem.needFight, (status) => {
			if (status == 0) {
				int afterGold = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.gold;
				if (afterGold > beforeGold) {
					SingletonBehaviour<GenSDKHelper>.instance.give (
						                                      SingletonBehaviour<HttpWrapper>.instance.serverDbName, 
						                                      SingletonBehaviour<HttpWrapper>.instance.serverName, 
						                                      SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.playerId, 
						                                      SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.nickName, 
						                                      afterGold - beforeGold, 
						                                      string.Format ("FightReward_{0}", tmpItem.needFight),
						                                      SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.gold);
				}
				// The whole list is refetched rather than patching the claimed row.
				this.InitPayGift ();
				SingletonBehaviour<TopWindowContent>.instance.UpdateValueWithOutOther ();
				this.onUpdate ();
				ReceivedItemView.ShowReceivedItemView (this.gameObject, this.viewObj, tmpItem.rewardItemList, allWuJiangNames, o => this.viewObj = o, false);
			} else {
				// Every row whose needFight matches the claimed tier is refreshed with its own
				// value.
				var arrs = this.fightRewardList.GetComponentsInChildren<FightRewardItemProp> ();
				foreach (var arr in arrs) {
					if (arr.Value.needFight == tmpItem.needFight) {
						this.fightRewardList.UpdateValue (arr.Value);
					}
				}
				// The message key is built from the status, so status 3 looks up
				// FightRewardStatus_3.
				SingletonBehaviour<FloatView>.instance.Show (Localization.instance.Get ("FightRewardStatus_" + status), 2f, 0.5f);
			}
		}, null);
	}
}
