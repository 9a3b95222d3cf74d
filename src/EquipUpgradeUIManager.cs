/*
 * Equipment level-up window for one hero. The weapon, cloth and accessory tabs choose the slot
 * stored in equipType. The window shows current and next-level stats side by side, with the silver
 * cost and buttons for single, auto and all-equipment level-up. Show sets equipType and the click
 * handlers before calling the base Show, and LoadValue rebuilds the preview and the tabs. Requests
 * go through HttpWrapper. On success, the ShowSuccess coroutine plays effects and then calls
 * UpdateValue, which refreshes the caller, the top bar and this window. StopFX cancels a running
 * sequence and refreshes before a tab switch or a new request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LocalUtils.Animations;
using UnityEngine;

public sealed class EquipUpgradeUIManager : WuJiangDetailUIBase<EquipUpgradeUIManager>
{
	public EquipItemProp weapon;

	public EquipItemProp cloth;

	public EquipItemProp accessory;

	public EquipItem before_item;

	public UILabel before_life;

	public UILabel before_hurt;

	public UILabel before_normalDefense;

	public UILabel before_magicDefense;

	public EquipItem after_item;

	public UILabel after_life;

	public UILabel after_hurt;

	public UILabel after_normalDefense;

	public UILabel after_magicDefense;

	public UILabel silver;

	public UIButton levelupBtn;

	public UIButton autoLevelupBtn;

	public GameObject success;

	public GameObject successShadow;

	public UI3DFX successFx;

	public UI3DFX procFx;

	public UI3DFX procFxEnd;

	public OnClickWrapper onLevelUpClick;

	public OnClickWrapper onAutoLevelUpClick;

	public OnClickWrapper onAutoLevelUpAllEquipClick;

	public OnClickWrapper onWeaponClick;

	public OnClickWrapper onClothClick;

	public OnClickWrapper onAccessoryClick;

	public OnClickWrapper onreturn;

	public GameObject beforeDesp;

	public GameObject beforeVal;

	public GameObject afterProp;

	public GameObject hint;

	public GameObject silverObj;

	public GameObject stretch;

	/// <summary>
	/// Slot index: 0 is the weapon and 1 the cloth. Any other value makes the getters below use the
	/// accessory; the accessory tab sets it to 2.
	/// </summary>
	private int equipType;

	/// <summary>
	/// The weapon is named by detail.modelName and the other slots by name, matching EquipItemProp.
	/// </summary>
	private string CurEquipName
	{
		get
		{
			if (this.equipType == 0)
			{
				return this.wuJiang.weapon.detail.modelName;
			}
			if (this.equipType == 1)
			{
				return this.wuJiang.cloth.name;
			}
			return this.wuJiang.accessory.name;
		}
	}

	private Equipment CheckEquip
	{
		get
		{
			if (this.equipType == 0)
			{
				return this.wuJiang.weapon;
			}
			if (this.equipType == 1)
			{
				return this.wuJiang.cloth;
			}
			return this.wuJiang.accessory;
		}
	}

	private EquipAttrDetail NextAttr
	{
		get
		{
			if (this.equipType == 0)
			{
				return this.wuJiang.nextLevelWeapon;
			}
			if (this.equipType == 1)
			{
				return this.wuJiang.nextLevelCloth;
			}
			return this.wuJiang.nextLevelAccessory;
		}
	}

	/// <summary>
	/// The buttons are enabled only when all three conditions hold. CheckEquipUp tests the same
	/// three in this order and shows a message for the first one that fails.
	/// </summary>
	private bool canEquipUp
	{
		get
		{
			return this.unlock && this.unlockLevelId && this.notMaxLevel;
		}
	}

	private bool unlock
	{
		get
		{
			return SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.Level >= SingletonBehaviour<HttpWrapper>.instance.SysInfo.equipupLevel;
		}
	}

	private bool unlockLevelId
	{
		get
		{
			return SingletonBehaviour<HttpWrapper>.instance.CurrentLevelId >= SingletonBehaviour<HttpWrapper>.instance.SysInfo.equipupLevelId;
		}
	}

	/// <summary>
	/// Equipment level is capped by hero level. For example, a hero at 30 with equipment at 30
	/// gives false.
	/// </summary>
	private bool notMaxLevel
	{
		get
		{
			return this.CheckEquip.detail.level < this.wuJiang.detail.level;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		List<UILabel> labels = this.GetComponent<UILabelContainer>().labels;
		List<OnClickWrapper> onClickWrappers = this.GetComponent<OnClickContainer>().onClickWrappers;
		List<GameObject> pars = this.GetComponent<GameObjectContainer>().pars;
		List<UI3DFX> ui3dFx = this.GetComponent<UI3DFxContainer>().ui3dFx;
		List<UIButton> buttons = this.GetComponent<UIButtonContainer>().buttons;
		// The tab and card components are added at runtime to prefab objects chosen by index, so
		// the pars order in the prefab must match.
		this.weapon = pars[0].AddComponent<EquipItemProp>();
		this.cloth = pars[1].AddComponent<EquipItemProp>();
		this.accessory = pars[2].AddComponent<EquipItemProp>();
		this.before_item = pars[3].AddComponent<EquipItem>();
		this.before_life = labels[0];
		this.before_hurt = labels[1];
		this.before_normalDefense = labels[2];
		this.before_magicDefense = labels[3];
		this.after_item = pars[4].AddComponent<EquipItem>();
		this.after_life = labels[4];
		this.after_hurt = labels[5];
		this.after_normalDefense = labels[6];
		this.after_magicDefense = labels[7];
		this.silver = labels[8];
		this.levelupBtn = buttons[0];
		this.autoLevelupBtn = buttons[1];
		this.success = pars[5];
		this.successShadow = pars[6];
		this.successFx = ui3dFx[0];
		this.procFx = ui3dFx[1];
		this.procFxEnd = ui3dFx[2];
		this.onLevelUpClick = onClickWrappers[1];
		this.onAutoLevelUpClick = onClickWrappers[2];
		this.onWeaponClick = onClickWrappers[3];
		this.onClothClick = onClickWrappers[4];
		this.onAccessoryClick = onClickWrappers[5];
		this.onAutoLevelUpAllEquipClick = onClickWrappers[6];
		this.onreturn = onClickWrappers[7];
		this.beforeDesp = pars[7];
		this.beforeVal = pars[8];
		this.afterProp = pars[9];
		this.hint = pars[10];
		this.silverObj = pars[11];
		this.stretch = pars[12];
	}

	private bool CheckEquipUp()
	{
		Localization localization = Localization.instance;
		if (!this.unlock)
		{
			SingletonBehaviour<FloatView>.instance.Show(string.Format(localization.Get("equipupUnlock"), SingletonBehaviour<HttpWrapper>.instance.SysInfo.equipupLevel), 2f, 0.5f);
			return false;
		}
		if (!this.unlockLevelId)
		{
			SingletonBehaviour<FloatView>.instance.Show(string.Format(localization.Get("equipupUnlockLevelId"), CheckStatusHelper.LevelTitle(SingletonBehaviour<HttpWrapper>.instance.SysInfo.equipupLevelId)), 2f, 0.5f);
			return false;
		}
		if (!this.notMaxLevel)
		{
			SingletonBehaviour<FloatView>.instance.Show(localization.Get("equipupmaxlevel"), 2f, 0.5f);
			return false;
		}
		return true;
	}

	private void BindValue()
	{
		Equipment equip = this.CheckEquip;
		EquipAttrDetail nextAttr = this.NextAttr;
		// Both cards use the same equipment name. The before card shows the current break level
		// and level, and the after card shows NextAttr's.
		this.before_item.BindLevelUp(this.CurEquipName, equip.detail.breakLevel, equip.detail.level);
		this.before_life.text = equip.detail.life.ToString();
		this.before_hurt.text = equip.detail.hurt.ToString();
		this.before_normalDefense.text = equip.detail.normalDefense.ToString();
		this.before_magicDefense.text = equip.detail.magicDefense.ToString();
		this.after_item.BindLevelUp(this.CurEquipName, nextAttr.breakLevel, nextAttr.level);
		this.after_life.text = nextAttr.life.ToString();
		this.after_hurt.text = nextAttr.hurt.ToString();
		this.after_normalDefense.text = nextAttr.normalDefense.ToString();
		this.after_magicDefense.text = nextAttr.magicDefense.ToString();
		// The cost shown is the selected equipment's nextLevelMoney, the same amount the single
		// level-up checks against silver.
		this.silver.text = equip.nextLevelMoney.ToString();
		// When any condition fails, both buttons stay visible but greyed out; only CalcPosition
		// hides them.
		if (this.canEquipUp)
		{
			ButtonHelper.SetButtonEnabledOrange(this.levelupBtn, true, false);
			ButtonHelper.SetButtonEnabledOrange(this.autoLevelupBtn, true, false);
		}
		else
		{
			ButtonHelper.SetButtonEnabledOrange(this.levelupBtn, false, true);
			ButtonHelper.SetButtonEnabledOrange(this.autoLevelupBtn, false, true);
		}
		// At the system maxEquipLevel, the after column, cost and buttons are hidden and the hint
		// is shown.
		this.CalcPosition(equip.detail.level >= SingletonBehaviour<HttpWrapper>.instance.SysInfo.maxEquipLevel);
	}

	private void CalcPosition(bool isMaxLevel)
	{
		// The max-level layout shifts the before column right to fill the space left by the hidden
		// after column.
		if (isMaxLevel)
		{
			this.SetPositionX(this.before_item.gameObject, 0f);
			this.SetPositionX(this.beforeDesp, 20f);
			this.SetPositionX(this.beforeVal, 160f);
			this.after_item.gameObject.SetActive(false);
			this.afterProp.SetActive(false);
			this.silverObj.SetActive(false);
			this.hint.SetActive(true);
			this.levelupBtn.gameObject.SetActive(false);
			this.autoLevelupBtn.gameObject.SetActive(false);
		}
		else
		{
			this.SetPositionX(this.before_item.gameObject, -78f);
			this.SetPositionX(this.beforeDesp, -50f);
			this.SetPositionX(this.beforeVal, 80f);
			this.after_item.gameObject.SetActive(true);
			this.afterProp.SetActive(true);
			this.silverObj.SetActive(true);
			this.hint.SetActive(false);
			this.levelupBtn.gameObject.SetActive(true);
			this.autoLevelupBtn.gameObject.SetActive(true);
		}
	}

	private void LoadTab()
	{
		// upgradeType 2 makes each tab's hint show whether that slot can be levelled up.
		this.weapon.BindValue(this.wuJiang, 2, 0, this.equipType);
		this.cloth.BindValue(this.wuJiang, 2, 1, this.equipType);
		this.accessory.BindValue(this.wuJiang, 2, 2, this.equipType);
	}

	protected override void LoadValue()
	{
		// The base loading runs first. The preview and tabs are then rebuilt from the current
		// wuJiang and equipType.
		base.LoadValue();
		this.BindValue();
		this.LoadTab();
	}

	protected override void Show(WuJiang wuJ, Action update, int subType = -1)
	{
		// subType becomes the starting tab, while the base Show always receives -1.
		this.equipType = subType;
		this.success.SetActive(false);
		this.successShadow.SetActive(false);
		this.stretch.SetActive(false);
		// Handlers are reassigned on every Show, replacing any set by an earlier Show.
		this.onLevelUpClick.onClick = this.OnLevelupClick;
		this.onAutoLevelUpClick.onClick = this.OnAutoLevelupClick;
		this.onAutoLevelUpAllEquipClick.onClick = this.OnAutoLevelupAllEquipClick;
		this.onWeaponClick.onClick = this.OnweaponClick;
		this.onClothClick.onClick = this.OnclothClick;
		this.onAccessoryClick.onClick = this.OnaccessoryClick;
		this.onreturn.onClick = this.OnequipupstretchClick;
		base.Show(wuJ, update, -1);
	}

	public static void Show(GameObject parent, GameObject obj, WuJiang wuJ, int equipType, Action update, Action<GameObject> cacheObj)
	{
		// The base loads "ui_win_equipupgrade" under parent and passes the script to this
		// callback. The callback runs the instance Show and then hands the window object to
		// cacheObj.
		WuJiangDetailUIBase<EquipUpgradeUIManager>.Show(parent, obj, "ui_win_equipupgrade", delegate(EquipUpgradeUIManager script)
		{
			script.Show(wuJ, update, equipType);
			cacheObj(script.gameObject);
		});
	}

	public static void ChangeWuJiang(GameObject obj, WuJiang wuJ)
	{
		EquipUpgradeUIManager manager = obj.GetComponent<EquipUpgradeUIManager>();
		manager.ChangeWuJiang(wuJ);
	}

	private void StopFX()
	{
		this.procFx.Stop();
		this.procFxEnd.Stop();
		this.successFx.Stop();
		// Stopping by name works because ShowSuccess is always started by the same string. The
		// UpdateValue call that follows shows fresh data even if the sequence was cut off before
		// its own refresh.
		this.StopCoroutine("ShowSuccess");
		this.success.SetActive(false);
		this.stretch.SetActive(false);
		this.UpdateValue();
	}

	private void OnweaponClick(GameObject sender)
	{
		// Clicking the tab that is already selected does nothing, so a running success sequence is
		// not cut off.
		if (this.equipType != 0)
		{
			this.StopFX();
			this.equipType = 0;
			this.LoadValue();
		}
	}

	private void OnclothClick(GameObject sender)
	{
		if (this.equipType != 1)
		{
			this.StopFX();
			this.equipType = 1;
			this.LoadValue();
		}
	}

	private void OnaccessoryClick(GameObject sender)
	{
		if (this.equipType != 2)
		{
			this.StopFX();
			this.equipType = 2;
			this.LoadValue();
		}
	}

	/// <summary>
	/// Sequence: forge sound and process effect, a 0.7 s wait, then the success sound and effects.
	/// Next comes a 0.5 s ease-out-back scale of the success object, a 0.5 s hold, and finally hide
	/// and refresh. The stretch object is active throughout and is turned off at the end or by
	/// StopFX.
	/// </summary>
	private IEnumerator ShowSuccess()
	{
		this.stretch.SetActive(true);
		SingletonBehaviour<AudioManager>.instance.PlayUI("sound_forge");
		this.procFx.Play(null);
		yield return new WaitForSeconds(0.7f);
		SingletonBehaviour<AudioManager>.instance.PlayUI("music_succeed");
		this.procFxEnd.Play(null);
		this.success.SetActive(true);
		this.successFx.Play(null);
		// realtimeSinceStartup keeps these timings independent of Time.timeScale.
		float startTime = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup - startTime < 0.5f)
		{
			yield return null;
			float scale = MyTween.EaseOutBack(0.1f, 1.2f, (Time.realtimeSinceStartup - startTime) / 0.5f);
			this.success.transform.localScale = new Vector3(scale, scale, scale);
		}
		// The last loop frame can end with a fraction below 1, so the scale is snapped to its
		// final value.
		this.success.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
		startTime = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup - startTime < 0.5f)
		{
			yield return null;
		}
		this.success.SetActive(false);
		this.successFx.Stop();
		this.UpdateValue();
		this.stretch.SetActive(false);
	}

	private void UpdateValue()
	{
		// The caller's onPropUpdate runs first, then the top window, and last this window's own
		// reload.
		this.onPropUpdate();
		SingletonBehaviour<TopWindowContent>.instance.UpdateValue();
		this.LoadValue();
	}

	protected override void OnCloseBtnClick(GameObject sender)
	{
		// The caller and the top bar are refreshed before the base close runs.
		this.UpdateValue();
		base.OnCloseBtnClick(sender);
	}

	private void OnLevelupClick(GameObject sender)
	{
		Equipment equip = this.CheckEquip;
		if (this.CheckEquipUp() && SingletonBehaviour<TopWindowContent>.instance.CheckSilver(equip.nextLevelMoney))
		{
			this.StopFX();
			HttpWrapper http = SingletonBehaviour<HttpWrapper>.instance;
			// The single level-up reports the expected cost before sending the request, while the
			// auto paths report resp.costMoney after the reply.
			SingletonBehaviour<GenSDKHelper>.instance.useItem(http.serverDbName, http.serverName, http.PlayerInfo.playerId, http.PlayerInfo.nickName, string.Empty, "Silver", string.Empty, equip.nextLevelMoney);
			SingletonBehaviour<HttpWrapper>.instance.LevelupEquip(this.wuJiang.name, equip.detail.level, this.equipType, delegate(int status)
			{
				// Statuses 0, 6, 7 and 8 show the localized "equipLevelupStatus_N" message; any
				// other status plays the success sequence.
				if (status != 0 && status != 6 && status != 7 && status != 8)
				{
					// If the window was hidden before the reply arrived, the sequence is not
					// started.
					if (this.gameObject.activeSelf)
					{
						this.StartCoroutine("ShowSuccess");
					}
				}
				else
				{
					Localization localization = Localization.instance;
					SingletonBehaviour<FloatView>.instance.Show(localization.Get("equipLevelupStatus_" + status.ToString()), 2f, 0.5f);
				}
				// The forge sound plays on every reply, success or failure.
				SingletonBehaviour<AudioManager>.instance.PlayUI("sound_forge");
			}, null);
		}
	}

	private void OnAutoLevelupClick(GameObject sender)
	{
		Equipment equip = this.CheckEquip;
		if (this.CheckEquipUp() && SingletonBehaviour<TopWindowContent>.instance.CheckSilver(equip.nextLevelMoney))
		{
			this.StopFX();
			SingletonBehaviour<HttpWrapper>.instance.AutoLevelupEquip(this.wuJiang.name, equip.detail.level, this.equipType, delegate(EquipAutoLevelupResp resp)
			{
				HttpWrapper http = SingletonBehaviour<HttpWrapper>.instance;
				SingletonBehaviour<GenSDKHelper>.instance.useItem(http.serverDbName, http.serverName, http.PlayerInfo.playerId, http.PlayerInfo.nickName, string.Empty, "Silver", string.Empty, resp.costMoney);
				if (resp.status != 0 && resp.status != 6 && resp.status != 7 && resp.status != 8)
				{
					if (this.gameObject.activeSelf)
					{
						this.StartCoroutine("ShowSuccess");
					}
				}
				else
				{
					Localization localization = Localization.instance;
					SingletonBehaviour<FloatView>.instance.Show(localization.Get("equipLevelupStatus_" + resp.status.ToString()), 2f, 0.5f);
				}
			}, null);
		}
	}

	private void OnAutoLevelupAllEquipClick(GameObject sender)
	{
		// Only the cheapest of the three next-level costs is checked against silver. For example,
		// 500, 800 and 300 need 300. Unlike the other buttons, there is no CheckEquipUp here.
		int minMoney = Math.Min(Math.Min(this.wuJiang.weapon.nextLevelMoney, this.wuJiang.cloth.nextLevelMoney), this.wuJiang.accessory.nextLevelMoney);
		if (SingletonBehaviour<TopWindowContent>.instance.CheckSilver(minMoney))
		{
			SingletonBehaviour<HttpWrapper>.instance.AutoLevelupAllEquip(this.wuJiang.name, delegate(EquipAutoLevelupResp resp)
			{
				HttpWrapper http = SingletonBehaviour<HttpWrapper>.instance;
				SingletonBehaviour<GenSDKHelper>.instance.useItem(http.serverDbName, http.serverName, http.PlayerInfo.playerId, http.PlayerInfo.nickName, string.Empty, "Silver", string.Empty, resp.costMoney);
				// Here only status 0 counts as success. Failures use the
				// "autoLevelupAllEquipStatus_N" keys.
				if (resp.status == 0)
				{
					if (this.gameObject.activeSelf)
					{
						this.StartCoroutine("ShowSuccess");
					}
				}
				else
				{
					Localization localization = Localization.instance;
					SingletonBehaviour<FloatView>.instance.Show(localization.Get("autoLevelupAllEquipStatus_" + resp.status.ToString()), 2f, 0.5f);
				}
			}, null);
		}
	}

	private void OnequipupstretchClick(GameObject sender)
	{
		// Does the same as OnCloseBtnClick: it refreshes and then runs the base close.
		this.UpdateValue();
		base.OnCloseBtnClick(sender);
	}
}
