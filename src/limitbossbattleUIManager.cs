/*
 * Runs the boss-battle HUD on top of BattleBaseUIManager. DoInitShow keeps the caller's
 * auto-release permission but always passes true to the base in that slot, and init then sets the
 * button from the locally stored preference. AddPerson records the boss soldier; DecreaseBlood and
 * the BossNuqi coroutine drive its health and rage bars. When the battle ends, the end window is
 * picked by the type of the start request.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using ProtoBuf;
using UnityEngine;

public sealed class limitbossbattleUIManager : BattleBaseUIManager
{
	public UILabel bossName;

	public UISprite bossNuqi;
	public UISprite bossXue;
	public UISprite bossIcon;

	/// <summary>
	/// The boss of the current battle; DoEnable clears it, and AddPerson sets it when a boss joins.
	/// </summary>
	private Soldier bossSoldier;

	public UISprite autoReleaseTex;
	public GameObject autoReleaseBtn;
	/// <summary>
	/// Whether the player may turn on auto-release, taken from pars[1] of the caller.
	/// </summary>
	private bool canAutoRelease;
	/// <summary>
	/// Key under which the player's auto-release choice is stored locally between sessions.
	/// </summary>
	private const string autoReleaseKey = "autoRelease";

	public static int star = 0;
	public UI3DFX canRealeaseFx;

	protected override void SetAutoRelease(bool autoRelease)
	{
		base.SetAutoRelease(autoRelease);

		if(autoRelease) {
			autoReleaseTex.spriteName = "ui_com_ziti_gjz";
		}else {
			autoReleaseTex.spriteName = "ui_com_ziti_zdzd";
		}
	}

	protected override void InitOther()
	{
		base.InitOther();

		hideTopWindow = true;

		List<UILabel> labels = GetComponent<UILabelContainer>().labels;
		List<UISprite> sprites = GetComponent<UISpriteContainer>().sprites;
		List<GameObject> pars = GetComponent<GameObjectContainer>().pars;
		List<UI3DFX> ui3dFx = GetComponent<UI3DFxContainer>().ui3dFx;

		
		wuJiangParent1 = pars[1];
		autoReleaseTex = sprites[2];
		bossName = labels[1];
		bossNuqi = sprites[3];
		bossXue = sprites[4];
		bossIcon = sprites[5];

		autoReleaseBtn = pars[2];
		canRealeaseFx = ui3dFx[1];

	}

	private void DoPVEStart(object obj)
	{
		StartCoroutine(ShowStart("ui_com_gamestart1", "ui_com_gamestart2", true));		
		BattleCamera.instance.jdn(false);

		LevelBehaviour.instance.DoStartBattle();
	}

	protected override void DoActive()
	{
		base.DoActive();
		
		MsgCenterT<int>.instance.Subscribe(ConstantMessages.START_PVE, DoPVEStart);
	}
	
	protected override void DeActive()
	{
		base.DeActive();
		MsgCenterT<int>.instance.Unsubscribe(ConstantMessages.START_PVE, DoPVEStart);
	}


	private void init()
	{
		autoReleaseBtn.SetActive(true);

		if(canAutoRelease) {
			// Restores the stored choice, false by default, only when auto-release is permitted;
			// otherwise it is forced off without changing the stored value.
			bool autoRelease = LocalPlayerData.GetBool(autoReleaseKey, false);
			SetAutoRelease(autoRelease);

			PlayReleaseFx(autoRelease);
		}else {
			SetAutoRelease(false);
		}
	}
	
	protected override void DoInitShow(object[] pars, Action onFinished)
	{
		canAutoRelease = (bool)pars[1];
		// Copies the array so the caller's pars is not changed when slot 1 is overwritten.
		object[] pars_l = new object[pars.Length];

		for(int i=0; i<pars.Length; i++) {
			pars_l[i] = pars[i];
		}

		// The base always receives true here; the real permission survives only in canAutoRelease.
		pars_l[1] = true;
		showms = false;
		base.DoInitShow(pars_l, onFinished);
		init();
	}
	
	protected override void BattleEnd(object obj)
	{
		base.BattleEnd(obj);
		
		BattleEndInfo info = (BattleEndInfo)obj;
		// Adds this battle's hurt record before the end window takes the list.
		hurtRecords.Add(GetHurtRecord(info));

		if(info.info is StartLimitBossReq)
		{
			ShowWindow(gameObject, "ui_win_limitbossbattleend", new object[] { info, hurtRecords }, true, null);
		}
		else if(info.info is StartLegionBossReq)
		{
			ShowWindow(gameObject, "ui_win_legionbossbattleend", new object[] { info, hurtRecords }, true, null);
		}
	}

	protected override void AddPerson(object obj)
	{
		base.AddPerson(obj);

		Soldier s = (Soldier)obj;
		// Only a boss with a non-zero idx is tracked.
		if (s.idx != 0  && s.isBoss)
		{
			OnBoss(s);
		}
	}

	protected override void DecreaseBlood(object obj)
	{
		// Blood updates are ignored while the HUD is inactive.
		if (!gameObject.activeSelf)
			return;

		base.DecreaseBlood(obj);
		Soldier source = (Soldier)((object[])obj)[0];
		// Reference equality, so the boss bar moves only for the tracked boss.
		if (source == bossSoldier)
		{
			DecreaseBossBlood();
		}
	}

	private void OnautoReleaseClick(GameObject sender)
	{
		if( canAutoRelease ) {
			bool autoRelease = LocalPlayerData.GetBool(autoReleaseKey, false);
			// Flips the stored value and saves it. For example, stored false becomes true, the
			// sprite turns "ui_com_ziti_gjz" and the hint effect stops.
			autoRelease = !autoRelease;
			LocalPlayerData.SetBool(autoReleaseKey, autoRelease);
			
			SetAutoRelease(autoRelease); 
			PlayReleaseFx(autoRelease);
		}else {
			SingletonBehaviour<FloatView>.instance.Show(Localization.instance.Get("autoreleasethreestar"), 2.0f);
		}
	}

	private void PlayReleaseFx(bool autoRelease)
	{
		// The hint effect plays while auto-release is off and stops when it is on; the IsPlaying
		// check avoids restarting it.
		if(!autoRelease) {
			if(!canRealeaseFx.IsPlaying)
				canRealeaseFx.Play();
		}else {
			canRealeaseFx.Stop();
		}
	}

	private bool ShowHint(GameObject obj)
	{
		FightWuJiang wuJiang = obj.GetComponent<FightWuJiang>();
		return wuJiang.isSkillReady();
	}


	private void DecreaseBossBlood()
	{
		// The float cast keeps the ratio from rounding to zero if both values are integers. For
		// example, 2500 of 10000 gives 0.25.
		bossXue.fillAmount = (float)bossSoldier.currentHealth/bossSoldier.maxHealth;
	}

	IEnumerator BossNuqi()
	{
		while(bossSoldier.Z && enabled)
		{
			// Writes the fill only when Utils.Equals, given 0.02f, does not treat the bar and the
			// rage value as equal.
			if (!LocalUtils.Utils.Equals(bossNuqi.fillAmount, bossSoldier.nuqiValue, 0.02f))
			{
				bossNuqi.fillAmount = bossSoldier.nuqiValue;
			}
			// Yields once per frame while the loop condition holds.
			yield return null;
		}
	}

	private void OnBoss(object obj)
	{
		bossSoldier = (Soldier)obj;
		bossXue.fillAmount = 1f;
		bossNuqi.fillAmount = 0f;
		bossName.text = ResTableFullNameWrapper.GetItem("actor", bossSoldier.name, "title");
		AtlasHelper.BindDropSprite(bossIcon, bossSoldier.name, true);
		if (!string.IsNullOrEmpty(bossSoldier.nuqiAction))
		{
			// The coroutine is started by name so that it can be stopped by name, which keeps a
			// single BossNuqi loop per boss.
			StopCoroutine("BossNuqi");
			StartCoroutine("BossNuqi");
		}
		
		// Sets the health bar from the boss's current values instead of leaving it at the full 1
		// set above.
		DecreaseBossBlood();
	}

	protected override void DoEnable()
	{
		base.DoEnable();
		// Clears the previous battle's boss so DecreaseBlood matches nothing until AddPerson sets
		// a new one.
		bossSoldier = null;

	}
}
