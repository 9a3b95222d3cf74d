/*
 * Drives the limited-time boss lobby screen. DoInitShow takes the boss response from HttpWrapper,
 * caches that boss's scene, and then in order fills the labels, loads the 3D scene, starts a
 * once-per-second coroutine, signals onFinished and asks the server for a fresh response.
 * LoadValue is the one place that writes the labels and the CanFight flag, and the coroutine calls
 * it again only when that flag falls out of step with the response. A fight goes from OnFightClick
 * to the formation window, whose callback OnFormationFight returns to the main UI and broadcasts
 * PVE_StartFight. DoEnable subscribes to that event, so DoStartFightClick then opens the battle
 * window with a StartLimitBossReq.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using ProtoBuf;
using UnityEngine;

public sealed class limitbossUIManager : UIManager
{
	public UILabel leaveCount;
	public UILabel totalCount;
	public UIButton fightBtn;
	public UIButton rankBtn;
	public UILabel battleTime;
	public UISprite fightBtnIcon;
	public UISprite icon;
	/// <summary>
	/// Boss state shown by this screen; every property below and LoadValue read it, so it must be
	/// set before any of them runs.
	/// </summary>
	private LimitBossResp myResp;
	private GameObject cfwCam;
	private Camera main3DCamera;
	private GameObject ruleObj;
	/// <summary>
	/// Set only by LoadValue: true when the response says the fight window is open and at least one
	/// attempt is left.
	/// </summary>
	private bool CanFight;

	#region override

	protected override string groupName
	{
		get { return "limitboss"; }
	}

	protected override void InitOther()
	{
		resetTopWindow = true;
		List<UILabel> labels = GetComponent<UILabelContainer>().labels;
		List<UIButton> buttons = GetComponent<UIButtonContainer>().buttons;
		List<UISprite> sprites = GetComponent<UISpriteContainer>().sprites;
		// Controls are taken by index from the container lists, so the order in the prefab's
		// containers must match these positions.
		leaveCount = labels[0];
		totalCount = labels[1];
		fightBtn = buttons[0];
		rankBtn = buttons[1];
		battleTime = labels[2];
		fightBtnIcon = sprites[0];
		icon = sprites[1];

	}

	private string BossName {
		get {
			return myResp.bossName;
		}
	}

	private string SceneName {
		get {
			// Scene and lightmap are looked up from the boss name, so they follow whatever boss
			// the current response names.
			return LimitBossTbl.getScene (BossName);
		}
	}

	private LightmapTime LightTime {
		get {
			return LimitBossTbl.getLightMap (BossName);
		}
	}

	protected override void DoInitShow(object[] pars, Action onFinished)
	{
		myResp = HttpWrapper.instance.GetLimitBossResp();
		List<string> sceneList = new List<string> ();

		// Fills sceneList with this boss's scene so that CacheAssets below loads it before the
		// callback runs.
		AssetHelper.AddScene(sceneList, SceneName, LightTime);
	

		ObjectCache.instance.CacheAssets (false,groupName,null,()=> {
			LoadValue();
			UI3DHelper.instance.Load3DSence(SceneName);
			StartCoroutine(LimitBossTime());
			onFinished();
			// Runs after onFinished, so the screen first shows the cached response and LoadValue
			// runs again once the server answers.
			ReloadValue();
		},sceneList.ToArray());
	}

	#endregion

	public override void AfterReloadValue()
	{
		ReloadValue();
	}


	void ReloadValue()
	{
		// The callback does not read resp; LoadValue reads myResp after the request completes.
		HttpWrapper.instance.LoadLimitBossResp(((resp)=>{
			LoadValue();
		}), null);


	}


	/// <summary>
	/// Refreshes the screen when the fight window opens or closes on its own. For example, TimesUp
	/// turns true with leaveCount 2 while CanFight is still false, and the next one-second tick
	/// calls LoadValue, which enables the button.
	/// </summary>
	IEnumerator LimitBossTime()
	{
		while (true) {

			if(myResp.TimesUp && myResp.leaveCount > 0)
			{
				if(!CanFight)
				{
					LoadValue();
				}
			}
			else
			if(CanFight)
				{
					LoadValue();
				}
			yield return new WaitForSeconds(1);
						
		}
	}

	#region Show3D

	public override void doHide ()
	{
		base.doHide ();
		UI3DHelper.instance.RecycleAll();
	}

	public override void doUnhide ()
	{
		base.doUnhide ();
		DoShow3D ();
	}

	protected override void DoShow3D()
	{
		UI3DHelper.instance.ShowScene(SceneName, Vector3.zero, Vector3.zero,LightTime);
		UI3DHelper.instance.Load3DAniModel(BossName,1,string.Empty,string.Empty,"stand",LimitBossTbl.getPos(BossName),LimitBossTbl.getRotation(BossName), LimitBossTbl.getSize(BossName));
	}

	#endregion


	protected override void DoActive()
	{
		BattleCamera.instance.E ();
	}
	protected override void DeActive()
	{
		Destroy (cfwCam);
		cfwCam = null;
		// Destroying the camera and nulling the field makes the next DoEnable build a new one.
		UI3DHelper.instance.RecycleAll();
		// Unbinds the UpdateValue hook that DoEnable binds.
		TopWindowContent.instance.BindUpdateOther(null);
	}

	protected override void DoEnable()
	{
		base.DoEnable();
		UI3DHelper.instance.ShowScene(SceneName, Vector3.zero, Vector3.zero, LightTime);
		
		// The camera is built only once per activation. Its Depth clear flag and depth 2 draw the
		// 3D boss over cameras with a lower depth, and its culling mask ORs the bits of the
		// Default, Body and Weapon layers.
		if(cfwCam == null)
		{
			cfwCam = new GameObject("LimitBossCam");
			
			main3DCamera = cfwCam.AddComponent<Camera>();
			main3DCamera.clearFlags = CameraClearFlags.Depth;
			main3DCamera.depth = 2;
			main3DCamera.cullingMask = (1 << LayerManager.Default | 1 << LayerManager.Body | 1 << LayerManager.Weapon);
			main3DCamera.fieldOfView = LimitBossTbl.getFOV(BossName);
			main3DCamera.nearClipPlane = 0.01f;
			main3DCamera.farClipPlane = 300f;
			main3DCamera.transform.localPosition =LimitBossTbl.getCamPos (BossName);
			main3DCamera.transform.localRotation = LimitBossTbl.getCamRotation (BossName);
			main3DCamera.orthographic = false;
			
		}
		AudioManager.instance.PlayBg("music_main", true, 2f, 1.0f);
		// Paired with the Unsubscribe in DoDisable, so broadcasts reach this screen only while it
		// is enabled.
		MsgCenterT<int>.instance.Subscribe((int)UIEvents.PVE_StartFight, StartFightClick);

		TopWindowContent.instance.BindUpdateOther(UpdateValue);

	}



	void LoadValue()
	{
		StringBuilder sb = new StringBuilder();
		// Writes one localized line per time window, each with its start and end strings.
		foreach (var t in myResp.times)
		{
			sb.Append(string.Format(Localization.instance.Get("mowangtime"),t.startTimeStr,t.endTimeStr) + "\n");
		}

		string boss = LimitBossTbl.getAtlas(BossName);
		string iconName = LimitBossTbl.getIcon (BossName);
		// The atlas loads asynchronously, so the icon may change after the labels below are
		// already set.
		SingletonBehaviour<AtlasManager>.instance.LoadAtlas(boss, (atlas)=>{
			icon.atlas = atlas;
			icon.spriteName = iconName; icon.MakePixelPerfect();
		});
		battleTime.text = sb.ToString();
		leaveCount.text = myResp.leaveCount.ToString();
		totalCount.text = myResp.totalCount.ToString();
		// Uses the same test as the coroutine, so CanFight stays consistent with the condition
		// that triggers a reload.
		if (myResp.TimesUp && myResp.leaveCount > 0)
		{
			CanFight = true;
			ButtonHelper.SetButtonEnabledOrangeExt(fightBtn, true, false);
			fightBtnIcon.spriteName = "ui_com_tiaozhan1";
		}
		else
		{
			CanFight = false;
			ButtonHelper.SetButtonEnabledOrangeExt(fightBtn, false, false);
			fightBtnIcon.spriteName = "ui_com_tiaozhan2";
		}

	}

	void UpdateValue()
	{
		
		LoadValue();
		
	}

	protected override void DoDisable()
	{
		MsgCenterT<int>.instance.Unsubscribe((int)UIEvents.PVE_StartFight, StartFightClick);
	}

	private void StartFightClick(object obj)
	{
		DoStartFightClick((object[]) obj);
	}

	private void DoStartFightClick(object[] obj)
	{
		StartLimitBossReq req = new StartLimitBossReq();
		// The first element of the broadcast payload is the list of chosen wujiang ids, the same
		// list OnFormationFight checked.
		req.wuJiangs = (List<string>)obj[0];

		TransTo(UIController.instance.uiManager.gameObject, "ui_win_BattleTemp", new object[] { req, true }, true, null);
	}

	private bool CheckLeaveCount()
	{
		// Refreshes the labels first, so the check uses the current myResp.leaveCount.
		LoadValue();
		return CheckStatusHelper.CheckLeaveCount(myResp.leaveCount );
	}

	private bool InTheBattleTime()
	{
		if (!myResp.TimesUp)
		{
			// Shows the allowed time range for two seconds and blocks the fight.
			SingletonBehaviour<FloatView>.instance.Show(
	                string.Format(Localization.instance.Get("mowangbattletime"), myResp.startTimeStr, myResp.endTimeStr), 2.0f);

			return false;
		}

		return true;
	}

	private void OnFightClick(GameObject sender)
	{
		// The time check runs first; CheckLeaveCount runs only inside the window because &&
		// short-circuits.
		if(InTheBattleTime() && CheckLeaveCount())
		{
			Action<object[]> action = OnFormationFight;
			string fightingpower = Localization.instance.Get("fight");
			// The formation window is chosen by team size. For example, maxWuJiangCount 10 opens
			// "ui_win_limitbossformation" and 5 opens "ui_win_pveformation".
			string formationUI = ((myResp.maxWuJiangCount > 5) ? "ui_win_limitbossformation" : "ui_win_pveformation");

			// The four entries are the saved formation, the fight callback, the button caption and
			// a null filter.
			ShowWindow(gameObject, formationUI, new object[] { myResp.formation, action, fightingpower, null }, true, null);
		}
	}

	private void OnRankClick(GameObject sender)
	{
		// Passes 30 to the rank request and opens the rank window with the players it returns.
		HttpWrapper.instance.GetLimitBossRank(30, ((resp) =>
		{
			ShowWindow(this.gameObject, "ui_win_singlerank", new object[] { RankType.LimitBoss, resp.players, Localization.instance.Get("xianrenrankformat") }, true, null);
		}), null);
	}

	private void OnFormationFight(object[] obj)
	{		
		if (CheckStatusHelper.CheckFormationWuJiang((List<string>)obj[0]))
		{
			SingletonBehaviour<BattleLoading>.instance.ResetShow(() =>
			{
				// This callback runs after the loading screen, when this screen may already be
				// destroyed. Unity's overloaded null check catches that case, and then only the
				// loading view is hidden.
				if (this != null  && this.gameObject!=null )
				{
					// Broadcasting after ReturnBack means the PVE_StartFight handler runs once the
					// UI is back on the main manager.
					ReturnBack(UIController.instance.uiManager.gameObject, 1, () =>
					{
						MsgCenterT<int>.instance.Broadcast((int)UIEvents.PVE_StartFight, obj);
					});
				}
				else if(BattleLoading.instance!=null)
				{
                    BattleLoading.instance.Hide();
				}
			});
		}
	}

	private void OnRuleClick(GameObject sender)
	{
		// RuleView hands back its created object through the callback, so later clicks reuse it.
		RuleView.ShowRuleView(gameObject, ruleObj, ERuleType.LimitBoss, (o) => { ruleObj = o; });
	}

	private void OnCloseBtnClick(GameObject sender)
	{
		ReturnBack(sender);
	}
}
