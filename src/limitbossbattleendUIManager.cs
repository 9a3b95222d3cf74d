/*
 * Shows the boss battle result. DoInitShow sends the first enemy's blood loss to the server as an
 * int, and LoadValue builds the screen from the reply. The base end screen always gets isWin true,
 * the reward list fills once its item prefab is cached, fireworks play on success, and the hurt
 * label counts up.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using UnityEngine;

public sealed  class limitbossbattleendUIManager : BattleEndManager
{
	public ExploreRewardItemList itemList;
	public UILabel hurt;
	private LimitBossBattleEndResp battleResp;

	protected override void InitOther()
	{
		base.InitOther();
		List<UILabel> labels = GetComponent<UILabelContainer>().labels;
		List<GameObject> pars = GetComponent<GameObjectContainer>().pars;

		itemList = pars[1].AddComponent<ExploreRewardItemList>();
		
		hurt = labels[0];
	}

	private void LoadValue(LimitBossBattleEndResp battleResp, Action onFinished)
	{
		battleEndRespInfo = new BattleEndResp();
		// Marked as a win no matter what the server returned; battleResp.success only controls the
		// fireworks.
		battleEndRespInfo.isWin = true;
		base.LoadBattleEndValue(battleEndRespInfo, onFinished);
		SingletonBehaviour<ObjectCache>.instance.CacheAssets (false, groupName, null, () => {
			itemList.UpdateList(battleResp.rewardItems, 0);
			itemList.Reposition();
        },"ui_item_explorereward");
		
		if (battleResp.success)
		{
			PlayYanHuaFx();
		}
		
		StartCoroutine(AddCount(hurt, battleResp.totalHurt));
	}

	protected override void DoInitShow(object[] pars, Action onFinished)
	{
		info = (BattleEndInfo)pars[0];
		hurtRecords = (List<HurtRecord>)pars[1];

		// Only enemyInfo[0] is read, so the reported damage is the first enemy's blood loss.
		int hurtValue = (int) info.enemyInfo[0].bloodLoss;
		HttpWrapper.instance.LimitBossBattleEnd(hurtValue, resp => {
			battleResp = resp;
			LoadValue(battleResp, onFinished);
		}, null);
	}
}
