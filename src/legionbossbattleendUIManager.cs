/*
 * Result screen after a legion boss fight. It takes the damage the first enemy lost this round,
 * reports it to the server with the legion and boss from the stored StartLegionBossReq, and fills
 * its labels from the reply. On confirm, it either returns home and broadcasts a legion restart,
 * or goes back to the boss screen and reloads its boss.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public sealed class legionbossbattleendUIManager : BattleEndManager
{
	public UILabel hurt;

	public UILabel silver;

	public UILabel kill;

	public UILabel money;

	public GameObject moneyObj;

	public GameObject killObj;

	public GameObject weekActivity;

	private LegionBossBattleEndResp battleEndResp;

	protected override void InitOther()
	{
		base.InitOther();
		List<UILabel> labels = base.GetComponent<UILabelContainer>().labels;
		List<GameObject> pars = base.GetComponent<GameObjectContainer>().pars;
		this.hurt = labels[0];
		this.silver = labels[1];
		this.kill = labels[2];
		this.money = labels[3];
		this.moneyObj = pars[1];
		this.killObj = pars[2];
		this.weekActivity = pars[3];
	}

	private void LoadValue(Action onFinished)
	{
		// Always built as a win, so the base screen uses its winning layout whatever the status.
		this.battleEndRespInfo = new BattleEndResp
		{
			isWin = true
		};
		this.LoadBattleEndValue(this.battleEndRespInfo, onFinished);
		this.weekActivity.SetActive(SingletonBehaviour<HttpWrapper>.instance.ShowLegionBossActivity);
		// Statuses 0 to 3 show counted-up damage and silver with fireworks; 1 also shows the kill
		// text and jt, and 2 names the player who landed the last hit. Any other status shows
		// zeros and no kill text.
		if (this.battleEndResp.status == 0 || this.battleEndResp.status == 1 || this.battleEndResp.status == 2 || this.battleEndResp.status == 3)
		{
			this.PlayYanHuaFx();
			base.StartCoroutine(this.AddCount(this.hurt, this.battleEndResp.totalHurt));
			base.StartCoroutine(this.AddCount(this.silver, this.battleEndResp.silver));
			if (this.battleEndResp.status == 2)
			{
				this.killObj.SetActive(true);
				this.kill.text = string.Format(Localization.instance.Get("legionboss_killedbyother"), this.battleEndResp.lastAttackNickName);
				this.moneyObj.SetActive(false);
			}
			else if (this.battleEndResp.status == 1)
			{
				this.killObj.SetActive(true);
				this.kill.text = Localization.instance.Get("legionboss_killed");
				this.moneyObj.SetActive(true);
				base.StartCoroutine(this.AddCount(this.money, this.battleEndResp.jt));
			}
			else
			{
				this.killObj.SetActive(false);
				this.kill.text = string.Empty;
				this.moneyObj.SetActive(false);
			}
		}
		else
		{
			string text = "0";
			this.silver.text = text;
			this.hurt.text = text;
			this.killObj.SetActive(false);
			this.kill.text = string.Empty;
			this.moneyObj.SetActive(false);
		}
	}

	protected override void DoInitShow(object[] pars, Action onFinished)
	{
		this.info = (BattleEndInfo)pars[0];
		this.hurtRecords = (List<HurtRecord>)pars[1];
		// The reported damage is the first enemy entry's blood loss this round.
		int hurt = this.info.enemyInfo[0].bloodLossThisRound;
		StartLegionBossReq startLegionBossReq = this.info.info as StartLegionBossReq;
		SingletonBehaviour<HttpWrapper>.instance.LegionBossBattleEnd(startLegionBossReq.legionId, startLegionBossReq.bossId, hurt, delegate(LegionBossBattleEndResp resp)
		{
			this.battleEndResp = resp;
			this.LoadValue(onFinished);
		}, null);
	}

	/// <summary>
	/// Status 3 sends the player home; any other status goes back and calls ReloadBoss, but only if
	/// the current UI manager is the boss screen.
	/// </summary>
	protected override void OnSureClick(GameObject sender)
	{
		if (this.battleEndResp.status == 3)
		{
			this.ReturnHome(base.gameObject, delegate
			{
				mainUIManager mainUIManager = SingletonBehaviour<UIController>.instance.uiManager as mainUIManager;
				if (mainUIManager != null)
				{
					MsgCenterT<int>.instance.Broadcast(WorkMsg.Notify_RestartLegion, null);
				}
			});
		}
		else
		{
			this.ReturnBack(base.gameObject, 3, delegate
			{
				legionbossUIManager legionbossUIManager = SingletonBehaviour<UIController>.instance.uiManager as legionbossUIManager;
				if (legionbossUIManager != null)
				{
					legionbossUIManager.ReloadBoss();
				}
			});
		}
	}
}
