/*
 * Drives the battle screen's overlay: the boss panel, the combo counter, the auto-release toggle,
 * and the start and end sequences. It wires fixed container slots into fields, then reacts to
 * message-center events and to base-class hooks such as AddPerson, PersonDead, DecreaseBlood and
 * BattleEnd. DoInitShow must run before init, because init reads the canAutoRelease flag that
 * DoInitShow stores. The soul-arrival subscription made in init lasts until ComboEnd or DeActive
 * removes it. Several coroutines are started by name so they can be stopped and restarted by the
 * same name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LocalUtils.Animations;

public sealed class battleUIManager : BattleBaseUIManager
{
	/// <summary>
	/// Key under which the player's auto-release choice is persisted in LocalPlayerData.
	/// </summary>
	const string autoReleaseKey = "autoRelease";
	public UISprite autoReleaseTex;
	public UILabel bossName;
	public UISprite bossNuqi;
	public UISprite bossXue;
	public UISprite bossIcon;
	public GameObject boss;
	/// <summary>
	/// Static, so it is shared by every instance; LevelLoadedObj treats a value of 1 or more like
	/// canAutoRelease.
	/// </summary>
	public static int star = 0;
	public UILabel comboCountLabel;
	public GameObject comboRoot;
	public UISprite ComboFront;
	public GameObject autoReleaseBtn;

	public UI3DFX canRealeaseFx;
	public UI3DFX killFx;
	public UI3DFX killAddFx;

	/// <summary>
	/// Soldier currently shown in the boss panel; DoEnable clears it and OnBoss sets it.
	/// </summary>
	Soldier bossSoldier;

	/// <summary>
	/// Number of soul arrivals counted since init reset it; it drives both the combo label and the
	/// fill bar.
	/// </summary>
	int comboCount;
	int increaseEnergy;
	/// <summary>
	/// True while DoShowCombo is animating, so that ShowCombo extends the current animation instead
	/// of starting a second one.
	/// </summary>
	bool inShowCombo;
	float startShowTime;

	/// <summary>
	/// Copied from pars[1] in DoInitShow before that slot is overwritten; it gates the auto-release
	/// toggle.
	/// </summary>
	bool canAutoRelease;

	protected override void InitOther ()
	{
		base.InitOther ();
		hideTopWindow = true;
		var labels = GetComponent<UILabelContainer> ().labels;
		var sprites = GetComponent<UISpriteContainer> ().sprites;
		var gos = GetComponent<GameObjectContainer> ().pars;
		var ui3dfx = GetComponent<UI3DFxContainer> ().ui3dFx;

		// Indices must match the order of entries in each container component on this GameObject;
		// a reordered container binds the wrong widget.
		autoReleaseTex = sprites [2];

		bossName = labels [1];
		bossNuqi = sprites [3];
		bossXue = sprites [4];
		bossIcon = sprites [5];
		boss = gos [1];
		comboCountLabel = labels [2];
		comboRoot = gos [2];
		ComboFront = sprites [6];
		autoReleaseBtn = gos [3];

		canRealeaseFx = ui3dfx [1];
		killFx = ui3dfx [2];
		killAddFx = ui3dfx [3];
	}

	protected override void SetAutoRelease (bool autoRelease)
	{
		base.SetAutoRelease (autoRelease);
		if (autoRelease)
			autoReleaseTex.spriteName = "ui_com_ziti_gjz";
		else
			autoReleaseTex.spriteName = "ui_com_ziti_zdzd";
	}

	void DoPVEStart (object obj)
	{
		if (obj is StartPVEPB) {
			// ShowTime is started by name in ShowStartDialog, and only a name-started coroutine
			// can be stopped by name like this.
			StopCoroutine ("ShowTime");
			StartPVEPB startpve = (StartPVEPB)obj;
			string key = PVEHelper.GetXiaoGuanKey (startpve.daguanID, startpve.xiaoguanID) + "_START";
			SingletonBehaviour<BattleCamera>.instance.useMultiplier = true;
			// Stages 1-4 and 1-9 show a rule dialog first and open the start dialog only when it
			// closes; every other stage goes straight to the dialog.
			if (startpve.daguanID == 1 && startpve.xiaoguanID == 4) {
				RuleDialogView.ShowRuleDialogView (gameObject, ERuleDialogType.PVE_GongCheng, () =>
				{
					ShowStartDialog (key);
				});

			} else if (startpve.daguanID == 1 && startpve.xiaoguanID == 9) {
				RuleDialogView.ShowRuleDialogView (gameObject, ERuleDialogType.PVE_ShouCheng, () =>
				{
					ShowStartDialog (key);
				});

			} else {
				ShowStartDialog (key);
			}
		} else {
			StartCoroutine (ShowStart ("ui_com_gamestart1","ui_com_gamestart2",true));
			SingletonBehaviour<BattleCamera>.instance.useMultiplier = false;
			SingletonBehaviour<LevelBehaviour>.instance.DoStartBattle ();
		}

	}

	void ShowStartDialog (string key)
	{
		// The battle start, the timer and the zoom lock are all deferred into the dialog's
		// completion callback.
		SingletonBehaviour<UIDialog>.instance.Debate (key, null, delegate {
			StartCoroutine ("ShowTime");
			StartCoroutine (ShowStart ("ui_com_gamestart1","ui_com_gamestart2",true));
			SingletonBehaviour<LevelBehaviour>.instance.DoStartBattle ();
			SingletonBehaviour<BattleCamera>.instance.enableZoom = false;
		});
	}

	protected override void DoActive ()
	{
		base.DoActive ();
		MsgCenterT<int>.instance.Subscribe (ConstantMessages.START_PVE, DoPVEStart);
		MsgCenterT<int>.instance.Subscribe (ConstantMessages.MSG_BOSS_COME, OnBossCome);
		MsgCenterT<int>.instance.Subscribe (ConstantMessages.COMBO_END, ComboEnd);
	}

	protected override void DeActive ()
	{
		base.DeActive ();
		MsgCenterT<int>.instance.Unsubscribe (ConstantMessages.START_PVE, DoPVEStart);
		MsgCenterT<int>.instance.Unsubscribe (ConstantMessages.MSG_BOSS_COME, OnBossCome);
		MsgCenterT<int>.instance.Unsubscribe (ConstantMessages.MSG_SOUL_ARRIVED, SoulArrived);
		MsgCenterT<int>.instance.Unsubscribe (ConstantMessages.COMBO_END, ComboEnd);
	}

	void OnBossCome (object obj)
	{
		if (gameObject.activeInHierarchy)
			StartCoroutine (ShowStart ("ui_com_dijianglaixi_1","ui_com_dijianglaixi_2",false));
	}

	void init ()
	{
		// In a replay, auto release is forced off and its button hidden. Otherwise the stored
		// preference is applied only when canAutoRelease is set.
		if (SingletonBehaviour<LevelBehaviour>.instance.isReplay) {
			SetAutoRelease (false);
			autoReleaseBtn.SetActive (false);
		} else {
			autoReleaseBtn.SetActive (true);
			if (canAutoRelease) {
				bool _ = LocalPlayerData.GetBool (autoReleaseKey, false);
				SetAutoRelease (_);
				PlayReleaseFx (_);
			} else {
				SetAutoRelease (false);
			}
		}
		comboCount = 0;
		comboCountLabel.text = string.Empty;
		ComboFront.fillAmount = 0;
		comboRoot.SetActive (false);
		// Combo counting starts here; ComboEnd or DeActive removes this subscription.
		MsgCenterT<int>.instance.Subscribe (ConstantMessages.MSG_SOUL_ARRIVED, SoulArrived);
	}

	protected override void PersonDead (object obj)
	{
		base.PersonDead (obj);
		Soldier person = (Soldier)obj;
		// Only deaths in camp B reveal the combo widget, and only with an empty bar and label the
		// first time it appears.
		if (person.campType == Soldier.CampType.B) {
			if (!comboRoot.activeSelf) {
				ComboFront.fillAmount = 0f;
				comboCountLabel.text = string.Empty;
				comboRoot.SetActive (true);
			}
		}
	}

	void SoulArrived (object obj)
	{
		comboCount++;
		// The message payload must be a bool; it decides whether the kill-add effect replays.
		ShowCombo ((bool)obj);
	}

	void ComboEnd (object obj)
	{
		MsgCenterT<int>.instance.Unsubscribe (ConstantMessages.MSG_SOUL_ARRIVED, SoulArrived);
		// The final combo value comes from the message payload rather than from comboCount.
		string str = obj.ToString ();
		comboCountLabel.text = str;
	}

	protected override void DoInitShow (object[] pars, System.Action onFinished)
	{
		// pars needs at least two entries, with a bool at index 1. The caller's array is copied so
		// that slot 1 can be forced to true for the base class without changing the caller's
		// array.
		canAutoRelease = (bool)pars [1];
		object[] _pars = new object[pars.Length];
		for (int i = 0; i < pars.Length; i++)
			_pars [i] = pars [i];
		_pars [1] = true;
			
		if (_pars.Length > 2)
			showms = (bool)_pars [2];
		else
			showms = SingletonBehaviour<LevelBehaviour>.instance.mode == LevelBehaviour.Mode.PVE_DEF;

		base.DoInitShow (_pars, onFinished);
		init ();
	}

	protected override void BattleEnd (object obj)
	{
		base.BattleEnd (obj);
		BattleEndInfo info = (BattleEndInfo)obj;

		// The record for this battle is added before any window is chosen, so every end window
		// below receives it.
		hurtRecords.Add (GetHurtRecord (info));

		if (info.info is AlwaysAttackBattleReq)
			ShowWindow (this.gameObject, "ui_win_alwaysattackbattleend", new object[]{ info,hurtRecords });
		else if (info.info is StartMoWangReq)
			ShowWindow (this.gameObject, "ui_win_mowangbattleend", new object[]{ info,hurtRecords });
		else if (info.info is StartXianRenReq)
			ShowWindow (this.gameObject, "ui_win_xianrenbattleend", new object[]{ info,hurtRecords });
        else if (info.info is StartHengSaoReq)
            ShowWindow(this.gameObject, "ui_win_hengsaobattleend", new object[] { info });
        else if (info.info is GuoGuanBattleReq)
        {
            // The window opens only after the HTTP callback returns, so the hurt records can use
            // the current stage from guoGuanInfo.
            SingletonBehaviour<HttpWrapper>.instance.CheckGuoGuanInfo((GuoGuanInfo guoGuanInfo) =>
            {
               
                ChangeHurtRecords(hurtRecords, "guoguanzhanjiang", guoGuanInfo.current.ToString());
                ShowWindow(this.gameObject, "ui_win_GuoGuanBattleEnd", new object[] { info, hurtRecords });
            });
        }
        else if (info.info is StartPVEPB)
        {
            StartPVEPB spp = info.info as StartPVEPB;
            ChangeHurtRecords(hurtRecords, "pve_xiaoguan", PVEHelper.GetXiaoGuanKey(spp.daguanID, spp.xiaoguanID));
            // The screen is hidden first. On a win, the stage's "_END" dialog runs before the
            // result window; on a loss, the window opens at once.
            gameObject.SetActive(false);
            if (info.isWin)
            {
                StartPVEPB startpve = (StartPVEPB)info.info;
                string key = PVEHelper.GetXiaoGuanKey(startpve.daguanID, startpve.xiaoguanID) + "_END";
                SingletonBehaviour<UIDialog>.instance.Debate(key, null, delegate
                {
                    ShowWindow(this.gameObject, "ui_win_battleend", new object[] { info, duaration, hurtRecords });
                });

            }
            else
            {
                ShowWindow(this.gameObject, "ui_win_battleend", new object[] { info, duaration, hurtRecords });
            }
        }
        else
        {
            if (info.info is StartLieZhuanReq)
            {
                StartLieZhuanReq startLieZhuanReq = (StartLieZhuanReq)info.info;
                ChangeHurtRecords(hurtRecords, "pve_liezhuan", PVEHelper.GetLieZhuanKey(startLieZhuanReq.wuJiangName, startLieZhuanReq.xiaoguanId));
            }
            else if (info.info is StartQunXiongReq)
            {
                StartQunXiongReq sqr = (StartQunXiongReq)info.info;
                ChangeHurtRecords(hurtRecords, "qunxiong", QunXiongTbl.GetXiaoGuanKey(sqr.daGuanId, sqr.xiaoGuanId));
            }
            ShowWindow(this.gameObject, "ui_win_battleend", new object[] { info, duaration, hurtRecords });
        }
	}

	void ChangeHurtRecords (List<HurtRecord> hurtRecords, string tblName, string key)
	{
		// Each enemy's star becomes the larger of the table's stage star and the actor's
		// initialstar; for example, stage 3 and initial 5 give 5. breakLevel is copied unchanged.
		var gStar = ResTableFullNameWrapper.GetIntItem (tblName, key, "star");
		var breakLevel = ResTableFullNameWrapper.GetIntItem (tblName, key, "breakLevel");
		foreach (var hurtRecord in hurtRecords) {
			foreach (var huriItem in hurtRecord.enemyHurts) {
				int _ = ResTableFullNameWrapper.GetIntItem ("actor", huriItem.wuJiangName, "initialstar");
				huriItem.star = gStar >= _ ? gStar : _;
				huriItem.breakLevel = breakLevel;
			}
		}
	}

	protected override void AddPerson (object obj)
	{
		base.AddPerson (obj);
		Soldier person = ((Soldier)obj);
		// A boss outside camp B takes the panel only when no boss is shown yet, unless it is a
		// door, which always takes over. A camp-B soldier takes it only if it is a door.
		if ((person.campType != Soldier.CampType.B && person.isBoss && (!boss.activeSelf || person.isMyDoor))
			|| (person.campType == Soldier.CampType.B && person.isMyDoor)) {
			OnBoss (person);
		}
	}

	IEnumerator DoShowCombo ()
	{
		inShowCombo = true;
		var tra = comboCountLabel.transform;
		startShowTime = Time.time;
		float now = startShowTime;
		// Progress is elapsed/0.4. Before about 0.267 s the scale runs from 1 toward 2.5, then
		// from 2.5 toward 1.5; for example, 0.2 s gives progress 0.5 in the first phase.
		while (now - startShowTime < 0.4f) {
			float scale = 1;
			scale = now - startShowTime < 0.26666668f ? MyTween.Linear (1, 2.5f, (now - startShowTime) / 0.4f) : MyTween.Linear (2.5f, 1.5f, (now - startShowTime) / 0.4f);
			tra.localScale = new Vector3 (scale, scale, scale);
			yield return null;
			now = Time.time;
		}
		// The scale is pinned at 1.5 when the loop ends so that the last frame's value does not
		// linger.
		tra.localScale = new Vector3 (1.5f, 1.5f, 1.5f);
		inShowCombo = false;
	}

	void ShowCombo (bool showFx)
	{
        // These four modes keep comboCount rising but show nothing.
        if (SingletonBehaviour<LevelBehaviour>.instance.mode == LevelBehaviour.Mode.PVE_WORLDBOSS
            || SingletonBehaviour<LevelBehaviour>.instance.mode == LevelBehaviour.Mode.PVE_LIMIT_WORLDBOSS
			|| SingletonBehaviour<LevelBehaviour>.instance.mode == LevelBehaviour.Mode.PVE_TEST
			|| SingletonBehaviour<LevelBehaviour>.instance.mode == LevelBehaviour.Mode.PVE_ZhanDouMeiRi) {
			return;
		}
		if (!comboRoot.activeSelf) {
			comboRoot.SetActive (true);
		}
		comboCountLabel.text = comboCount.ToString ();
		// Eighty kills fill the bar, with a 0.02 floor: 40 gives 0.52, and 79 gives about 1.0075,
		// clamped to 1. The kill effect starts at 80.
		float percent = comboCount / 80f + 0.02f;
		ComboFront.fillAmount = percent > 1 ? 1 : percent;
	

		if (comboCount >= 80 && !killFx.IsPlaying) {
			killFx.Play ();
		}

		if (showFx) {
			// Children of the effect are destroyed back to front so that the loop's indices stay
			// valid as each child is removed.
			for (int i = killAddFx.transform.childCount - 1; i>=0; i--) {
				killAddFx.Stop ();
				UnityEngine.Object.Destroy (killAddFx.transform.GetChild (i).gameObject);
			}
			killAddFx.Play ();
		}

		// Resetting startShowTime restarts the running animation's clock rather than stacking a
		// second coroutine.
		if (inShowCombo) {
			startShowTime = Time.time;
		} else if (gameObject.activeInHierarchy)
			StartCoroutine ("DoShowCombo");
	}

	protected override void DecreaseBlood (object obj)
	{
		if (!gameObject.activeSelf)
			return;
			
		base.DecreaseBlood (obj);
		// The payload is an object array whose first element is the damaged Soldier.
		Soldier person = (Soldier)((object[])obj) [0];
		if (person == bossSoldier) {
			DecreaseBossBlood ();
		}
	}

	void OnautoReleaseClick (GameObject sender)
	{
		if (canAutoRelease) {
			// The stored preference is flipped, saved and applied in one step. Without
			// canAutoRelease, a localized hint shows for 2 seconds instead.
			bool _ = LocalPlayerData.GetBool (autoReleaseKey, false);
			_ = !_;
			LocalPlayerData.SetBool (autoReleaseKey, _);
			SetAutoRelease (_);
			PlayReleaseFx (_);
		} else {
			SingletonBehaviour<FloatView>.instance.Show (Localization.instance.Get ("autoreleasethreestar"), 2f, 0.5f);
		}
	}

	void PlayReleaseFx (bool autoRelease)
	{
		// The effect plays while auto release is off and stops once it is on.
		if (!autoRelease) {
			if (!canRealeaseFx.IsPlaying) {
				canRealeaseFx.Play ();
			}
		} else {
			canRealeaseFx.Stop ();
		}
	}

	bool ShowHint (GameObject obj)
	{
		FightWuJiang fightWuJiang = obj.GetComponent<FightWuJiang> ();
		return fightWuJiang.isSkillReady ();
	}

	void DecreaseBossBlood ()
	{
		// The panel's bar is the boss's current blood divided by its max blood, for example
		// 300/1200 gives 0.25.
		bossXue.fillAmount = (float)bossSoldier.currentBlood / (float)bossSoldier.maxBlood;
	}

	IEnumerator ShowBoss ()
	{
		boss.SetActive (true);
		// The panel stays up until the boss leaves battle or this component is disabled.
		while (bossSoldier.inBattle && enabled) {
			yield return null;
		}
		boss.SetActive (false);
	}

	IEnumerator BossNuqi ()
	{
        while (bossSoldier.inBattle && enabled)
        {
            int increaseEnergy = 5;
            // The bar follows Mp/maxMp and is written only when it differs from the current fill
            // by more than the 0.02 tolerance.
            float num = (float)bossSoldier.Mp / (float)bossSoldier.maxMp;
            if (!LocalUtils.Utils.Equals(bossNuqi.fillAmount, num, 0.02f))
            {
                bossNuqi.fillAmount = num;
            }
            yield return 0.5f;
        }
	}

	void OnBoss (object obj)
	{
		boss.SetActive (true);
		bossSoldier = (Soldier)obj;
		bossXue.fillAmount = 1;
		bossNuqi.fillAmount = 0;
		string t = ResTableFullNameWrapper.GetItem ("actor", bossSoldier.name, "title");
		// Door titles are wrapped in a localized format chosen by camp; camp A uses mydoorName.
		if (bossSoldier.isMyDoor) {
			Localization localize = Localization.instance;
			if (bossSoldier.campType == Soldier.CampType.A)
				t = string.Format (localize.Get ("mydoorName"), t);
			else
				t = string.Format (localize.Get ("enemydoorName"), t);
		}
		bossName.text = t;
		AtlasHelper.BindDropSprite (bossIcon, bossSoldier.name);
		if (!string.IsNullOrEmpty (bossSoldier.nuqiAction)) {
			// Both coroutines are stopped before they are restarted so that switching bosses never
			// leaves two loops running.
			StopCoroutine ("BossNuqi");
			StartCoroutine ("BossNuqi");
		}
		StopCoroutine ("ShowBoss");
		StartCoroutine ("ShowBoss");
		DecreaseBossBlood ();
	}

	protected override void DoEnable ()
	{
		base.DoEnable ();
		boss.SetActive (false);
		bossSoldier = null;
	}

	protected override object[] LevelLoadedObj {
		get {
			// Any mode above zero passes false; otherwise the value is true when auto release is
			// allowed or star is at least 1.
			if ((int)SingletonBehaviour<LevelBehaviour>.instance.mode > 0)
				return new object[]{ false };

			return new object[]{ canAutoRelease || star >= 1 };
		}
	}
}
