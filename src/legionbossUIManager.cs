/*
 * Drives the legion boss screen. It shows the boss list and, for the selected boss, its rewards,
 * health, ranking and attempts, and it renders the boss model in a 3D scene through its own
 * camera. DoInitShow receives the LegionBoss, LegionInfo and SelfInfo, selects the first boss and
 * loads the scene assets. Selecting another boss swaps the model and re-fetches that boss's data
 * from the server. A coroutine started on enable counts down every inactive boss's leaveTime from
 * real time. Starting a fight goes through the formation window and then a broadcast
 * PVE_StartFight message, which builds the StartLegionBossReq.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public sealed class legionbossUIManager : UIManager
{
	public HurtRankList rankList;

	public LegionBossList bossList;

	public GameObject rankObj;

	public GameObject activeObj;

	public GameObject fightObj;

	public List<RewardItemProp> rewards;

	public GameObject lifeObj;

	public GameObject activeBtn;

	public GameObject timeObj;

	public GameObject fightBtn;

	public UILabel btnlab;

	public UILabel nextActiveTime;

	public UILabel leaveCount;

	public UILabel totalCount;

	public UILabel myRank;

	public UILabel myHurt;

	public UILabel life;

	public UILabel title;

	public UISprite progress;

	private LegionBoss legionBoss;

	private LegionBossItem currentBoss;

	private LegionInfo legionInfo;

	private SelfInfo selfInfo;

	private GameObject cfwCam;

	private Camera main3DCamera;

	private GameObject bossObj;

	protected override void InitOther()
	{
		// Widgets are wired by their position in the container lists, so reordering the prefab's
		// entries changes which object each field drives.
		List<GameObject> pars = base.GetComponent<GameObjectContainer>().pars;
		List<UILabel> labels = base.GetComponent<UILabelContainer>().labels;
		List<UISprite> sprites = base.GetComponent<UISpriteContainer>().sprites;
		this.rankList = pars[0].AddComponent<HurtRankList>();
		this.bossList = pars[1].AddComponent<LegionBossList>();
		this.rankObj = pars[2];
		this.activeObj = pars[3];
		this.fightObj = pars[4];
		// Four reward slots; LoadValue hides any slot beyond the boss's reward count.
		this.rewards = new List<RewardItemProp>
		{
			pars[5].AddComponent<RewardItemProp>(),
			pars[6].AddComponent<RewardItemProp>(),
			pars[7].AddComponent<RewardItemProp>(),
			pars[8].AddComponent<RewardItemProp>()
		};
		this.lifeObj = pars[9];
		this.activeBtn = pars[10];
		this.timeObj = pars[11];
		this.fightBtn = pars[12];
		// Label index 7 is the fight button caption; it sits outside the order used by the other
		// labels.
		this.btnlab = labels[7];
		this.nextActiveTime = labels[0];
		this.leaveCount = labels[1];
		this.totalCount = labels[2];
		this.myRank = labels[3];
		this.myHurt = labels[4];
		this.life = labels[5];
		this.title = labels[6];
		this.progress = sprites[0];
		// Picking a boss in the list routes to OnBossClick, which replaces the model and reloads
		// the boss's data.
		this.bossList.OnDetailClick = new Action<LegionBossItem>(this.OnBossClick);
	}

	private string SceneName
	{
		get
		{
			return "worldboss";
		}
	}

	private LightmapTime LightTime
	{
		get
		{
			return LightmapTime.Day;
		}
	}

	/// <summary>
	/// pars must hold LegionBoss, LegionInfo and SelfInfo in that order. The boss list must be
	/// non-empty, because its first entry becomes the selection.
	/// </summary>
	protected override void DoInitShow(object[] pars, Action onFinished)
	{
		this.legionBoss = (pars[0] as LegionBoss);
		this.legionInfo = (pars[1] as LegionInfo);
		this.selfInfo = (pars[2] as SelfInfo);
		this.currentBoss = this.legionBoss.bosses[0];
		List<string> list = new List<string>
		{
			"ui_item_hurtrank",
			"ui_item_legionboss"
		};
		AssetHelper.AddScene(list, this.SceneName, this.LightTime);
		// Loading the 3D scene and filling the list both wait for the cached assets, and
		// onFinished is called only after they complete.
		SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, this.groupName, null, delegate
		{
			SingletonBehaviour<UI3DHelper>.instance.Load3DSence(this.SceneName);
			this.bossList.UpdateList(this.legionBoss.bosses, 0);
			this.bossList.CheckedValue = this.currentBoss;
			onFinished();
		}, list.ToArray());
	}

	/// <summary>
	/// Redraws from the cached item first so the panel updates at once, then requests the server's
	/// copy. UpdateBossItem writes the reply into the matching list item; when currentBoss is that
	/// item, the second LoadValue shows the fresh data.
	/// </summary>
	public void ReloadBoss()
	{
		this.LoadValue();
		ReloadLegionBossItemReq request = new ReloadLegionBossItemReq();
		request.legionId = this.legionInfo.id;
		request.bossId = this.currentBoss.bossId;
		SingletonBehaviour<HttpWrapper>.instance.HttpRequest<ReloadLegionBossItemReq, LegionBossItem>("ReloadLegionBossItem", request, delegate(LegionBossItem resp)
		{
			this.legionBoss.UpdateBossItem(resp);
			this.LoadValue();
			this.bossList.UpdateValue(this.currentBoss);
		}, null, true, true, true, true);
	}

	/// <summary>
	/// The rank list is repositioned only when it is visible, and LoadValue makes it visible only
	/// for an active boss.
	/// </summary>
	protected override void DoShowUI()
	{
		base.DoShowUI();
		this.bossList.Reposition();
		if (this.rankObj.activeInHierarchy)
		{
			this.rankList.Reposition();
		}
	}

	/// <summary>
	/// Hiding recycles the 3D objects and turns off the camera; doUnhide rebuilds the scene and
	/// model and turns the camera back on.
	/// </summary>
	public override void doHide()
	{
		base.doHide();
		SingletonBehaviour<UI3DHelper>.instance.RecycleAll();
		this.cfwCam.SetActive(false);
	}

	public override void doUnhide()
	{
		base.doUnhide();
		this.DoShow3D();
		this.cfwCam.SetActive(true);
	}

	protected override void DoShow3D()
	{
		SingletonBehaviour<UI3DHelper>.instance.ShowScene(this.SceneName, Vector3.zero, Vector3.zero);
		this.Load3DModel();
	}

	protected override void DoActive()
	{
		SingletonBehaviour<BattleCamera>.instance.Hide();
	}

	/// <summary>
	/// Destroys the camera that DoEnable created, clears the top-window hook, and stops the
	/// countdown coroutine using the same name it was started with.
	/// </summary>
	protected override void DeActive()
	{
		UnityEngine.Object.Destroy(this.cfwCam);
		this.cfwCam = null;
		SingletonBehaviour<UI3DHelper>.instance.RecycleAll();
		SingletonBehaviour<TopWindowContent>.instance.BindUpdateOther(null);
		base.StopCoroutine("RefreshActiveTime");
	}

	protected override void DoEnable()
	{
		base.DoEnable();
		// The camera is created once and kept across enables until DeActive destroys it.
		if (this.cfwCam == null)
		{
			this.cfwCam = new GameObject("LegionBossCam");
			this.main3DCamera = this.cfwCam.AddComponent<Camera>();
			this.main3DCamera.clearFlags = CameraClearFlags.Depth;
			this.main3DCamera.depth = 2f;
			// Draws only the Default, Body and Weapon layers. Because it clears only depth and has
			// depth 2, it renders over cameras with a lower depth.
			this.main3DCamera.cullingMask = (1 << LayerManager.Default | 1 << LayerManager.Body | 1 << LayerManager.Weapon);
			this.main3DCamera.fieldOfView = 35f;
			this.main3DCamera.nearClipPlane = 0.01f;
			this.main3DCamera.farClipPlane = 300f;
			this.main3DCamera.transform.localPosition = new Vector3(2.8f, 1.2f, 1.4f);
			this.main3DCamera.transform.localRotation = Quaternion.Euler(355f, 335f, 0f);
			this.main3DCamera.orthographic = false;
		}
		SingletonBehaviour<AudioManager>.instance.PlayBg("music_main", true, 2f, 1f);
		// Subscribed here and removed in DoDisable, so fight start messages are handled only while
		// the screen is enabled.
		MsgCenterT<int>.instance.Subscribe((int)UIEvents.PVE_StartFight, this.StartFightClick);
		// Lets the top window refresh this screen through ReloadBoss.
		SingletonBehaviour<TopWindowContent>.instance.BindUpdateOther(new Action(this.ReloadBoss));
		base.StartCoroutine("RefreshActiveTime");
	}

	protected override void DoDisable()
	{
		MsgCenterT<int>.instance.Unsubscribe((int)UIEvents.PVE_StartFight, this.StartFightClick);
	}

	private void StartFightClick(object obj)
	{
		this.DoStartFightClick((object[])obj);
	}

	/// <summary>
	/// obj[0] is the wuJiang id list broadcast by OnFormationFight. The request is handed to the
	/// battle window together with true.
	/// </summary>
	private void DoStartFightClick(object[] obj)
	{
		StartLegionBossReq info = new StartLegionBossReq();
		info.legionId = this.legionInfo.id;
		info.bossId = this.currentBoss.bossId;
		info.level = this.currentBoss.level;
		info.wuJiangs = (List<string>)obj[0];
		this.ShowWindowWithOthersHide(SingletonBehaviour<UIController>.instance.uiManager.gameObject, "ui_win_BattleTemp", new object[]
		{
			info,
			true
		}, true, null);
	}

	private void OnBossClick(LegionBossItem boss)
	{
		this.currentBoss = boss;
		this.Recycle3DModel();
		this.Load3DModel();
		this.ReloadBoss();
	}

	private void Recycle3DModel()
	{
		if (this.bossObj != null)
		{
			LocalUtils.Utils.Free(this.bossObj);
			this.bossObj = null;
		}
	}

	private void Load3DModel()
	{
		// The size row id is bossId followed by level; for example, bossId "b1" at level 3 looks
		// up "b13". bossObj is set only when the callback fires, so Recycle3DModel frees nothing
		// before then.
		SingletonBehaviour<UI3DHelper>.instance.Load3DAniModel(this.currentBoss.bossId, 1, string.Empty, string.Empty, "stand", new Vector3(0f, 0f, 13f), new Vector3(0f, 180f, 0f), LegionBossTbl.getSize(this.currentBoss.bossId + this.currentBoss.level.ToString()), delegate(GameObject obj)
		{
			this.bossObj = obj;
		}, false);
	}

	/// <summary>
	/// Fills the panel from currentBoss. An active boss shows health, ranking and attempts; an
	/// inactive one shows the activate area and, while leaveTime is positive, a countdown.
	/// </summary>
	private void LoadValue()
	{
		for (int i = 0; i < this.rewards.Count; i++)
		{
			if (i < this.currentBoss.rewards.Count)
			{
				this.rewards[i].gameObject.SetActive(true);
				this.rewards[i].BindValue(this.currentBoss.rewards[i], false);
			}
			else
			{
				this.rewards[i].gameObject.SetActive(false);
			}
		}
		this.title.text = LegionBossTbl.getTitle(this.currentBoss.bossId + this.currentBoss.level.ToString());
		if (this.currentBoss.isActive)
		{
			this.activeObj.SetActive(false);
			this.fightObj.SetActive(true);
			this.rankObj.SetActive(true);
			this.lifeObj.SetActive(true);
			this.rankList.UpdateList(this.currentBoss.players, 0);
			this.rankList.Reposition();
			// A rank of zero or less is shown as the localized unladder text.
			this.myRank.text = ((this.currentBoss.myRank > 0) ? this.currentBoss.myRank.ToString() : Localization.instance.Get("unladder"));
			this.myHurt.text = this.currentBoss.myHurt.ToString();
			// Health ratio; for example, 2500 left of 10000 gives a fill of 0.25 and the label
			// 25.00.
			float num = (float)this.currentBoss.leaveLife / (float)this.currentBoss.totalLife;
			this.progress.fillAmount = num;
			// Full health prints exactly 100; any other value is printed with the fixed-point
			// format of the percentage.
			string arg = ((double)Math.Abs((float)(this.currentBoss.leaveLife - this.currentBoss.totalLife)) >= 0.0001) ? string.Format("{0:F}", num * 100f) : "100";
			this.life.text = string.Format(Localization.instance.Get("legionboss_life"), arg);
			this.leaveCount.text = this.currentBoss.leaveCount.ToString();
			this.totalCount.text = this.currentBoss.totalCount.ToString();
			ButtonHelper.SetButtonEnabledOrangeExt(this.fightBtn, this.currentBoss.leaveCount > 0, false);
			this.btnlab.color = ((this.currentBoss.leaveCount <= 0) ? new Color(0f, 0f, 0f) : new Color(0f, 0f, 0f));
		}
		else
		{
			this.activeObj.SetActive(true);
			this.fightObj.SetActive(false);
			this.rankObj.SetActive(false);
			this.lifeObj.SetActive(false);
			this.BindActiveObj();
			// ShowFreeTime only reads leaveTime; RefreshActiveTime is what lowers it.
			if (this.currentBoss.leaveTime > 0L)
			{
				base.StartCoroutine("ShowFreeTime");
			}
		}
	}

	/// <summary>
	/// With no cooldown left, only a Chief or SubChief gets an enabled activate button. During a
	/// cooldown, the button is disabled for everyone and the timer is shown.
	/// </summary>
	private void BindActiveObj()
	{
		if (this.currentBoss.leaveTime <= 0L)
		{
			ButtonHelper.SetButtonEnabledOrangeExt(this.activeBtn, this.selfInfo.memberType == "Chief" || this.selfInfo.memberType == "SubChief", true);
			this.timeObj.SetActive(false);
		}
		else
		{
			ButtonHelper.SetButtonEnabledOrangeExt(this.activeBtn, false, false);
			this.timeObj.SetActive(true);
		}
	}

	/// <summary>
	/// Refreshes the countdown text once a second until leaveTime reaches zero, then rebinds the
	/// activate area. Hours are total hours, so 90000000 ms shows 25 hours and 0 minutes.
	/// </summary>
	private IEnumerator ShowFreeTime()
	{
		while (this.currentBoss.leaveTime > 0L)
		{
			TimeSpan activeTs = TimeSpan.FromMilliseconds((double)this.currentBoss.leaveTime);
			int leaveHours = (int)activeTs.TotalHours;
			int leaveMinutes = activeTs.Minutes;
			this.nextActiveTime.text = string.Format(Localization.instance.Get("legionboss_activetime"), this.CompleteZero(leaveHours), this.CompleteZero(leaveMinutes));
			yield return new WaitForSeconds(1f);
		}
		this.BindActiveObj();
		yield break;
	}

	/// <summary>
	/// Runs every frame and subtracts whole elapsed seconds from every inactive boss that has a
	/// cooldown. lastTime advances only by the seconds consumed, so fractions carry over: after 2.7
	/// s, 2000 ms is subtracted and 0.7 s is kept for the next pass.
	/// </summary>
	private IEnumerator RefreshActiveTime()
	{
		float lastTime = Time.realtimeSinceStartup;
		for (;;)
		{
			float dt = Time.realtimeSinceStartup;
			int realSec = Mathf.FloorToInt(dt - lastTime);
			if (realSec > 0)
			{
				for (int i = 0; i < this.legionBoss.bosses.Count; i++)
				{
					LegionBossItem item = this.legionBoss.bosses[i];
					if (!item.isActive && item.leaveTime > 0L)
					{
						item.leaveTime -= (long)(realSec * 1000);
					}
				}
				lastTime += (float)realSec;
			}
			yield return null;
		}
	}

	/// <summary>
	/// Pads single digits; for example, 7 becomes "07" and 12 stays "12".
	/// </summary>
	private string CompleteZero(int num)
	{
		if (num < 10)
		{
			return "0" + num;
		}
		return string.Empty + num;
	}

	/// <summary>
	/// Non-leaders get the status 5 message locally, and no request is sent. For leaders, the reply
	/// replaces currentBoss's state and the status text is shown; on NoSuchArmy, confirming the
	/// warning closes the screen.
	/// </summary>
	private void OnactivebtnClick(GameObject sender)
	{
		Localization loc = Localization.instance;
		if (this.selfInfo.memberType == "Chief" || this.selfInfo.memberType == "SubChief")
		{
			ActiveLegionBossReq request = new ActiveLegionBossReq();
			request.legionId = this.legionInfo.id;
			request.bossId = this.currentBoss.bossId;
			SingletonBehaviour<HttpWrapper>.instance.HttpRequest<ActiveLegionBossReq, ActiveLegionBossResp>("ActiveLegionBoss", request, delegate(ActiveLegionBossResp resp)
			{
				this.currentBoss.CopyFrom(resp.legionBossItem);
				this.LoadValue();
				this.ShowWarning(loc.Get("tip"), loc.Get("legionboss_summonstatus_" + resp.status), loc.Get("sure"), delegate
				{
					if (resp.status == SummonStatus.NoSuchArmy)
					{
						this.OnCloseBtnClick(base.gameObject);
					}
				}, false);
			}, null, true, true, true, true);
		}
		else
		{
			this.ShowWarning(loc.Get("tip"), loc.Get("legionboss_summonstatus_" + 5), loc.Get("sure"), null, false);
		}
	}

	/// <summary>
	/// Opens the formation window with the boss's formation, using OnFormationFight as the confirm
	/// action.
	/// </summary>
	private void OnfightbtnClick(GameObject sender)
	{
		Action<object[]> res_confirm = new Action<object[]>(this.OnFormationFight);
		string cancel_confirm_text = Localization.instance.Get("fight");
		this.ShowWindow(base.gameObject, "ui_win_limitbossformation", new object[]
		{
			this.currentBoss.formation,
			res_confirm,
			cancel_confirm_text,
			null
		}, true, null);
	}

	/// <summary>
	/// Once the wuJiang check passes, the loading screen is shown and this screen returns to the
	/// main UI. Only then is PVE_StartFight broadcast with the same array. If this object was
	/// destroyed in the meantime, the loading screen is hidden instead.
	/// </summary>
	private void OnFormationFight(object[] obj)
	{
		if (!CheckStatusHelper.CheckFormationWuJiang((List<string>)obj[0]))
		{
			return;
		}
		SingletonBehaviour<BattleLoading>.instance.ResetShow(delegate
		{
			if (this != null && base.gameObject != null)
			{
				this.ReturnBack(SingletonBehaviour<UIController>.instance.uiManager.gameObject, 1, delegate
				{
					MsgCenterT<int>.instance.Broadcast((int)UIEvents.PVE_StartFight, obj);
				});
			}
			else if (SingletonBehaviour<BattleLoading>.instance != null)
			{
				SingletonBehaviour<BattleLoading>.instance.Hide();
			}
		});
	}

	/// <summary>
	/// Shows the rank reward table, marked with the player's rank on the current boss.
	/// </summary>
	private void OnRewardClick(GameObject sender)
	{
		CheckRewardResp prm = new CheckRewardResp();
		prm.records = this.legionBoss.rankRewards;
		prm.myRank = this.currentBoss.myRank;
		this.ShowWindow(base.gameObject, "ui_win_rankreward", new object[]
		{
			prm
		}, true, null);
	}

	private void OnCloseBtnClick(GameObject sender)
	{
		this.ReturnBack(base.gameObject, null);
	}

	protected override string groupName
	{
		get
		{
			return "legionboss";
		}
	}
}
