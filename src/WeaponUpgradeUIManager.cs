/*
 * Drives the upgrade window for a hero's weapon, cloth or accessory, selected by equipType. Awake
 * binds widgets by position from container components. Show wires the click handlers and stores
 * the tab. LoadValue fills the before and after columns, the material slots and the tabs from the
 * wuJiang data. OnBreakupClick runs CheckUpgrade and sends EquipBreakup; on success it reloads and
 * starts a success coroutine, and status 3 chains into ShowWuJiangUp and WujiangBreak. hintable
 * and the success, stretch and shadow objects carry animation state between the coroutines and
 * isShow.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ProtoBuf;
using System;

public sealed class WeaponUpgradeUIManager : WuJiangDetailUIBase<WeaponUpgradeUIManager>
{	
	public EquipItemProp weapon, cloth, accessory;
	
	public EquipItem before_item;
	public UILabel before_life, before_hurt, before_normalDefense, before_magicDefense;
	
	public EquipItem after_item;
	public UILabel after_life, after_hurt, after_normalDefense, after_magicDefense;
	
    public List<UseMatPropItem> materials;
	public UIButton breakupBtn;
	
	public GameObject success;
	public UI3DFX successFx;
    public GameObject mainWindow, matWindow;
    public UISprite background;
    public UISprite huawen;
    public GameObject hint;
    public GameObject beforeDesp, beforeVal, afterProp, stretch;

    public OnClickWrapper onBreakUpClick, onWeaponClick, onClothClick, onAccessoryClick, onSuccessStretchClick, onreturn;
    public UISprite fromIcon, fromFrame, toIcon, toFrame, successBackground, skillIcon;
    public UILabel skillName, skillDesp;
    public GameObject skillObj;
    public UILabel beforFight, afterFight;
    public GameObject tip;
    
    public UI3DFX breakUpFx;

    public GameObject shadow;

    /// <summary>
    /// Cleared when the weapon success sequence starts and set only at the end of ShowWuJiangUp;
    /// isShow reads it.
    /// </summary>
    bool hintable = false;
	
	#region unity callback
	protected override void Awake()
	{
		base.Awake();

        // Every widget below is taken by list index from the container components, so the lists'
        // order on the object must match these indices; reordering an entry silently rebinds a
        // different widget.
        List<UILabel> labels = GetComponent<UILabelContainer>().labels;
        List<OnClickWrapper> buttons = GetComponent<OnClickContainer>().onClickWrappers;
        List<GameObject> pars = GetComponent<GameObjectContainer>().pars;
        List<UI3DFX> ui3dfxs = GetComponent<UI3DFxContainer>().ui3dFx;
        List<UIButton> uibuttons = GetComponent<UIButtonContainer>().buttons;
        List<UISprite> uisprites = GetComponent<UISpriteContainer>().sprites;

        // The item scripts are added to these parents at runtime rather than read from existing
        // components.
        weapon = pars[0].AddComponent<EquipItemProp>();
        cloth = pars[1].AddComponent<EquipItemProp>();
        accessory = pars[2].AddComponent<EquipItemProp>();

        before_item = pars[3].AddComponent<EquipItem>();
        before_life = labels[0];
        before_hurt = labels[1];
        before_normalDefense = labels[2];
        before_magicDefense = labels[3];

        after_item = pars[4].AddComponent<EquipItem>();
        after_life = labels[4];
        after_hurt = labels[5];
        after_normalDefense = labels[6];
        after_magicDefense = labels[7];

        materials = new List<UseMatPropItem>();
        materials.Add(pars[5].AddComponent<UseMatPropItem>());
        materials.Add(pars[6].AddComponent<UseMatPropItem>());

        breakupBtn = uibuttons[0];

        success = pars[7];
        stretch = pars[8];
        successFx = ui3dfxs[0];

        mainWindow = pars[9];
        matWindow = pars[10];
        background = uisprites[0];

        hint = pars[11];

        beforeDesp = pars[12];
        beforeVal = pars[13];
        afterProp = pars[14];
        
        onBreakUpClick = buttons[1];
        onWeaponClick = buttons[2];
        onClothClick = buttons[3];
        onAccessoryClick = buttons[4];
        onSuccessStretchClick = buttons[5];
        onreturn = buttons[6];
        fromIcon = uisprites[1];
        fromFrame = uisprites[2];
        toIcon = uisprites[3];
        toFrame = uisprites[4];
        successBackground = uisprites[5];
        skillIcon = uisprites[6];
        skillName = labels[8];
        skillDesp = labels[9];

        skillObj = pars[15];


        beforFight = labels[10];
        afterFight = labels[11];
        tip = pars[16];
        breakUpFx = ui3dfxs[1];
        shadow = pars[17];
		
	}


    /// <summary>
    /// Selected tab in every selector below: 0 is the weapon, 1 the cloth, any other value the
    /// accessory. Show overwrites it from subType, whose default of -1 therefore picks the
    /// accessory.
    /// </summary>
    int equipType = 0;
    /// <summary>
    /// For the weapon the displayed name comes from the detail's modelName; for the others it comes
    /// from the equipment's own name.
    /// </summary>
    string CurEquipName
    {
        get
        {
            if (equipType == 0)
            {
                return wuJiang.weapon.detail.modelName;
            }
            else if (equipType == 1)
            {
                return wuJiang.cloth.name;
            }
            else
            {
                return wuJiang.accessory.name;
            }
        }
    }
    /// <summary>
    /// Only the weapon has a separate next-level name; cloth and accessory show their current name
    /// in the after column too.
    /// </summary>
    string NextEquipName
    {
        get
        {
            if (equipType == 0)
            {
                return wuJiang.nextBreakLevelWeapon.modelName;
            }
            else if (equipType == 1)
            {
                return wuJiang.cloth.name;
            }
            else
            {
                return wuJiang.accessory.name;
            }
        }
    }
    Equipment CurEquip
    {
        get
        {
            if (equipType == 0)
            {
                return wuJiang.weapon;
            }
            else if (equipType == 1)
            {
                return wuJiang.cloth;
            }
            else
            {
                return wuJiang.accessory;
            }
        }
    }
    EquipAttrDetail NextEquip
    {
        get
        {
            if (equipType == 0)
            {
                return wuJiang.nextBreakLevelWeapon;
            }
            else if (equipType == 1)
            {
                return wuJiang.nextBreakupCloth;
            }
            else
            {
                return wuJiang.nextBreakupAcc;
            }
        }
    }
    /// <summary>
    /// Builds a new two-element array on each read; matEnough, BindValue and the two material slots
    /// all rely on exactly two entries.
    /// </summary>
    UseMaterial[] CurMat
    {
        get
        {
            if (equipType == 0)
            {
                return new UseMaterial[]{ wuJiang.weaponMat1, wuJiang.weaponMat2 };
            }
            else if (equipType == 1)
            {
                return new UseMaterial[] { wuJiang.clothMat1, wuJiang.clothMat2 };
            }
            else
            {
                return new UseMaterial[] { wuJiang.accMat1, wuJiang.accMat2 };
            }
        }
    }

    /// <summary>
    /// Hero level required for the next break-up of the selected item; unlockCurrentLevel compares
    /// it with wuJiang.detail.level, so a requirement of 30 against a hero at level 25 fails.
    /// </summary>
    public int nextBreakupLevel
    {
        get
        {
            return equipType == 0 ? wuJiang.nextBreakWeaponLevel : (equipType == 1 ? wuJiang.nextBreakClothLevel : wuJiang.nextBreakAccLevel);
        }
    }

    private bool unlockCurrentLevel { get { return nextBreakupLevel <= wuJiang.detail.level; } }
    /// <summary>
    /// The same six conditions CheckUpgrade tests; here they only colour the button, while
    /// CheckUpgrade decides what a click does.
    /// </summary>
    private bool canUpgrade { get { return unlock && unlockLevelId && notMaxLevel && matEnough && breakLevelNotTooHigh && unlockCurrentLevel; } }
    /// <summary>
    /// The player's level and CurrentLevelId must each reach the configured unlock threshold.
    /// </summary>
    bool unlock { get { return SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.Level >= SingletonBehaviour<HttpWrapper>.instance.SysInfo.weaponupLevel; } }
    bool unlockLevelId { get { return SingletonBehaviour<HttpWrapper>.instance.CurrentLevelId >= SingletonBehaviour<HttpWrapper>.instance.SysInfo.weaponupLevelId; } }
    bool notMaxLevel { get { return CurEquip.detail.breakLevel < SingletonBehaviour<HttpWrapper>.instance.SysInfo.maxEquipStar; } }
    /// <summary>
    /// Both materials must be in the package with at least needCount each; a material missing from
    /// the package counts as not enough.
    /// </summary>
    bool matEnough
    {
        get
        {
            var mat = CurMat;
            var a = SingletonBehaviour<HttpWrapper>.instance.GetPackageItem(mat[0].name);
            var b = SingletonBehaviour<HttpWrapper>.instance.GetPackageItem(mat[1].name);
            return a != null && a.count >= mat[0].needCount && b != null && b.count >= mat[1].needCount;
        }
    }
    /// <summary>
    /// An item's break level may equal the hero's current break level but never exceed it.
    /// </summary>
    bool breakLevelNotTooHigh { get { return CurEquip.detail.breakLevel <= wuJiang.CurBreakLevel; } }

    /// <summary>
    /// Tests the conditions in a fixed order and shows a two-second float message for only the
    /// first one that fails, so a player with too low a level and too few materials sees just the
    /// level message.
    /// </summary>
    bool CheckUpgrade()
    {
        var localization = Localization.instance;
        if (!unlock)
        {
            SingletonBehaviour<FloatView>.instance.Show(string.Format(localization.Get("weaponupUnlock"), SingletonBehaviour<HttpWrapper>.instance.SysInfo.weaponupLevel), 2f, 0.5f);
            return false;
        }
        if(!unlockLevelId)
        {
            SingletonBehaviour<FloatView>.instance.Show(string.Format(localization.Get("weaponupUnlockLevelId"), CheckStatusHelper.LevelTitle(SingletonBehaviour<HttpWrapper>.instance.SysInfo.weaponupLevelId)), 2f, 0.5f);
            return false;
        }
        if (!notMaxLevel)
        {
            SingletonBehaviour<FloatView>.instance.Show(localization.Get("breakupmaxlevel"), 2f, 0.5f);
            return false;
        }
        if (!unlockCurrentLevel)
        {
            SingletonBehaviour<FloatView>.instance.Show(string.Format(localization.Get("unlockBreakupLevel"), nextBreakupLevel), 2f, 0.5f);
            return false;
        }
        if (!matEnough)
        {
            SingletonBehaviour<FloatView>.instance.Show(localization.Get("breakupmatnotenough"), 2f, 0.5f);
            return false;
        }
        if (!breakLevelNotTooHigh)
        {
            SingletonBehaviour<FloatView>.instance.Show(localization.Get("breakupbreakleveltoohigh"), 2f, 0.5f);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Base values load first, then the columns and materials, then the tabs, which receive the
    /// current equipType as the selected one.
    /// </summary>
    protected override void LoadValue()
    {
        base.LoadValue();
        BindValue();
        LoadTab();

    }

    /// <summary>
    /// Fills the left column from the current item and the right column from the preview detail. At
    /// the maximum break level the materials and button state are skipped and the layout collapses
    /// to one column.
    /// </summary>
    void BindValue()
    {
        var detail = CurEquip.detail;
        before_item.BindBreakUp(CurEquipName, detail.breakLevel, detail.star, detail.leaveBreakLevel);
        before_life.text = detail.life.ToString();
        before_hurt.text = detail.hurt.ToString();
        before_normalDefense.text = detail.normalDefense.ToString();
        before_magicDefense.text = detail.magicDefense.ToString();

        var nextDetail = NextEquip;
        after_item.BindBreakUp(NextEquipName, nextDetail.breakLevel, nextDetail.star, nextDetail.leaveBreakLevel);
        after_life.text = nextDetail.life.ToString();
        after_hurt.text = nextDetail.hurt.ToString();
        after_normalDefense.text = nextDetail.normalDefense.ToString();
        after_magicDefense.text = nextDetail.magicDefense.ToString();


        // Same comparison as notMaxLevel, against maxEquipStar.
        bool isMaxLevel = detail.breakLevel >= SingletonBehaviour<HttpWrapper>.instance.SysInfo.maxEquipStar;
        if (!isMaxLevel)
        {
            CalcPosition(false);
            var mat = CurMat;
            materials[0].BindValue(mat[0], DoAddMaterial);
            materials[1].BindValue(mat[1], DoAddMaterial);
            ButtonHelper.SetButtonEnabledOrange(breakupBtn, canUpgrade);
            
        }
        else
        {
            CalcPosition(true);
        }        
    }

    /// <summary>
    /// Switches between two fixed layouts: a single column in a 306-wide background at max level,
    /// or side-by-side columns with materials in a 500-wide background.
    /// </summary>
    private void CalcPosition(bool isMaxLevel)
    {
        if (isMaxLevel)
        {
            SetPositionX(before_item.gameObject, -100f);
            SetPositionX(beforeDesp, 160f);
            SetPositionX(beforeVal, 300f);

            background.width = 306;

            after_item.gameObject.SetActive(false);
            afterProp.SetActive(false);
            matWindow.SetActive(false);

            hint.SetActive(true);
        }
        else
        {
            SetPositionX(before_item.gameObject, -177f);
            SetPositionX(beforeDesp, 110f);
            SetPositionX(beforeVal, 238f);
            background.width = 500;            

            after_item.gameObject.SetActive(true);
            afterProp.SetActive(true);
            matWindow.SetActive(true);

            hint.SetActive(false);
        }
    }

    /// <summary>
    /// The third argument tells each button which tab it is (0, 1, 2), and the last one tells it
    /// which tab is selected.
    /// </summary>
    void LoadTab()
    {
        weapon.BindValue(wuJiang, 1, 0, equipType);
        cloth.BindValue(wuJiang, 1, 1, equipType);
        accessory.BindValue(wuJiang, 1, 2, equipType);
    }


    /// <summary>
    /// Opens the drop guide with the material name, its needed count and the hero name, and passes
    /// UpdateValue as the callback that refreshes this window.
    /// </summary>
    void DoAddMaterial(UseMaterial mat)
    {
        Action update = UpdateValue;
        SingletonBehaviour<UIController>.instance.ShowWindow(SingletonBehaviour<UIController>.instance.uiManager.gameObject,
            "ui_win_dropguide", new System.Object[] { mat.name, mat.needCount, update, wuJiang.name }, true);
    }

    #endregion

    #region public interface
    /// <summary>
    /// Handlers are assigned, not added, so repeated Show calls replace them instead of stacking
    /// duplicates.
    /// </summary>
    protected override void Show(WuJiang wuJ, Action update, int subType = -1)
    {
        equipType = subType;
        
        success.SetActive(false);
        shadow.SetActive(false);
        stretch.SetActive(false);

        onBreakUpClick.onClick = OnBreakupClick;
        onWeaponClick.onClick = OnweaponClick;
        onClothClick.onClick = OnclothClick;
        onAccessoryClick.onClick = OnaccessoryClick;
        onSuccessStretchClick.onClick = OnSuccessCloseClick;
        onreturn.onClick = OnweaponupstretchClick;

		base.Show(wuJ, update);
	}

	// need cache
    public static void Show(GameObject parent, GameObject obj, WuJiang wuJ, int equipType, Action update, 
        Action afterWeaponUp, Action playWuJiangBreakUpFx, Action<GameObject> cacheObj)
	{
		// The callbacks are stored on the script before its Show runs, and cacheObj receives the
		// window object after it has been shown.
		WuJiangDetailUIBase<WeaponUpgradeUIManager>.Show(parent, obj, "ui_win_weaponupgrade", 
            delegate(WeaponUpgradeUIManager script) {
                script.afterWeaponUp = afterWeaponUp;
                script.playWuJiangBreakUpFx = playWuJiangBreakUpFx;
                script.Show(wuJ, update, equipType);
                cacheObj(script.gameObject);
            });
	}

	public static void ChangeWuJiang(GameObject obj, WuJiang wuJ)
	{
        // obj must carry a WeaponUpgradeUIManager; the call is forwarded to that instance.
        WeaponUpgradeUIManager script = obj.GetComponent<WeaponUpgradeUIManager>();
        script.ChangeWuJiang(wuJ);
	}

    #endregion

    #region success window
    /// <summary>
    /// 绑定成功窗口信息，武将头像，适用技能图标，道具展示
    /// </summary>
    public void BindSuccessValue()
    {
        // Both portraits show the same hero. The difference lies in the frames: both are first
        // bound one break level below the current one, and WujiangBreak later rebinds toFrame to
        // the current level.
        AtlasHelper.BindDropSprite(fromIcon, wuJiang.name, true);
        AtlasHelper.BindDropSprite(toIcon, wuJiang.name, true);

        StarHelper.BindHeadFrame(fromFrame, wuJiang.CurBreakLevel - 1, true);
        StarHelper.BindHeadFrame(toFrame, wuJiang.CurBreakLevel - 1, true);
        // oldFightVal is captured in OnBreakupClick before the request, so these labels show fight
        // before and after.
        beforFight.text = oldFightVal.ToString();
        afterFight.text = wuJiang.Fight.ToString();

        //判断是否解锁技能
        var skillTypeName = string.Empty;
		SysInfo c = SingletonBehaviour<HttpWrapper>.instance.SysInfo;

		// A skill is shown only when the new break level equals one of the configured unlock
		// levels; the checks run in order, so the first match wins if two configured levels
		// coincide.
		if (wuJiang.CurBreakLevel == c.unlockSkill0)
		{
			skillTypeName = wuJiang.activeSkill.detail.resName;
		}
		else if (wuJiang.CurBreakLevel == c.unlockSkill1)
		{
			skillTypeName = wuJiang.autoSkill1.detail.resName;
		}
		else if (wuJiang.CurBreakLevel == c.unlockSkill2)
		{
			skillTypeName = wuJiang.autoSkill2.detail.resName;
		}

        // With a skill row the window is 364 high and the tip sits at -206; without one it is 264
        // high and the tip sits at -96.
        if (!string.IsNullOrEmpty(skillTypeName))
        {
            skillObj.SetActive(true);
            successBackground.height = 364;
            tip.transform.localPosition = new Vector3(0, -206, 0);
            skillName.text = ResTableFullNameWrapper.GetItem("skill", skillTypeName, "title");
            skillDesp.text = ResTableFullNameWrapper.GetItem("skill", skillTypeName, "desp1");
            AtlasHelper.BindSkillSprite(skillIcon, skillTypeName, true);
        }
        else
        {
            skillObj.SetActive(false);
            successBackground.height = 264;
            tip.transform.localPosition = new Vector3(0, -96, 0);
        }
    }

    /// <summary>
    /// 武将突破
    /// </summary>
    /// <returns></returns>
    IEnumerator WujiangBreak()
    {
        // Picks the effect by break level band: 13 and up, 8 to 12, 4 to 7, 1 to 3. Level 9 plays
        // the third effect, and level 0 or below plays none.
        if (wuJiang.CurBreakLevel >= 13)
        {
            breakUpFx.Play("fx_ui_zb_jj4", null);
        }
        else if (wuJiang.CurBreakLevel >= 8)
        {
            breakUpFx.Play("fx_ui_zb_jj3", null);
        }
        else if (wuJiang.CurBreakLevel >= 4)
        {
            breakUpFx.Play("fx_ui_zb_jj2", null);
        }
        else if (wuJiang.CurBreakLevel >= 1)
        {
            breakUpFx.Play("fx_ui_zb_jj1", null);
        }

        // The head frame upgrade and the shadow collider, which ShowWuJiangUp disabled, wait 1.4 s
        // of scaled time after the effect starts.
        yield return new WaitForSeconds(1.4f);

        StarHelper.BindHeadFrame(toFrame, wuJiang.CurBreakLevel, true);
        shadow.GetComponent<BoxCollider>().enabled = true;
    }

    //武将武器升级
    IEnumerator ShowWeaponSuccess(bool wuJiangUp)
    {
        // Hides the panel while the caller's afterWeaponUp runs. The success sound and the reshown
        // panel with refreshed props come 1.2 s in, and all waits use scaled time.
        hintable = false;
        stretch.SetActive(true);
        panel.gameObject.SetActive(false);

        yield return new WaitForSeconds(0.5f);

        afterWeaponUp.Invoke();

        yield return new WaitForSeconds(0.5f);
        SingletonBehaviour<AudioManager>.instance.PlayUI("music_succeed");
        yield return new WaitForSeconds(0.2f);
        panel.gameObject.SetActive(true);
        onPropUpdate();

        yield return new WaitForSeconds(0.2f);

        // wuJiangUp chains into the hero break-through window, which keeps stretch active;
        // otherwise stretch closes here.
        if (wuJiangUp)
            StartCoroutine(ShowWuJiangUp());
        else
            stretch.SetActive(false);

    }

    //武将装备升级
    IEnumerator ShowEquipSuccess(bool wuJiangUp)
    {
        // Waits half a second of real time, so unlike ShowWeaponSuccess it is unaffected by
        // Time.timeScale.
        stretch.SetActive(true);

        SingletonBehaviour<AudioManager>.instance.PlayUI("music_succeed");
        var startTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - startTime < 0.5f)
            yield return null;


        onPropUpdate();

        if (wuJiangUp)
            StartCoroutine(ShowWuJiangUp());
        else
            stretch.SetActive(false);
    }

    //武将突破成功窗口
    IEnumerator ShowWuJiangUp()
    {
        // Opens the overlay with the shadow's collider off, binds the window, and then scales it
        // from 0.1 to 1 over 0.5 s of real time.
        stretch.SetActive(true);
        shadow.SetActive(true);
        shadow.GetComponent<BoxCollider>().enabled = false;

        //bind
        success.SetActive(true);
        BindSuccessValue();


        //animation
        var startTime = Time.realtimeSinceStartup;
        var val = 0f;
        while (Time.realtimeSinceStartup - startTime < 0.5f)
        {
            // Progress is elapsed time over 0.5, so 0.25 s gives 0.5. The loop exits before
            // progress reaches 1, which is why the scale is set to one afterwards.
            val = LocalUtils.Animations.MyTween.EaseOutBack(0.1f, 1f, (Time.realtimeSinceStartup - startTime) / 0.5f);
            success.transform.localScale = new Vector3(val, val, val);
            yield return null;
        }
        success.transform.localScale = Vector3.one;

        // The break-through effects start only after the scale animation, and hintable turns true
        // so that isShow can report the window.
        StartCoroutine(WujiangBreak());
        playWuJiangBreakUpFx.Invoke();
        successFx.Play(null);
        hintable = true;
    }
    #endregion

    #region action
    void OnBreakupClick(GameObject sender)
    {
        if (CheckUpgrade())
        {
            var mat = CurMat;
            // Fight value is saved before the request so that the success window can show the
            // change.
            oldFightVal = wuJiang.Fight;
            // The item's current break level is sent with the request; the callback's status
            // selects the outcome.
            SingletonBehaviour<HttpWrapper>.instance.EquipBreakup(wuJiang.name, equipType, CurEquip.detail.breakLevel, delegate(int status)
            {
				// Both 0 and 3 count as success, and 3 also passes true so that the hero
				// break-through window opens; values reload before the animation. Status 4 shows
				// the level requirement, and any other status shows the text under WeaponBreak_
				// plus the status, such as WeaponBreak_2.
				if(status == 0 || status == 3)
				{
					LoadValue();
					if (equipType == 0)
						StartCoroutine(ShowWeaponSuccess(status == 3));
					else
						StartCoroutine(ShowEquipSuccess(status == 3));
					// When weapon, cloth and accessory share one break level, the congratulation
					// sound is loaded through the cache and played once loaded.
					if (wuJiang.weapon.detail.breakLevel == wuJiang.cloth.detail.breakLevel && wuJiang.weapon.detail.breakLevel == wuJiang.accessory.detail.breakLevel)
                    {
                        //升级全部装备播放的音效
                        SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, "WuJiangDetail", null, delegate()
                        {
                            SingletonBehaviour<AudioManager>.instance.PlayUI("sound_gongxi_shengjie");
                        }, "sound_gongxi_shengjie");
                    }
				}
				else if(status == 4)
				{
					// equip has not unlocked
					SingletonBehaviour<FloatView>.instance.Show(string.Format(Localization.instance.Get("unlockBreakupLevel"), nextBreakupLevel), 2, 0.5f);
				}
				else
                    SingletonBehaviour<FloatView>.instance.Show(Localization.instance.Get("WeaponBreak_" + status), 2, 0.5f);
            }, null);
        }
    }

    /// <summary>
    /// Reloads this window, then notifies the owner through onPropUpdate and refreshes the top bar.
    /// It serves as the drop guide callback and runs before closing.
    /// </summary>
    void UpdateValue()
    {
        LoadValue();
        onPropUpdate.Invoke();
        SingletonBehaviour<TopWindowContent>.instance.UpdateValue();
    }

    /// <summary>
    /// Each tab handler reloads only when the tab actually changes, so clicking the selected tab
    /// does nothing.
    /// </summary>
    void OnweaponClick(GameObject sender)
    {
        if (equipType != 0)
        {
            equipType = 0;
            LoadValue();
        }
    }

    void OnclothClick(GameObject sender)
    {
        if (equipType != 1)
        {
            equipType = 1;
            LoadValue();
        }
    }

    void OnaccessoryClick(GameObject sender)
    {
        if (equipType != 2)
        {
            equipType = 2;
            LoadValue();
        }
    }

    /// <summary>
    /// Closes the success window together with its stretch and shadow overlays.
    /// </summary>
    void OnSuccessCloseClick(GameObject sender)
    {
        success.SetActive(false);
        stretch.SetActive(false);
        shadow.SetActive(false);
    }

    /// <summary>
    /// Refreshes everything first so that the caller sees updated values when the window closes.
    /// </summary>
    void OnweaponupstretchClick(GameObject sender)
    {
        UpdateValue();
        OnCloseBtnClick(sender);
    }

    #endregion

    /// <summary>
    /// True only while the panel is active, the break-through sequence has finished and the success
    /// window is closed.
    /// </summary>
    public bool isShow
    {
        get
        {
            return panel.gameObject.activeInHierarchy && hintable && !success.gameObject.activeSelf;
        }
    }

    /// <summary>
    /// Fight value captured before the last break-up request and read by BindSuccessValue.
    /// </summary>
    int oldFightVal = 0;
	/// <summary>
	/// Both are supplied by the static Show: ShowWeaponSuccess invokes afterWeaponUp, and
	/// ShowWuJiangUp invokes playWuJiangBreakUpFx.
	/// </summary>
	Action afterWeaponUp;
    Action playWuJiangBreakUpFx;
}
