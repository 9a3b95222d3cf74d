/*
 * Legion-war target-selection screen. It lays out enemy teams in three lanes (1 top, 2 middle, 3
 * bottom) on a scrollable map and opens a battle window that pairs one of my teams from the same
 * lane with the chosen enemy team. The lane is held in the static pos, which is reset to 2 on each
 * show; the map arrows, the scroll position, the battle window title and my team filter all read
 * it. While the window is enabled, RefreshTime counts down every enemy team's leaveFightTime, and
 * ShowTime displays the selected enemy's remaining time. A StartLegionWar request either opens the
 * battle or rebinds the screen with the team data the server returns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LocalUtils;
using LocalUtils.Animations;
using UnityEngine;

public sealed class legionwarselectUIManager : UIManager
{
	public List<LegionWarBattleWuJiangProp> wuJiangs;

	public List<LegionWarBattleWuJiangProp> enemyWuJiangs;

	public UILabel myFight;

	public UILabel enemyFight;

	public GameObject battleWindow;

	public LegionWarTeamList myTeamList;

	public GameObject upObj;

	public GameObject downObj;

	public UI3DFX upFx;

	public UI3DFX downFx;

	public List<LegionWarTeamItem> upEnemies;

	public List<LegionWarTeamItem> middleEnemies;

	public List<LegionWarTeamItem> downEnemies;

	public GameObject mapObj;

	public GameObject myFormationObj;

	public GameObject fightBtnObj;

	public UILabel posLabel;

	public LegionWarTopWindowProp topWindow;

	public UILabel leaveFightTime;

	public UIScrollView mapScrollView;

	public List<GameObject> allDeadObjs;

	private LegionInfo legionInfo;

	private InitLegionWarResp legionWarResp;

	private LegionWarAllTeam allTeam;

	private LegionWarTeam myTeam;

	private LegionWarTeam enemyTeam;

	/// <summary>
	/// Static, so the lane survives between instances until DoInitShow resets it to 2, the middle
	/// lane.
	/// </summary>
	private static int pos;

	protected override string groupName => "legionwarselect";

	protected override void InitOther()
	{
		// Components are bound by fixed container indices: pars 0–4 are enemy generals, 5–9 are
		// mine, 14–22 are three enemy slots per lane, and 28–30 are the per-lane "all dead"
		// markers.
		List<GameObject> pars = GetComponent<GameObjectContainer>().pars;
		List<UILabel> labels = GetComponent<UILabelContainer>().labels;
		List<UI3DFX> ui3dFx = GetComponent<UI3DFxContainer>().ui3dFx;
		enemyWuJiangs = new List<LegionWarBattleWuJiangProp>
		{
			pars[0].AddComponent<LegionWarBattleWuJiangProp>(),
			pars[1].AddComponent<LegionWarBattleWuJiangProp>(),
			pars[2].AddComponent<LegionWarBattleWuJiangProp>(),
			pars[3].AddComponent<LegionWarBattleWuJiangProp>(),
			pars[4].AddComponent<LegionWarBattleWuJiangProp>()
		};
		wuJiangs = new List<LegionWarBattleWuJiangProp>
		{
			pars[5].AddComponent<LegionWarBattleWuJiangProp>(),
			pars[6].AddComponent<LegionWarBattleWuJiangProp>(),
			pars[7].AddComponent<LegionWarBattleWuJiangProp>(),
			pars[8].AddComponent<LegionWarBattleWuJiangProp>(),
			pars[9].AddComponent<LegionWarBattleWuJiangProp>()
		};
		myFight = labels[0];
		enemyFight = labels[1];
		battleWindow = pars[10];
		myTeamList = pars[11].AddComponent<LegionWarTeamList>();
		upObj = pars[12];
		downObj = pars[13];
		upFx = ui3dFx[0];
		downFx = ui3dFx[1];
		upEnemies = new List<LegionWarTeamItem>
		{
			pars[14].AddComponent<LegionWarTeamItem>(),
			pars[15].AddComponent<LegionWarTeamItem>(),
			pars[16].AddComponent<LegionWarTeamItem>()
		};
		middleEnemies = new List<LegionWarTeamItem>
		{
			pars[17].AddComponent<LegionWarTeamItem>(),
			pars[18].AddComponent<LegionWarTeamItem>(),
			pars[19].AddComponent<LegionWarTeamItem>()
		};
		downEnemies = new List<LegionWarTeamItem>
		{
			pars[20].AddComponent<LegionWarTeamItem>(),
			pars[21].AddComponent<LegionWarTeamItem>(),
			pars[22].AddComponent<LegionWarTeamItem>()
		};
		mapObj = pars[23];
		myFormationObj = pars[24];
		fightBtnObj = pars[25];
		posLabel = labels[2];
		topWindow = pars[26].AddComponent<LegionWarTopWindowProp>();
		leaveFightTime = labels[3];
		mapScrollView = pars[27].GetComponent<UIScrollView>();
		// Three markers, indexed by teamPos - 1 in BindEnemyTeam.
		allDeadObjs = pars.GetRange(28, 3);
		myTeamList.OnDetailClick = ClickMyTeam;
	}

	protected override void DoInitShow(object[] pars, Action onFinished)
	{
		// Callers must pass legionInfo, allTeam and the init response in this order.
		legionInfo = (LegionInfo)pars[0];
		allTeam = (LegionWarAllTeam)pars[1];
		legionWarResp = (InitLegionWarResp)pars[2];
		pos = 2;
		// The team item prefab is cached before LoadValue runs, so the enemy items can bind, and
		// before onFinished signals that the window is ready.
		SingletonBehaviour<ObjectCache>.instance.CacheAssets(isPermanent: false, groupName, null, delegate
		{
			LoadValue();
			onFinished();
		}, "ui_item_legionwarteam");
	}

	protected override void DoShowUI()
	{
		float scale = SingletonBehaviour<ScaleManager>.instance.Scale;
		float xRate = SingletonBehaviour<ScaleManager>.instance.XRate;
		float yRate = SingletonBehaviour<ScaleManager>.instance.YRate;
		// Scales the 960x640 design viewport by the screen rate over the UI scale, so the clip
		// region matches the visible area. MoveMap uses the same formula.
		float x = 960f * (xRate / scale);
		float y = 640f * (yRate / scale);
		mapScrollView.panel.baseClipRegion = new Vector4(0f, 0f, x, y);
	}

	public void ReloadValue()
	{
		LegionWarReq legionWarReq = new LegionWarReq();
		legionWarReq.legionId = legionInfo.id;
		LegionWarReq req = legionWarReq;
		SingletonBehaviour<HttpWrapper>.instance.HttpRequest<LegionWarReq, RefreshLegionDetailResp>("RefreshLegionDetail", req, delegate(RefreshLegionDetailResp resp)
		{
			// A null allTeam is treated as the war having no data left, and the window closes back
			// to the parent.
			if (resp.allTeam != null)
			{
				allTeam = resp.allTeam;
				legionWarResp.myLegionDetail.UpdateLegionDetail(resp.myLegionDetail);
				legionWarResp.enemyLegionDetail.UpdateLegionDetail(resp.enemyLegionDetail);
				LoadValue();
			}
			else
			{
				OnCloseBtnClick(base.gameObject);
			}
		}, null);
	}

	private void LoadValue()
	{
		topWindow.BindValue(legionWarResp);
		BindEnemyTeam(upEnemies, 1);
		BindEnemyTeam(middleEnemies, 2);
		BindEnemyTeam(downEnemies, 3);
		BindArrow();
	}

	private void BindEnemyTeam(List<LegionWarTeamItem> items, int teamPos)
	{
		// Only alive teams in this lane are listed, in list order. Items past the list length are
		// hidden, and teams past three are not shown.
		List<LegionWarTeam> list = allTeam.enemyTeams.FindAll((LegionWarTeam t) => t.pos == teamPos && !t.AllDead);
		for (int i = 0; i < items.Count; i++)
		{
			if (i < list.Count)
			{
				items[i].gameObject.SetActive(value: true);
				items[i].BindValue(list[i], ClickEnemyTeam);
			}
			else
			{
				items[i].gameObject.SetActive(value: false);
			}
		}
		// The lane's dead marker shows only when my legion has attacked this lane at least once
		// and no alive enemy team is left. A posDetail entry is expected for every lane.
		allDeadObjs[teamPos - 1].SetActive(legionWarResp.myLegionDetail.posDetails.Find((LegionWarPosDetail p) => p.pos == teamPos).totalAttackCount > 0 && list.Count == 0);
	}

	private void BindArrow()
	{
		// At the top lane only the down arrow remains, at the bottom only the up arrow, and at the
		// middle lane both.
		if (pos == 1)
		{
			upObj.SetActive(value: false);
			downObj.SetActive(value: true);
			upFx.Stop();
			PlayFx(downFx);
		}
		else if (pos == 2)
		{
			upObj.SetActive(value: true);
			downObj.SetActive(value: true);
			PlayFx(upFx);
			PlayFx(downFx);
		}
		else if (pos == 3)
		{
			upObj.SetActive(value: true);
			downObj.SetActive(value: false);
			PlayFx(upFx);
			downFx.Stop();
		}
	}

	private void PlayFx(UI3DFX fx)
	{
		// Skipping fx that are already playing stops BindArrow from restarting an animation each
		// time the map moves.
		if (!fx.IsPlaying)
		{
			fx.Play();
		}
	}

	private void BindBattleDetail()
	{
		posLabel.text = Localization.instance.Get("legionwar_pos_" + pos);
		if (myTeam != null)
		{
			myFormationObj.SetActive(value: true);
			// myTeam.wuJiangs is read for every one of the five formation slots.
			for (int i = 0; i < wuJiangs.Count; i++)
			{
				wuJiangs[i].BindValue(myTeam.wuJiangs[i]);
			}
			myFight.text = myTeam.Fight.ToString();
			// Fight is allowed only when my team has survivors and the enemy team is selectable.
			ButtonHelper.SetButtonEnabledOrange(fightBtnObj, !myTeam.AllDead && enemyTeam.CanSelect);
			// A living enemy that cannot be selected is busy, so the countdown coroutine shows how
			// long until it can be fought again.
			if (!enemyTeam.AllDead && !enemyTeam.CanSelect)
			{
				StartCoroutine("ShowTime");
			}
			else
			{
				leaveFightTime.text = string.Empty;
			}
		}
		else
		{
			myFormationObj.SetActive(value: false);
			ButtonHelper.SetButtonEnabledOrange(fightBtnObj, false, false);
			StopCoroutine("ShowTime");
			leaveFightTime.text = string.Empty;
		}
		for (int j = 0; j < enemyWuJiangs.Count; j++)
		{
			// When showWuJiang is false, the enemy generals are bound hidden and the fight value
			// becomes "???".
			enemyWuJiangs[j].BindValue(enemyTeam.wuJiangs[j], enemyTeam.showWuJiang);
		}
		enemyFight.text = (enemyTeam.showWuJiang ? enemyTeam.Fight.ToString() : "???");
	}

	private IEnumerator RefreshTime()
	{
		// Only whole seconds are subtracted, and the fraction carries over to the next tick.
		// Example: after 1.7 s, passedTime is 1, curTime moves forward 1 s, the remaining 0.7 s
		// carries over, and each busy team loses 1000 ms.
		float curTime = Time.realtimeSinceStartup;
		while (this != null && base.gameObject != null)
		{
			float t = 0f;
			t = Time.realtimeSinceStartup;
			int passedTime = Mathf.FloorToInt(t - curTime);
			curTime += (float)passedTime;
			foreach (LegionWarTeam item in allTeam.enemyTeams)
			{
				if (!item.AllDead && item.leaveFightTime > 0)
				{
					// This decrements the shared team objects in place, so ShowTime and the
					// CanSelect checks see the new value.
					item.leaveFightTime -= passedTime * 1000;
				}
			}
			yield return new WaitForSeconds(1f);
		}
	}

	private IEnumerator ShowTime()
	{
		// This loop relies on RefreshTime lowering enemyTeam.leaveFightTime. The method itself
		// only reads it.
		while (enemyTeam.leaveFightTime > 0)
		{
			TimeSpan timeSpan = TimeSpan.FromMilliseconds(enemyTeam.leaveFightTime);
			// Milliseconds are shown as minutes and seconds. Example: 90500 ms becomes the
			// TimeSpan "00:01:30.5000000", which is parsed as a time of day and formatted "01:30".
			leaveFightTime.text = string.Format(Localization.instance.Get("legionwar_leavefighttime"), enemyTeam.attackNickName, Convert.ToDateTime(timeSpan.ToString()).ToString("mm:ss"));
			// The button is re-evaluated every tick, because CanSelect can change as the countdown
			// runs.
			ButtonHelper.SetButtonEnabledOrange(fightBtnObj, !myTeam.AllDead && enemyTeam.CanSelect);
			yield return new WaitForSeconds(1f);
		}
		if (enemyTeam.leaveFightTime <= 0)
		{
			leaveFightTime.text = string.Empty;
			ButtonHelper.SetButtonEnabledOrange(fightBtnObj, !myTeam.AllDead && enemyTeam.CanSelect);
		}
	}

	private void ClickMyTeam(LegionWarTeam team)
	{
		// Dead teams can't be picked, so the previous selection stays.
		if (!team.AllDead)
		{
			myTeam = team;
			myTeamList.CheckedValue = myTeam;
			BindBattleDetail();
		}
	}

	private void ClickEnemyTeam(LegionWarTeam team)
	{
		// Picking an enemy moves the lane to that team's lane, so the title and my team filter
		// follow it.
		pos = team.pos;
		enemyTeam = team;
		battleWindow.SetActive(value: true);
		List<LegionWarTeam> list = allTeam.myTeams.FindAll((LegionWarTeam t) => t.pos == pos);
		// Sorts alive teams before dead ones (false sorts before true), then higher Fight first.
		// The first entry becomes the default selection.
		list.Sort((IComparer<LegionWarTeam>)Sort<LegionWarTeam>.By((LegionWarTeam x, LegionWarTeam y) => x.AllDead.CompareTo(y.AllDead), (LegionWarTeam x, LegionWarTeam y) => y.Fight.CompareTo(x.Fight)));
		myTeamList.UpdateList(list, 0);
		if (myTeamList.Data.Length > 0)
		{
			myTeam = myTeamList.Data[0];
			myTeamList.CheckedValue = myTeam;
		}
		else
		{
			myTeam = null;
		}
		BindBattleDetail();
	}

	private void OnTiaoZhanClick(GameObject sender)
	{
		Localization loc = Localization.instance;
		// The client checks mirror server status codes 3 and 2, so one localized message table
		// covers both local and server refusals.
		if (myTeam.AllDead)
		{
			SingletonBehaviour<FloatView>.instance.Show(loc.Get("legionwar_startLegionWarStatus" + 3));
		}
		else
		{
			if (!enemyTeam.CanSelect)
			{
				SingletonBehaviour<FloatView>.instance.Show(loc.Get("legionwar_startLegionWarStatus" + 2));
				return;
			}
			battleWindow.SetActive(value: false);
			SingletonBehaviour<HttpWrapper>.instance.HttpRequest("StartLegionWar", getStartLegionWarReq(), delegate(StartLegionWarResp resp)
			{
				if (resp.status == 0)
				{
					SingletonBehaviour<BattleLoading>.instance.ResetShow(delegate
					{
						if (this != null && this.gameObject != null)
						{
							// The request is rebuilt from the current selection and passed to the
							// battle screen. The guard hides the loading screen if this window has
							// been destroyed in the meantime.
							ShowWindowWithOthersHide(SingletonBehaviour<UIController>.instance.uiManager.gameObject, "ui_win_BattleTemp", new object[] { resp.levelInfo, enemyTeam.playerId, enemyTeam.nickName, enemyTeam.headTexture, getStartLegionWarReq() }, true, null);
						}
						else if (SingletonBehaviour<BattleLoading>.instance != null)
						{
							SingletonBehaviour<BattleLoading>.instance.Hide();
						}
					});
				}
				else if (resp.status == 4)
				{
					// On status 4 the screen returns to the legion war screen and asks it to
					// refresh.
					ReturnBack(base.gameObject, delegate
					{
						(SingletonBehaviour<UIController>.instance.uiManager as legionWarUIManager).RefreshValue();
					});
				}
				else
				{
					SingletonBehaviour<FloatView>.instance.Show(loc.Get("legionwar_startLegionWarStatus" + resp.status));
					// Any other status shows its message and rebinds with the server's team data.
					allTeam = resp.allTeam;
					LoadValue();
				}
			}, null);
		}
	}

	private void OnSituationBtnClick(GameObject sender)
	{
		ShowWindow(base.gameObject, "ui_win_legionWarSituation", new object[] { legionInfo }, false, null);
	}

	private StartLegionWarReq getStartLegionWarReq()
	{
		StartLegionWarReq startLegionWarReq = new StartLegionWarReq();
		startLegionWarReq.legionId = legionInfo.id;
		startLegionWarReq.myFormationName = myTeam.formationName;
		startLegionWarReq.enemyPlayerId = enemyTeam.playerId;
		startLegionWarReq.enemyFormationName = enemyTeam.formationName;
		return startLegionWarReq;
	}

	/// <summary>
	/// RefreshTime runs only while the window is enabled. It is started and stopped by name so that
	/// StopCoroutine can find it.
	/// </summary>
	protected override void DeActive()
	{
		StopCoroutine("RefreshTime");
	}

	protected override void DoEnable()
	{
		StartCoroutine("RefreshTime");
	}

	private void OnBattleWindowCloseClick(GameObject sender)
	{
		battleWindow.SetActive(value: false);
		// The countdown is tied to the battle window, so closing the window stops it.
		StopCoroutine("ShowTime");
	}

	private void OnShadowClick(GameObject sender)
	{
		OnBattleWindowCloseClick(base.gameObject);
	}

	private void OnCloseBtnClick(GameObject sender)
	{
		ReturnBack(base.gameObject, delegate
		{
			(SingletonBehaviour<UIController>.instance.uiManager as legionWarUIManager).RefreshValue();
		});
	}

	private void OnUpBtnClick(GameObject sender)
	{
		// The lane stays within 1 to 3, and each step animates the map to the new lane.
		if (pos > 1)
		{
			pos--;
			StartCoroutine(MoveMap(pos));
		}
	}

	private void OnDownBtnClick(GameObject sender)
	{
		if (pos < 3)
		{
			pos++;
			StartCoroutine(MoveMap(pos));
		}
	}

	/// <summary>
	/// The parameter shadows the static pos. It holds the value at the moment of the click.
	/// </summary>
	private IEnumerator MoveMap(int pos)
	{
		Vector3 position = mapObj.transform.localPosition;
		Vector3 toPosition = default(Vector3);
		float scale = SingletonBehaviour<ScaleManager>.instance.Scale;
		float xRate = SingletonBehaviour<ScaleManager>.instance.XRate;
		float yRate = SingletonBehaviour<ScaleManager>.instance.YRate;
		// Half of the slack between the 1440x1280 map and the visible viewport. Example: with
		// xRate/scale = yRate/scale = 1, num = 240 and num2 = 320, so lane 1 goes to (240, -320)
		// and lane 3 goes to (-240, 320).
		float num = (1440f - 960f * (xRate / scale)) / 2f;
		float num2 = (1280f - 640f * (yRate / scale)) / 2f;
		switch (pos)
		{
		case 1:
			toPosition = new Vector3(num, 0f - num2, 0f);
			break;
		case 2:
			toPosition = Vector3.zero;
			break;
		case 3:
			toPosition = new Vector3(0f - num, num2, 0f);
			break;
		}
		float curTime = Time.realtimeSinceStartup;
		// A 0.2 s tween on real time, so it does not depend on Time.timeScale. It ends early if
		// the component is disabled, but it still snaps to the target and updates the arrows.
		while (Time.realtimeSinceStartup < curTime + 0.2f && enabled)
		{
			float t2 = Time.realtimeSinceStartup - curTime;
			float time = t2 / 0.2f;
			mapObj.transform.localPosition = Lerp(position, toPosition, time);
			yield return null;
		}
		mapObj.transform.localPosition = toPosition;
		BindArrow();
	}

	private Vector3 Lerp(Vector3 from, Vector3 to, float time)
	{
		Vector3 result = default(Vector3);
		// Each axis is interpolated separately with MyTween.Linear, using time as the 0–1
		// fraction.
		result.x = MyTween.Linear(from.x, to.x, time);
		result.y = MyTween.Linear(from.y, to.y, time);
		result.z = MyTween.Linear(from.z, to.z, time);
		return result;
	}

	protected override void DoAfterEnable()
	{
		// Clicking the background shadow closes the whole screen, not only the battle window.
		SingletonBehaviour<Shadow>.instance.BindBackgroundClickAction(OnCloseBtnClick);
	}
}
