/*
 * Drives a panel for upgrading one skill of a WuJiang. The `type` field picks the skill slot, and
 * almost every property branches on it to fetch that slot's skill, next attributes, material, cost
 * and unlock threshold. LoadValue rebuilds the panel: BindValue shows either the level-up window
 * or the break-up window, and LoadSkill refreshes the three skill tabs and their hint markers.
 * Each upgrade click runs a chain of gate checks, copies the WuJiang into oldWuJiang, and sends a
 * server request. On success the panel reloads, the owner is notified through onPropUpdate, and a
 * success popup may compare the old copy with the current state. A coroutine redraws the
 * skill-point counter every second until the points are full.
 */
using UnityEngine;
using LocalUtils.Animations;
using System.Collections;
using System;

public sealed class SkillUpgradeUIManager : WuJiangDetailUIBase<SkillUpgradeUIManager> 
{    
    /// <summary>
    /// Snapshot of the WuJiang taken just before each server request, so success popups can show
    /// before and after values. It is created up front so CopyFrom always has a target.
    /// </summary>
    WuJiang oldWuJiang = new WuJiang();
    UISprite fromIcon;
    UILabel fromTitle;
    UISprite fromStar;
    UISprite toIcon;
    UILabel toTitle;
    UISprite toStar;
    UISprite matIcon;
    UISprite matFrame;
    UISprite jinengshu;
    UILabel matTitle;
    UILabel matNum;

    GameObject breakupBtn;

    UI3DFX breakSuccessFx;

    UISprite breakSuccessFromIcon;
    UISprite breakSuccessFromStar;
    UISprite breakSuccessToIcon;
    UISprite breakSuccessToStar;
    UILabel breakSuccessFromMaxLevel;
    UILabel breakSuccessToMaxLevel;

    UI3DFX breakUpFx;

    UISprite levelupIcon;
    UILabel levelupTitle;
    UISprite levelupStar;
    UILabel desp;
    UILabel silver;

    GameObject levelupBtn;

    UI3DFX levelupSuccessFx;

    UISprite levelupSuccessFromIcon;
    UISprite levelupSuccessFromStar;
    UISprite levelupSuccessToIcon;
    UISprite levelupSuccessToStar;
    UILabel levelupSuccessFromLevel;
    UILabel levelupSuccessToLevel;
    UILabel levelupSuccessFight;
    UILabel skilldesp;

    GameObject breakWindow;
    GameObject levelUpWindow;

    GameObject breakSuccessWindow;
    GameObject levelupSuccessWindow;

    GameObject shadow;
    UILabel skillNum;

    /// <summary>
    /// Tab components for the three skill slots. Awake attaches them at runtime to the objects in
    /// pars[6] to pars[8].
    /// </summary>
    SkillItemProp activeSkillItem;
    SkillItemProp autoSkill1Item;
    SkillItemProp autoSkill2Item;

    OnClickWrapper onAddClick;
    OnClickWrapper onBreakUpClick;
    OnClickWrapper onLevelUpClick;
    OnClickWrapper onreturn;

    /// <summary>
    /// Slot selector: 1 is the active skill, 2 is autoSkill1, and any other value is autoSkill2;
    /// tab clicks use 3. Show copies it from subType, whose default of -1 also falls into the
    /// autoSkill2 branch.
    /// </summary>
    int type;
    
    protected override void Awake ()
    {
        base.Awake ();
        // Every widget is taken from a container by position, so the order of entries in each
        // container on this object must match these indices exactly.
        var labels = GetComponent<UILabelContainer> ().labels;
        var sprites = GetComponent<UISpriteContainer> ().sprites;
        var onClicks = GetComponent<OnClickContainer> ().onClickWrappers;
        var ts = GetComponent<UI3DFxContainer> ().ui3dFx;
        var pars = GetComponent<GameObjectContainer> ().pars;
        this.fromTitle = labels [0];
        this.toTitle = labels [1];
        this.matTitle = labels [2];
        this.matNum = labels [3];
        this.breakSuccessFromMaxLevel = labels[4];
        this.breakSuccessToMaxLevel = labels[5];
        this.levelupTitle = labels [6];
        this.desp = labels [7];
        this.silver = labels [8];
        this.levelupSuccessFromLevel = labels [9];
        this.levelupSuccessToLevel = labels [10];
        this.levelupSuccessFight = labels [11];
        this.skilldesp = labels [12];
        this.skillNum = labels [13];
        this.fromIcon = sprites [0];
        this.fromStar = sprites [1];
        this.toIcon = sprites [2];
        this.toStar = sprites [3];
        this.matIcon = sprites [4];
        this.matFrame = sprites [5];
        this.jinengshu = sprites [6];
        this.breakSuccessFromIcon = sprites [7];
        this.breakSuccessFromStar = sprites [8];
        this.breakSuccessToIcon = sprites [9];
        this.breakSuccessToStar = sprites [10];
        this.levelupIcon = sprites [11];
        this.levelupStar = sprites [12];
        this.levelupSuccessFromIcon = sprites [13];
        this.levelupSuccessFromStar = sprites [14];
        this.levelupSuccessToIcon = sprites [15];
        this.levelupSuccessToStar = sprites [16];
        this.onAddClick = onClicks [1];
        this.onBreakUpClick = onClicks [2];
        this.onLevelUpClick = onClicks [3];
        this.onreturn = onClicks [4];
        this.breakSuccessFx = ts [0];
        this.levelupSuccessFx = ts [1];
        this.breakUpFx = ts [2];
        this.breakupBtn = pars [0];
        this.levelupBtn = pars [1];
        this.breakWindow = pars [2];
        this.levelUpWindow = pars [3];
        this.breakSuccessWindow = pars [4];
        this.levelupSuccessWindow = pars [5];
        // AddComponent runs in Awake, so each skill tab gets a SkillItemProp attached when the
        // panel wakes, not taken from the prefab.
        this.activeSkillItem = pars [6].AddComponent<SkillItemProp>();
        this.autoSkill1Item = pars [7].AddComponent<SkillItemProp>();
        this.autoSkill2Item = pars [8].AddComponent<SkillItemProp>();
        this.shadow = pars [9];
    }

    /// <summary>
    /// Opens the drop guide window for the current slot's break-up material, passing the material
    /// name, required count and WuJiang name. DoUpdateValue is passed in so that window can trigger
    /// a refresh of this panel. If the slot has no material name, nothing opens.
    /// </summary>
    private void OnAddClick(GameObject sender)
    {
        var mat = SkillMat;
        if (string.IsNullOrEmpty(mat.name))
            return;

        Action onSucceedClosed = DoUpdateValue;
        SingletonBehaviour<UIController>.instance.ShowWindow(
            SingletonBehaviour<UIController>.instance.uiManager.gameObject,
            "ui_win_dropguide",
            new object[]{ mat.name, mat.needCount, onSucceedClosed, wuJiang.name},
            true,
            null);
    }

    /// <summary>
    /// Tab item that matches `type`. It is used to play the tab effect after a successful level-up.
    /// </summary>
    SkillItemProp CheckSkillItemProp
    {
        get
        {
            if (type == 1)
                return activeSkillItem;
            else if (type == 2)
                return autoSkill1Item;
            else
                return autoSkill2Item;
        }
    }

    /// <summary>
    /// Takes the WuJiang explicitly, so the success popups can read the same slot from either the
    /// oldWuJiang snapshot or the current wuJiang.
    /// </summary>
    Skill DoCheckSkill(WuJiang wuJ, int tp)
    {
        if (tp == 1)
            return wuJ.activeSkill;
        else if (tp == 2)
            return wuJ.autoSkill1;
        else
            return wuJ.autoSkill2;
    }

    Skill CheckSkill
    {
        get
        {
            return DoCheckSkill(wuJiang, type);
        }
    }

    SkillAttr NextAttr
    {
        get
        {
            if (type == 1)
                return wuJiang.activeSkillNextAttr;
            else if (type == 2)
                return wuJiang.autoSkill1NextAttr;
            else
                return wuJiang.autoSkill2NextAttr;
        }
    }

    UseMaterial SkillMat
    {
        get
        {
            if (type == 1)
                return wuJiang.activeSkillMat;
            else if (type == 2)
                return wuJiang.autoSkill1Mat;
            else
                return wuJiang.autoSkill2Mat;
        }
    }

    /// <summary>
    /// Break level the WuJiang itself must reach before this slot's skill can be upgraded; read
    /// from system info, one value per slot.
    /// </summary>
    int needWuJiangBreakLevel
    {
        get
        {
            if (type == 1)
                return SingletonBehaviour<HttpWrapper>.instance.SysInfo.unlockSkill0;
            else if (type == 2)
                return SingletonBehaviour<HttpWrapper>.instance.SysInfo.unlockSkill1;
            else
                return SingletonBehaviour<HttpWrapper>.instance.SysInfo.unlockSkill2;
        }
    }

    /// <summary>
    /// Silent form of CheckSkillBreakup's gates, with the same five conditions. It only decides
    /// whether the break-up button is drawn enabled.
    /// </summary>
    bool CanBreakupSkill
    {
        get
        {
            return 
                unlock &&
                unlockLevelId &&
                unlockSkill &&
                notMaxBreakLevel &&
                matEnough;
        }
    }

    /// <summary>
    /// Level-up gates plus silverEnough and skillNumEnough. CheckSkillLevelup leaves those last two
    /// out, because OnLevelupClick handles silver and skill points itself.
    /// </summary>
    bool CanLevelupSkill
    {
        get
        {
            return 
                unlock &&
                unlockLevelId &&
                unlockSkill &&
                notMaxLevel &&
                silverEnough &&
                notNeedBreakup &&
                skillNumEnough;
        }
    }

    /// <summary>
    /// Player level gate against the system-wide skill-upgrade level.
    /// </summary>
    bool unlock
    {
        get
        {
            return SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.Level >= SingletonBehaviour<HttpWrapper>.instance.SysInfo.skillupLevel;
        }
    }

    /// <summary>
    /// Progress gate: the current level id must be numerically at or past the configured
    /// skillupLevelId.
    /// </summary>
    bool unlockLevelId
    {
        get
        {
            return SingletonBehaviour<HttpWrapper>.instance.CurrentLevelId >= SingletonBehaviour<HttpWrapper>.instance.SysInfo.skillupLevelId;
        }
    }

    bool unlockSkill
    {
        get
        {
            return wuJiang.CurBreakLevel >= needWuJiangBreakLevel;
        }
    }

    /// <summary>
    /// The skill can still break up while its break level is strictly below the system maximum. The
    /// per-slot branches give the same result as reading CheckSkill.detail.breakLevel.
    /// </summary>
    bool notMaxBreakLevel
    {
        get
        {
            if (type == 1)
                return wuJiang.activeSkill.detail.breakLevel < SingletonBehaviour<HttpWrapper>.instance.SysInfo.maxSkillBreakLevel;
            else if (type == 2)
                return wuJiang.autoSkill1.detail.breakLevel < SingletonBehaviour<HttpWrapper>.instance.SysInfo.maxSkillBreakLevel;
            else
                return wuJiang.autoSkill2.detail.breakLevel < SingletonBehaviour<HttpWrapper>.instance.SysInfo.maxSkillBreakLevel;
        }
    }

    bool notMaxLevel
    {
        get
        {
            if (type == 1)
                return wuJiang.activeSkill.detail.level < SingletonBehaviour<HttpWrapper>.instance.SysInfo.maxSkillLevel;
            else if (type == 2)
                return wuJiang.autoSkill1.detail.level < SingletonBehaviour<HttpWrapper>.instance.SysInfo.maxSkillLevel;
            else
                return wuJiang.autoSkill2.detail.level < SingletonBehaviour<HttpWrapper>.instance.SysInfo.maxSkillLevel;
        }
    }

    /// <summary>
    /// False when the material is absent from the package, since GetPackageItem returns null.
    /// Example: with needCount 3, owning 3 gives true and owning 2 gives false.
    /// </summary>
    bool matEnough
    {
        get
        {
            if (type == 1)
            {
                var item = SingletonBehaviour<HttpWrapper>.instance.GetPackageItem(wuJiang.activeSkillMat.name);
                return item != null && wuJiang.activeSkillMat.needCount <= item.count;
            }
            else if (type == 2)
            {
                var item = SingletonBehaviour<HttpWrapper>.instance.GetPackageItem(wuJiang.autoSkill1Mat.name);
                return item != null && wuJiang.autoSkill1Mat.needCount <= item.count;
            }
            else
            {
                var item = SingletonBehaviour<HttpWrapper>.instance.GetPackageItem(wuJiang.autoSkill2Mat.name);
                return item != null && wuJiang.autoSkill2Mat.needCount <= item.count;
            }
        }
    }

    /// <summary>
    /// Silver cost of the next level-up for the selected slot. Both silverEnough and the cost label
    /// read it.
    /// </summary>
    int checkLevelupCost
    {
        get
        {
            if (type == 1)
                return wuJiang.activeSkillCost;
            else if (type == 2)
                return wuJiang.autoSkill1Cost;
            else
                return wuJiang.autoSkill2Cost;
        }
    }

    bool silverEnough
    {
        get
        {
            return SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.silver >= checkLevelupCost;
        }
    }

    /// <summary>
    /// Looks up the "skillbreakuplevel" table row whose key is the skill's break level as text, and
    /// reads its "level" column: the highest skill level allowed at that break level.
    /// </summary>
    int CheckBreakLevelMaxLevel(Skill skill)
    {
        return ResTableFullNameWrapper.GetIntItem ("skillbreakuplevel", skill.detail.breakLevel.ToString (), "level");
    }

    int curBreakLevelMaxLevel
    {
        get
        {
            var skill = CheckSkill;
            return CheckBreakLevelMaxLevel(skill);
        }
    }

    /// <summary>
    /// True while the skill level is below the cap of its current break level, or once it equals
    /// the global maximum. Example: at a cap of 20, level 19 gives true and the level-up window;
    /// level 20 gives false and the break-up window, unless 20 is maxSkillLevel. BindValue uses
    /// this to choose the window.
    /// </summary>
    bool notNeedBreakup
    {
        get
        {
            return CheckSkill.detail.level < curBreakLevelMaxLevel || CheckSkill.detail.level == SingletonBehaviour<HttpWrapper>.instance.SysInfo.maxSkillLevel;
        }
    }

    /// <summary>
    /// Level-up needs at least one skill point. Otherwise OnLevelupClick offers to buy a refill.
    /// </summary>
    bool skillNumEnough
    {
        get
        {
            return
                SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.skillNum > 0;
        }
    }

    /// <summary>
    /// A skill is locked while the WuJiang's break level is below the level wujiangdetailUIManager
    /// reports for that skill.
    /// </summary>
    bool CheckISLocked(Skill skill)
    {
        return wuJiang.CurBreakLevel < wujiangdetailUIManager.CheckNeedBreakLevel(skill);
    }

    /// <summary>
    /// For a locked skill, shows a floating message built from the localized colour name of the
    /// required break level and returns false. An unlocked skill returns true silently.
    /// </summary>
    bool CheckSkillUnlock(Skill skill)
    {
        if (CheckISLocked(skill))
        {
            var needBreakLevel = wujiangdetailUIManager.CheckNeedBreakLevel(skill);
            var breakUpColor = Localization.instance.Get("equipbreakcolor_" + needBreakLevel);
            SingletonBehaviour<FloatView>.instance.Show(string.Format(Localization.instance.Get("skilllocked"), breakUpColor), 2, 0.5f);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Checks the gates in a fixed order and shows only the first failure: player level, progress
    /// level, slot unlock, break cap, then material. That order decides which message the player
    /// sees when several gates fail at once.
    /// </summary>
    bool CheckSkillBreakup()
    {
        var i = Localization.instance;

        if (!unlock)
        {
            SingletonBehaviour<FloatView>.instance.Show(string.Format(i.Get("skillupUnlock"), SingletonBehaviour<HttpWrapper>.instance.SysInfo.skillupLevel), 2, 0.5f);
            return false;
        }

        if (!unlockLevelId) 
        {
            SingletonBehaviour<FloatView>.instance.Show(string.Format(i.Get("skillupUnlockLevelId"), CheckStatusHelper.LevelTitle(SingletonBehaviour<HttpWrapper>.instance.SysInfo.skillupLevelId)), 2, 0.5f);
            return false;
        }

        if (!unlockSkill)
        {
            SingletonBehaviour<FloatView>.instance.Show(string.Format(i.Get("skilllocked"), needWuJiangBreakLevel), 2, 0.5f);
            return false;
        }

        if (!notMaxBreakLevel)
        {
            SingletonBehaviour<FloatView>.instance.Show(i.Get("skillupmaxbreaklevel"), 2, 0.5f);
            return false;
        }

        if (!matEnough)
        {
            SingletonBehaviour<FloatView>.instance.Show(i.Get("skillupmatnotenough"), 2, 0.5f);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Same first three gates as break-up, then the level cap and the break-up requirement. Silver
    /// and skill points are checked afterwards by OnLevelupClick.
    /// </summary>
    bool CheckSkillLevelup()
    {
        var i = Localization.instance;

        if (!unlock)
        {
            SingletonBehaviour<FloatView>.instance.Show(string.Format(i.Get("skillupUnlock"), SingletonBehaviour<HttpWrapper>.instance.SysInfo.skillupLevel), 2, 0.5f);
            return false;
        }

        if (!unlockLevelId) 
        {
            SingletonBehaviour<FloatView>.instance.Show(string.Format(i.Get("skillupUnlockLevelId"), CheckStatusHelper.LevelTitle(SingletonBehaviour<HttpWrapper>.instance.SysInfo.skillupLevelId)), 2, 0.5f);
            return false;
        }

        if (!unlockSkill)
        {
            SingletonBehaviour<FloatView>.instance.Show(string.Format(i.Get("skilllocked"), needWuJiangBreakLevel), 2, 0.5f);
            return false;
        }

        if (!notMaxLevel)
        {
            SingletonBehaviour<FloatView>.instance.Show(i.Get("skillupmaxlevel"), 2, 0.5f);
            return false;
        }

        if (!notNeedBreakup)
        {
            SingletonBehaviour<FloatView>.instance.Show(i.Get("skillneedbreakup"), 2, 0.5f);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Fills the level-up window. The title is coloured by break level, and the description joins
    /// the base "desp1" text with a line for the current level. The button is enabled from
    /// CanLevelupSkill.
    /// </summary>
    private void ShowLevelup()
    {
        var skill = CheckSkill;

        var skillName = ResTableFullNameWrapper.GetItem("skill", skill.detail.resName, "title");
        AtlasHelper.BindSkillSprite(levelupIcon, skill.detail.resName, true);
        levelupTitle.text = string.Format("[{0}]{1}[-]", StarHelper.LabelColor(skill.detail.breakLevel), skillName);
        StarHelper.BindItemFrame(levelupStar, skill.detail.breakLevel, true);
        var d = string.Format("[c1e3b1]{0}[-]", ResTableFullNameWrapper.GetItem("skill", skill.detail.resName, "desp1"));
        d += "\n" + "[43f2a3]" + SkillUpgradeDesp.checkSkillDesp(skill.detail.resName, skill.detail.level) + "[-]";
        desp.text = d;
        silver.text = checkLevelupCost.ToString();

        ButtonHelper.SetButtonEnabledOrange(levelupBtn, CanLevelupSkill, true);
    }

    /// <summary>
    /// Fills the break-up window. The "from" side uses the current skill and the "to" side uses
    /// NextAttr's sprite and break level. Both titles keep the current skill's name, and only the
    /// colour changes with break level.
    /// </summary>
    private void ShowBreakup()
    {
        var skill = CheckSkill;

        var skillName = ResTableFullNameWrapper.GetItem("skill", skill.detail.resName, "title");
        AtlasHelper.BindSkillSprite(fromIcon, skill.detail.resName, true);
        fromTitle.text = string.Format("[{0}]{1}[-]", StarHelper.LabelColor(skill.detail.breakLevel), skillName);
        StarHelper.BindItemFrame(fromStar, skill.detail.breakLevel, true);

        AtlasHelper.BindSkillSprite(toIcon, NextAttr.resName, true);
        toTitle.text = string.Format("[{0}]{1}[-]", StarHelper.LabelColor(NextAttr.breakLevel), skillName);
        StarHelper.BindItemFrame(toStar, NextAttr.breakLevel, true);
        var mat = SkillMat;
        skilldesp.text = string.Format("[c1e3b1]{0}[-]", ResTableFullNameWrapper.GetItem("skill", skill.detail.resName, "desp1"));

        // No material name for this slot: the icons and labels are cleared and a plain frame is
        // shown.
        if (string.IsNullOrEmpty(SkillMat.name))
        {
            matIcon.spriteName = string.Empty;
            matFrame.spriteName = "ui_com_wupinbai2";
            jinengshu.spriteName = string.Empty;
            matTitle.text = string.Empty;
            matNum.text = string.Empty;
        }
        else
        {
            var dc = DropHelper.DropColor(mat.name);
            StarHelper.BindItemFrame(matFrame, dc, true);
            matTitle.text = string.Format("[{0}]{1}[-]", StarHelper.LabelColor(dc), DropHelper.DropTitle(mat.name));
            AtlasHelper.BindDropSprite(matIcon, mat.name, true);
            jinengshu.spriteName = DropHelper.jinengshuIcon(mat.name);

            var p = SingletonBehaviour<HttpWrapper>.instance.GetPackageItem(mat.name);
            var template = string.Empty;
            // Picks the colour tags for the "owned/needed" label in three cases: none owned, fewer
            // than needed, or enough. Example: owning 2 of 5 uses the middle template and shows
            // "2/5" with the two numbers coloured apart.
            if (p == null || p.count == 0) {
                template = "[59fc9f]{0}/{1}[-]";
            } else if (p.count < mat.needCount) {
                template = "[e2e2ac]{0}/[-][59fc9f]{1}[-]";
            } else {
                template = "{0}/[e2e2ac]{1}[-]";
            }
            // A missing package item counts as 0 owned.
            matNum.text = string.Format(template, p != null ? p.count : 0, mat.needCount);
        }
        ButtonHelper.SetButtonEnabledOrange(breakupBtn, CanBreakupSkill, true);
    }

    /// <summary>
    /// The window choice depends only on notNeedBreakup. The counter coroutine is started by name,
    /// the form StopCoroutine(string) can target.
    /// </summary>
    private void BindValue()
    {
        if (notNeedBreakup)
        {
            levelUpWindow.SetActive(true);
            breakWindow.SetActive(false);
            ShowLevelup();
        }
        else
        {
            levelUpWindow.SetActive(false);
            breakWindow.SetActive(true);
            ShowBreakup();
        }
        StartCoroutine("ShowSkillNum");
    }

    /// <summary>
    /// While skill points are below the maximum, redraws the countdown once per second and
    /// refreshes the level-up button. Once the points are full, it shows the plain count, refreshes
    /// the button one last time and ends. Fields are reread through the playerInfo reference on
    /// every pass.
    /// </summary>
    IEnumerator ShowSkillNum()
    {
        var playerInfo = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo;
        while (true)
        {
            if (playerInfo.skillNum < playerInfo.maxSkillNum)
            {
                ShowTime();
                yield return new WaitForSeconds(1);
            }
            else if (playerInfo.skillNum >= playerInfo.maxSkillNum)
            {
                skillNum.text = string.Format("[ffcd00]{0}[43f2a3]/{1}[-][-]",
                    playerInfo.skillNum,
                    playerInfo.maxSkillNum);
                if (levelupBtn.activeInHierarchy)
                    ButtonHelper.SetButtonEnabledOrange(levelupBtn, CanLevelupSkill, true);
                yield break;
            }
        }
    }

    /// <summary>
    /// Turns NextSkillNumTime seconds into minutes and seconds for the countdown. Example: 125
    /// seconds gives "02:05" after padding. The button refresh here lets it become enabled when a
    /// point arrives.
    /// </summary>
    private void ShowTime()
    {
        var playerInfo = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo;
        var time = TimeSpan.FromSeconds(SingletonBehaviour<HttpWrapper>.instance.NextSkillNumTime);
        var m = time.Minutes;
        var s = time.Seconds;
        skillNum.text = string.Format("[ffcd00]{0}[43f2a3]/{1}[-] ({2}:{3})[-]",
            playerInfo.skillNum,
            playerInfo.maxSkillNum,
            CompleteZero(m),
            CompleteZero(s));
        if (levelupBtn.activeInHierarchy)
            ButtonHelper.SetButtonEnabledOrange(levelupBtn, CanLevelupSkill, true);
    }

    /// <summary>
    /// Pads to two digits: 7 becomes "07" and 42 stays "42".
    /// </summary>
    string CompleteZero(int num)
    {
        if (num < 10)
            return "0" + num;
        else
            return string.Empty + num;
    }
    /// <summary>
    /// The hint on each tab comes from wujiangdetailUIManager.CanSkillup for that slot, whichever
    /// slot is currently selected.
    /// </summary>
    void LoadHint()
    {
        activeSkillItem.hint.SetActive(wujiangdetailUIManager.CanSkillup(wuJiang, wuJiang.activeSkill, wuJiang.activeSkillMat));
        autoSkill1Item.hint.SetActive(wujiangdetailUIManager.CanSkillup(wuJiang, wuJiang.autoSkill1, wuJiang.autoSkill1Mat));
        autoSkill2Item.hint.SetActive(wujiangdetailUIManager.CanSkillup(wuJiang, wuJiang.autoSkill2, wuJiang.autoSkill2Mat));
    }

    /// <summary>
    /// Binds each tab with its skill, its locked state, the current type and its click handler,
    /// then refreshes the hints.
    /// </summary>
    void LoadSkill()
    {
        activeSkillItem.BindValue(wuJiang.activeSkill, CheckISLocked(wuJiang.activeSkill), type, OnactiveSkillClick);

        autoSkill1Item.BindValue(wuJiang.autoSkill1, CheckISLocked(wuJiang.autoSkill1), type, OnautoSkill1Click);

        autoSkill2Item.BindValue(wuJiang.autoSkill2, CheckISLocked(wuJiang.autoSkill2), type, OnautoSkill2Click);

        LoadHint();
    }

    /// <summary>
    /// Base values load first, then the upgrade window, then the tabs. Slot switches, break-up
    /// success and DoUpdateValue all call this.
    /// </summary>
    protected override void LoadValue ()
    {
        base.LoadValue ();
        BindValue ();
        LoadSkill();
    }
    /// <summary>
    /// type must be set before base.Show, because every slot-dependent property reads it. Success
    /// windows and the shadow from an earlier use are hidden, and the click handlers are
    /// reattached.
    /// </summary>
    protected override void Show (WuJiang wuJ, Action update, int subType = -1)
    {
        type = subType;
        breakSuccessWindow.SetActive (false);
        levelupSuccessWindow.SetActive (false);
        shadow.SetActive (false);
        onAddClick.onClick = OnAddClick;
        onBreakUpClick.onClick = OnBreakupClick;
        onLevelUpClick.onClick = OnLevelupClick;
        onreturn.onClick = OnskillupstrcthClick;
        base.Show (wuJ, update);
    }

    /// <summary>
    /// Opens the "ui_win_skillupgrade" panel under parent through the base helper. It then shows
    /// the chosen slot and hands the panel's GameObject to cacheObj so the caller can keep it, for
    /// example for ChangeWuJiang.
    /// </summary>
    public static void Show(GameObject parent, GameObject obj, WuJiang wuJ, int skillType, Action update, Action<GameObject> cacheObj) 
    {
        Show(parent, obj, "ui_win_skillupgrade", script => {
            script.Show(wuJ, update, skillType);
            cacheObj(script.gameObject);
        });
    }

    /// <summary>
    /// obj must carry a SkillUpgradeUIManager, or the call fails on a null reference.
    /// </summary>
    public static void ChangeWuJiang(GameObject obj, WuJiang wuJ)
    {
        var script = obj.GetComponent<SkillUpgradeUIManager> ();
        script.ChangeWuJiang (wuJ);
    }

    /// <summary>
    /// Clicking the tab that is already selected does nothing. Otherwise running success effects
    /// are stopped before the panel reloads for the new slot.
    /// </summary>
    void OnactiveSkillClick(GameObject sender)
    {
        if (type == 1)
            return;

        CheckSkillUnlock(wuJiang.activeSkill);

        StopFX();
        type = 1;
        LoadValue();
    }

    /// <summary>
    /// A locked slot shows its lock message and the panel stays on the current slot.
    /// </summary>
    void OnautoSkill1Click(GameObject sender)
    {
        if (type == 2)
            return;

        if (!CheckSkillUnlock(wuJiang.autoSkill1))
            return;

        StopFX();
        type = 2;
        LoadValue();
    }

    void OnautoSkill2Click(GameObject sender)
    {
        if (type == 3)
            return;

        if (!CheckSkillUnlock(wuJiang.autoSkill2))
            return;

        StopFX();
        type = 3;
        LoadValue();
    }

    /// <summary>
    /// Stops both success effects and both popup coroutines by name, then hides their windows and
    /// the shadow. It runs before every slot switch and every upgrade request.
    /// </summary>
    void StopFX()
    {
        breakSuccessFx.Stop ();
        levelupSuccessFx.Stop ();
        StopCoroutine ("ShowBreakSuccess");
        StopCoroutine ("ShowLevelupSuccess");
        breakSuccessWindow.SetActive (false);
        levelupSuccessWindow.SetActive (false);
        shadow.SetActive (false);
    }

    /// <summary>
    /// Binds both sides of the break-up popup from the pre-request snapshot. ShowSuccess rebinds
    /// the "to" side from the current WuJiang after the effect delay, so the new values appear
    /// partway through the animation.
    /// </summary>
    IEnumerator ShowBreakSuccess()
    {
        var skill = DoCheckSkill (oldWuJiang, type);
        AtlasHelper.BindSkillSprite (breakSuccessFromIcon, skill.detail.resName, true);
        breakSuccessFromMaxLevel.text = CheckBreakLevelMaxLevel (skill).ToString();
        StarHelper.BindItemFrame (breakSuccessFromStar, skill.detail.breakLevel, true);
        AtlasHelper.BindSkillSprite (breakSuccessToIcon, skill.detail.resName, true);
        breakSuccessToMaxLevel.text = CheckBreakLevelMaxLevel (skill).ToString();
        StarHelper.BindItemFrame (breakSuccessToStar, skill.detail.breakLevel, true);
        yield return StartCoroutine (ShowSuccess (breakSuccessWindow, breakSuccessFx, true));
    }

    /// <summary>
    /// The "from" side comes from the snapshot and the "to" side from the current WuJiang. Fight
    /// gain is new minus old; for example, 1500 against 1420 shows 80.
    /// </summary>
    IEnumerator ShowLevelupSuccess()
    {
        var skill = DoCheckSkill (oldWuJiang, type);
        AtlasHelper.BindSkillSprite (levelupSuccessFromIcon, skill.detail.resName, true);
        levelupSuccessFromLevel.text = skill.detail.level.ToString ();
        StarHelper.BindItemFrame (levelupSuccessFromStar, skill.detail.breakLevel, true);
        skill = DoCheckSkill (wuJiang, type);
        AtlasHelper.BindSkillSprite (levelupSuccessToIcon, skill.detail.resName, true);
        levelupSuccessToLevel.text = skill.detail.level.ToString ();
        StarHelper.BindItemFrame (levelupSuccessToStar, skill.detail.breakLevel, true);
        levelupSuccessFight.text = string.Format(Localization.instance.Get("skillLevelupFight"), wuJiang.Fight - oldWuJiang.Fight);
        yield return StartCoroutine (ShowSuccess (levelupSuccessWindow, levelupSuccessFx, false));
    }

    /// <summary>
    /// Plays the success sound and shows the window over the shadow. It then scales the window from
    /// 0.1 to 1.2 over 0.5 seconds of real time with EaseOutBack, which keeps it unaffected by
    /// Time.timeScale. After that it holds for 1 real-time second and hides everything again.
    /// </summary>
    IEnumerator ShowSuccess(GameObject window, UI3DFX fx, bool showBreakUpFx = false)
    {
        SingletonBehaviour<AudioManager>.instance.PlayUI("music_succeed");

        window.SetActive (true);
        shadow.SetActive (true);
        fx.Play (null);
        var startTime = Time.realtimeSinceStartup;
        while(Time.realtimeSinceStartup - startTime < 0.5f)
        {
            yield return null;
            // Progress is elapsed time over 0.5. For example, 0.25 seconds in gives 0.5, halfway
            // along the ease.
            var scale = MyTween.EaseOutBack (0.1f, 1.2f, (Time.realtimeSinceStartup - startTime) / 0.5f);
            window.transform.localScale = new Vector3 (scale, scale, scale);
        }
        // The loop stops on its last frame before reaching full progress, so the final scale is
        // set explicitly.
        window.transform.localScale = new Vector3 (1.2f, 1.2f, 1.2f);
        // For break-up, the effect is chosen by the new break level: 5 or more, 4, 3 and 2 each
        // map to a named effect, and below 2 plays none.
        if (showBreakUpFx) {
            var skill = DoCheckSkill (wuJiang, type);
            if (skill.detail.breakLevel >= 5)
                breakUpFx.Play ("fx_ui_zb_jj4", null);
            else if (skill.detail.breakLevel >= 4)
                breakUpFx.Play ("fx_ui_zb_jj3", null);
            else if (skill.detail.breakLevel >= 3)
                breakUpFx.Play ("fx_ui_zb_jj2", null);
            else if (skill.detail.breakLevel >= 2)
                breakUpFx.Play ("fx_ui_zb_jj1", null);
            // WaitForSeconds uses scaled game time, unlike the real-time loops around it.
            yield return new WaitForSeconds (1.4f);
            AtlasHelper.BindSkillSprite (breakSuccessToIcon, skill.detail.resName, true);
            breakSuccessToMaxLevel.text = CheckBreakLevelMaxLevel (skill).ToString();
            StarHelper.BindItemFrame (breakSuccessToStar, skill.detail.breakLevel, true);
        }
        startTime = Time.realtimeSinceStartup;
        while(Time.realtimeSinceStartup - startTime < 1f)
        {
            yield return null;
        }
        window.SetActive (false);
        shadow.SetActive (false);
        fx.Stop ();
    }

    /// <summary>
    /// Runs when the break-up button is clicked, after the gate checks pass.
    /// </summary>
    void OnBreakupClick(GameObject sender)
    {
        if (!CheckSkillBreakup ())
            return;

        // The snapshot must be taken before the request, because the success callback's LoadValue
        // shows the new state and the popup compares the two.
        oldWuJiang.CopyFrom (wuJiang);
        StopFX ();
        var skill = CheckSkill;
        // Sends the current break level and slot. Status 0 means success: reload, notify the
        // owner, and start the popup by name so StopFX can stop it. Any other status shows the
        // localized message for that status.
        SingletonBehaviour<HttpWrapper>.instance.SkillBreakup (wuJiang.name, skill.detail.breakLevel, type, (status)=>{
            if (status == 0)
            {
                LoadValue ();
                onPropUpdate.Invoke();
                StartCoroutine ("ShowBreakSuccess");
            }
            else
            {
                SingletonBehaviour<FloatView>.instance.Show(Localization.instance.Get("SkillBreakupStatus_" + status), 2, 0.5f);
            }
        }, null);
    }

    /// <summary>
    /// Runs in order: gate checks, then the silver check through TopWindowContent, then skill
    /// points. With no points left, it offers to buy a refill for resetSkillNumMoney; a confirmed
    /// and successful reset refreshes the top bar and the panel but does not level up the skill in
    /// the same click.
    /// </summary>
    void OnLevelupClick(GameObject sender)
    {
        if (!CheckSkillLevelup ())
            return;

        if (!SingletonBehaviour<TopWindowContent>.instance.CheckSilver (checkLevelupCost))
            return;

        if(!skillNumEnough)
        {
            var i = Localization.instance;
            var playerInfo = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo;
            SingletonBehaviour<UIController>.instance.uiManager.ShowBuyCountAlertView(
                i.Get("BuyTitle"),
                string.Format(i.Get("skillresetskillnum"), playerInfo.maxSkillNum),
                playerInfo.resetSkillNumMoney,
                i.Get("cancel"),
                null,
                i.Get("sure"),
                ()=>{
                    SingletonBehaviour<HttpWrapper>.instance.ResetSkillNum((success)=>{
                        if(success)
                        {
                            SingletonBehaviour<TopWindowContent>.instance.UpdateValue();                   
                            LoadValue();
                        }
                    }, null);
                },
                false,
                "ui_com_yuanbao1");
        }
        else
        {
            oldWuJiang.CopyFrom (wuJiang);
            StopFX ();
            var skill = CheckSkill;
            // Sends the current level and slot. On success it plays the selected tab's effect and
            // refreshes everything through DoUpdateValue. On failure it shows the localized
            // message for that status.
            SingletonBehaviour<HttpWrapper>.instance.SkillLevelup (wuJiang.name, skill.detail.level, type, (status)=>{
                if (status == 0)
                {
                    CheckSkillItemProp.PlayFX();
                    DoUpdateValue();
                }
                else
                {
                    SingletonBehaviour<FloatView>.instance.Show(Localization.instance.Get("SkillLevelupStatus_" + status), 2, 0.5f);
                }
            }, null);
        }
    }

    /// <summary>
    /// Shared refresh after a successful level-up and from the drop guide callback: rebuild the
    /// panel, notify the owner, update the top bar.
    /// </summary>
    void DoUpdateValue()
    {
        LoadValue ();
        onPropUpdate.Invoke();
        SingletonBehaviour<TopWindowContent>.instance.UpdateValue ();
    }

    /// <summary>
    /// The return button just closes the panel through the base close handler.
    /// </summary>
    void OnskillupstrcthClick(GameObject sender)
    {
        OnCloseBtnClick (sender);
    }
}
