/*
 * Runs a tabbed detail screen for wuJiang entries. InitOther takes widgets by fixed index from
 * container components and wires the list, swipe and tab callbacks. DoInitShow fetches a
 * WuJiangInitResp, completes and sorts its wujiangs list and caches assets, and CacheAssetsOk then
 * fills the side list and opens tab 1. Picking an entry goes through OnDetail: an unrecruited
 * entry gets the summon window and an attribute preview, while a recruited one is reloaded into
 * initResp.detail and its stats, hints, 3D model and open horse or book tab are redrawn. Most
 * handlers send one server request, apply the response in its callback and redraw through
 * PropUpdate, LoadDetail or LoadHorse, so initResp is the state nearly everything reads. The horse
 * tab keeps its own horseResp and a mode in horseBtnStatus, the book tab works on currentBookTech,
 * and the starup, weapon, equipment, skill and fight soul sub-panels are created on first use and
 * kept in fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LocalUtils.Animations;
using LocalUtils;

/// <summary>
/// 武将总界面
/// </summary>
public sealed class wujiangdetailUIManager : UIManager
{
	#region 武将总界面
	/// <summary>
	/// LoadDetail fills this from a format string chosen by the entry's CurBreakLevel, while
	/// LoadSummonWuJiangDetail writes the plain title from the actor table.
	/// </summary>
	public UILabel wuJiangNameLabel;
	/// <summary>
	/// Seven star objects gathered in InitOther from pars 0–4 and 37–38. LoadDetail shows the first
	/// N, where N is the current star count; e.g. star 3 shows indexes 0, 1 and 2.
	/// </summary>
	public List<GameObject> stars;
	/// <summary>
	/// Seven slots taken from pars 39–45. LoadDetail shows as many of them as
	/// SysInfo.maxWuJiangStar, so the dark frames mark the reachable star range.
	/// </summary>
	public List<GameObject> backStars;//黑色底框星星
	#endregion
	#region 武将信息详情
	/// <summary>
	/// The detail_ labels are written by two paths with different sources: LoadDetail reads a full
	/// WuJiang, and LoadSummonWuJiangDetail reads a WuJiangAttrDetail preview for an unrecruited
	/// entry.
	/// </summary>
	public UILabel detail_level;
	/// <summary>
	/// Fill ratio currentExp / nextLevelExp, e.g. 150 / 600 gives 0.25. LoadDetail holds it at 1
	/// once the level reaches SysInfo.maxWuJiangLevel, because no next-level value applies there.
	/// </summary>
	public UISlider detail_expSlider;
	public UILabel detail_fight;
	public UILabel detail_life;
	public UILabel detail_hurt;
	public UILabel detail_normalDefense;
	public UILabel detail_magicDefense;
	public UILabel detail_hitRate;
	public UILabel detail_dodge;
	public UILabel detail_crit;
	
	/// <summary>
	/// Sprite name comes from AssetHelper.TalentIcon for the entry's name.
	/// </summary>
	public UISprite detail_talent;
	/// <summary>
	/// Gets ui_com_qian1 when posType is 0 and ui_com_hou1 for any other value.
	/// </summary>
	public UISprite detail_pos;
	/// <summary>
	/// Shows "currentExp/nextLevelExp" for a recruited entry below max level. It is empty at max
	/// level and on the summon preview.
	/// </summary>
	public UILabel detail_exp;
	
	/// <summary>
	/// The five Add labels show bonus totals built in LoadDetailAddVal. Percentage parts come from
	/// destinies, fight souls and legion tech, and flat parts come from the horse and exclusive
	/// weapon attributes.
	/// </summary>
	public UILabel lifeAdd;
	public UILabel hurtAdd;
	public UILabel hitAdd;
	public UILabel dodgeAdd;
	public UILabel critAdd;
	/// <summary>
	/// Orientation text from the actor table for the selected name.
	/// </summary>
	public UILabel pos;
	
	/// <summary>
	/// Visible only when the player level and the current level id both reach the SysInfo kill
	/// unlock values. LoadDetail decides this and stores the outcome in canshowKill.
	/// </summary>
	public GameObject killObj;
	/// <summary>
	/// Fill is killNum divided by the next threshold, e.g. 30 of 120 gives 0.25. It is set to 1
	/// once the threshold is reached.
	/// </summary>
	public UISprite killRate;
	public UILabel killNum;
	/// <summary>
	/// Plays while a kill upgrade is available (threshold reached and below maxKillLevel).
	/// LoadDetail stops it first on every call.
	/// </summary>
	public UI3DFX killFx;
	
	/// <summary>
	/// Shown only when killLevel is above 0. The label text comes from WuJiangKillTbl.getTitle.
	/// </summary>
	public GameObject killTitleObj;
	public UILabel killTitle;
    public UISprite killTitleFrame;
	
	/// <summary>
	/// Popup opened by ShowKillLevelUp after a successful kill upgrade. Its depth is set to
	/// this.depth + 20 so it draws above the screen.
	/// </summary>
	public UIPanel killPanel;
	public UILabel killDesp;
	/// <summary>
	/// SetVal alternates stat lines between this label (odd counts) and killAddVal2 (even counts),
	/// which splits the gains into two columns.
	/// </summary>
	public UILabel killAddVal1;
	public UILabel killAddVal2;
	public UISprite killIcon;
	
	/// <summary>
	/// Circular head icon. OnDetail rebinds it and sets its scale to 0.95 on every selection.
	/// </summary>
	public UISprite headIcon;
	
	#endregion
	
	#region 武将召唤详情

	/// <summary>
	/// Window for entries that are not recruited yet. ChangeWindow treats it as the one window that
	/// does not reload LoadDetail, since no full WuJiang exists for such an entry.
	/// </summary>
	public GameObject summonWindow;
	public UILabel wuJiangNameSummon;
	public List<GameObject> backStarsSummon;//黑色底框星星
	public List<GameObject> starsSummon;
	public UISprite talentSummon;
	public UISprite countrySummon;
	/// <summary>
	/// Exactly three slots. LoadWuJiangDetail binds slot i to the shortened name with i appended.
	/// </summary>
	public List<SummonSkillProp> skillsSummon;//技能以及被动属性数组
	/// <summary>
	/// Soul progress: toward the next star for a recruited entry, or toward soulRescruit for an
	/// unrecruited one.
	/// </summary>
	public UISlider sliderSummon;
	public UILabel soulCountSummon;
	/// <summary>
	/// Enabled only for unrecruited entries whose soulCount has reached soulRescruit.
	/// </summary>
	public UIButton summonBtnSummon;
	public FingerMove fingerMoveSummon;
	public GameObject goDetailSummon;
	public GameObject goHintSummon;
	public UISprite iconSummon;
	public UISprite frameSummon;
	/// <summary>
	/// Result card that ShowResult scales in after a successful summon. OnBackgroundClick hides it
	/// again.
	/// </summary>
	public GameObject resultSummon;
	public GameObject goContinueSummon;
	public GameObject goContinueHintSummon;//召唤武将 武将详情界面 显示“点击屏幕任意处继续”的提示
	/// <summary>
	/// Holds the same UI3DFX as uiFx, because both are taken from ui3dFx[0] in InitOther.
	/// </summary>
	public UI3DFX uiFxSummon;
	public GameObject stretchSummon;
	public UILabel btnLabelSummon;
	public UILabel nameSummon;
	#endregion

	#region 武将框架：经验解药强化经验等等
	public GameObject	jingyanWindow;//经验解药强化经验界面
	public GameObject btnWindow;//显示经验，强化，洗练按钮的界面
	public GameObject levelupBtn;
	public GameObject starupBtn;
	public GameObject breakupBtn;//装备洗练按钮
	public GameObject equipupBtn;
	public GameObject skillBtn;//武将技能按钮
	public GameObject fightSoulBtn;//魂石按钮

	public WuJiangDetailWuJiangList wuJiangList;//右侧武将列表
	public YaoShuiPropList yaoshuiList;//经验药水列表
    /// <summary>
    /// Swipe input on the model area. A left swipe calls MoveNext and a right swipe calls
    /// MoveBefore, so both step checkIndex through initResp.wujiangs by one.
    /// </summary>
    public FingerMove fingerMove;
    /// <summary>
    /// Played after a successful levelup from a potion or from auto levelup.
    /// </summary>
    public UI3DFX uiFx;
    /// <summary>
    /// DoShowUI plays leftFX and rightFX only when the side list holds more than seven entries.
    /// </summary>
    public UI3DFX leftFX;
    public UI3DFX rightFX;
	#endregion

    #region 详细属性框架
    /// <summary>
    /// Floating "+N" that FightAdd shows when the fight value rose. Its depth is this.depth + 21,
    /// one above the kill popup.
    /// </summary>
    public UIPanel fightAddPanel;
    public UILabel fightAdd;
    /// <summary>
    /// Fight values before and after a kill upgrade, shown in the kill popup.
    /// </summary>
    public UILabel killBeforFight;
    public UILabel killAfterFight;

    public UI3DFX killSuccessFx;
    public GameObject killSuccess;

    /// <summary>
    /// Its active state decides whether LoadDetail and OnDetail rebind the three destinies items.
    /// It does not hold those items itself.
    /// </summary>
    public DestinyList destinyObj;
    /// <summary>
    /// Full destiny list inside detailyuanfenPanel, filled when OnDetailyuanfenBtnClick opens that
    /// panel.
    /// </summary>
    public DestinyList detailDestinyList;
    /// <summary>
    /// Tab control. Its doOnShow callback is OnPageChanged, and CacheAssetsOk checks tab 1 when the
    /// screen opens.
    /// </summary>
    public UIPageTable pageTable;
    /// <summary>
    /// Its sprite switches between ui_com_zengjia1 when a kill upgrade is ready and ui_com_zengjia4
    /// when the threshold is not reached yet.
    /// </summary>
    public GameObject killAddBtnObj;
    #endregion

    /// <summary>
    /// Level-up banner that ShowLevelUpSuccess scales in and hides again.
    /// </summary>
    public GameObject success;
    public UI3DFX successFx;

    /// <summary>
    /// CacheAssetsOk moves this panel to LayerManager.After3DUILayer.
    /// </summary>
    public UIPanel backgroundPanel;
	
    /// <summary>
    /// Actor table loaded in DoInitShow. OnSummonBtnClick reads the summoned entry's title from it.
    /// </summary>
    IResTable actorTblSummon;

    #region 属性面板提示
    /// <summary>
    /// Red-dot markers that LoadHint switches on or off from the CanLevelup, CanStarup, CanBreakup,
    /// CanLevelUpEquip, CanSkillup and canEatFightSoul checks.
    /// </summary>
    public GameObject wuJiangLevelupHint;
    public GameObject wuJiangStarupHint;
    public GameObject weaponBreakupHint;
    public GameObject equipLevelupHint;
    public GameObject skillLevelupHint;
    public GameObject fightSoulHint;
    #endregion

    #region 常量定义
    const int KneelSummon = 10;
	/// <summary>
	/// DoAni binds the last action name to this slot. Load3D and Load3DWuJiang always append the
	/// mainAni kneel action last.
	/// </summary>
	const int Kneel = 10;
    #endregion
    #region 坐骑详情部分以及拉伸回动画

    /// <summary>
    /// Horse tab labels. doLoadHorse fills them for a worn horse, and doLoadEmptyHorse resets them
    /// to zeros when no horse is worn.
    /// </summary>
    UILabel horseNameL;
    UILabel horseLevelL;
    UILabel horseExpL;
    UILabel horseLifeL;
    UILabel horsePhyHurtL;
    UILabel horseMagHurtL;
    UILabel horseCritL;
    UILabel equipHorseBtnL;
    UILabel lifeAptitudeL;
    UILabel phyHurtAptitudeL;
    UILabel magHurtAptitudeL;
    UILabel critAptitudeL;
    UILabel conciseMoneyL;
    UILabel eatBtnL;
    UILabel statusBtnL;
    UILabel horseBreakNeedL;//突破所需
    UILabel horseConciseNumL;//洗髓用于显示洗髓道具数量的Lable
    UILabel hurtDespL;
    UISlider horseExpSlider;//经验滑动条
    UISlider horseLifeAptitudeSlider;//生命天赋滑动条
    UISlider horsePhyAptitudeSlider;//物攻天赋滑动条
    UISlider horseMagAptitudeSlider;//法攻天赋滑动条
    UISlider horseCritAptitudeSlider;//暴击天赋滑动条
    UISprite horseIconSprite;//图标
    UISprite horseFrameSprite;//边框
    UISprite horseEquipBtnSprite;//装备按钮
    UISprite horseConciseBtnSprite;//洗髓按钮
    UISprite horseEatBtnSprite;//吃毛按钮和突破按钮控制
    UISprite horseStatusBtnSprite;//马厩、突破按钮
    UI3DFX horseExpFx;
    GameObject quickhorseConciseBtn;//快速洗髓按钮，用来置灰
    GameObject horseConciseObj;//洗髓石Obj
    GameObject moneyConciseObj;//显示元宝洗髓
    GameObject horseScrollViewObj;//坐骑列表
    GameObject fodderScrollViewObj;//饲料列表
    GameObject horseStarRootObj;//星星根节点
    GameObject aptitudeObj;//天赋根节点
    GameObject horseTblObj;//坐骑按钮根节点
    GameObject horseWindow;//坐骑界面
    GameObject bookWindow;//武学界面
    /// <summary>
    /// StartQuickConsise switches it on, and DoConcise switches it off when the run ends.
    /// </summary>
    GameObject horseShtretch;//快速洗髓动画遮罩

    /// <summary>
    /// Fetched with initHorse the first time tab 3 opens and then reused. Equip, change, unload and
    /// break handlers edit horseResp.horses locally after each success, so the stable and break
    /// lists stay in step without another fetch.
    /// </summary>
    InitHorseResp horseResp;
    /// <summary>
    /// OnPageChanged stores the tab index here. Tab 3 is the horse page and tab 4 the book page,
    /// and OnDetail and OnBackgroundClick read it to decide what to reload.
    /// </summary>
    int pageIndex;//拉起界面的下标，决定了刷新
    /// <summary>
    /// doLoadHorseScroll and LoadBtnStatus both switch on this value, so every change to it is
    /// followed by calls to both.
    /// </summary>
    int horseBtnStatus;//0：吃饲料  1:突破feed  2:坐骑栏
    /// <summary>
    /// Fodder list component added in InitOther. OnFodderClick handles clicks on its cells.
    /// </summary>
    HorseFodderList fodderList;
    HorseList horseList;
    #endregion

    #region 武学
    public UILabel bookTechName;//绑定标题
    public UILabel bookTechDesc;//绑定描述
    public UILabel bookExp;//绑定经验值
    public UILabel bookLevel;//绑定等级（等级条上）
    public UILabel bookFromLevel;//绑定等级
    public UILabel bookFromAddVal;//绑定等级属性
    public UILabel bookToLevel;//绑定等级
    public UILabel bookToAddVal;//绑定等级属性
    /// <summary>
    /// Old and new level and bonus, shown by ShowBookupPanel in the book level-up popup.
    /// </summary>
    public UILabel booklastlevel;
    public UILabel bookcurrentlevel;
    public UILabel booklastval;
    public UILabel bookcurrentval;
    public UILabel bookResearchTimes;//绑定研习次数
    public UILabel bookCostSilver;//绑定所花费银币数
    public UILabel bookCostGold;//绑定所花费元宝数
    public UISprite bookIcon;//绑定图标
    public UISprite bookFrame;
    public UISprite bookUpIcon;
    public UISprite bookExpIcon;//经验条
    public UI3DFX bookupfx;//升级特效
    public GameObject bookFromObj;//find “bfrom”
    public GameObject bookToObj;//find "bto"
    public GameObject bookMaxLevelTips;//find"bmax"
    public BookList bookList;//武学列表

    public GameObject booktechTblObj;//武学按钮
    public GameObject booktechReseachBtnBySilver;//银币研习按钮
    public GameObject booktechReseachBtnByGold;//元宝研习按钮
    public GameObject booktechReseachTenBtnBySilver;
    public GameObject booktechReseachTenBtnByGold;

    /// <summary>
    /// Seven floating exp popups (pars 73–79) used in turn: floatExpOne advances floatIndex, and
    /// floatExp picks slot i % 7.
    /// </summary>
    List<getexpresultProp> expList;
    GameObject bookupSuccessPanel;
    public GameObject booktech_Prop;
    /// <summary>
    /// Next expList slot for a single research result. It wraps from 7 back to 0.
    /// </summary>
    int floatIndex;

	#endregion
    /// <summary>
    /// Book shown in the detail panel. After each research it is replaced by the matching entry of
    /// initResp.detail.bookTechs.
    /// </summary>
    BookTech currentBookTech;
    /// <summary>
    /// Set by LoadBook when no book is active. The next OnBookClick then skips the activation
    /// prompt once, and that click clears the flag.
    /// </summary>
    bool isFirstTimeOfBooktech;
    /// <summary>
    /// Rule view instance, created on first use and stored through the RuleView callback.
    /// </summary>
    GameObject bookTechRuleObj;

    #region  本地缓存数据,用于刷新战斗力
    /// <summary>
    /// Fight value recorded by LoadDetail. PropUpdate compares the new value against it to decide
    /// whether to animate an increase.
    /// </summary>
    int oldFightVal;

    /// <summary>
    /// Filled later by SendExclusiveForgeReq in CacheAssetsOk. While it is null, LoadDetailAddVal
    /// leaves out the exclusive weapon bonuses.
    /// </summary>
    ExclusiveForgeResp exclusiveForgeResp;

    #endregion
    /// <summary>
    /// Sub-panel instances created by the Show calls and stored through their callbacks. They stay
    /// null until first opened, so HideObj and LoadOtherDetail test for null.
    /// </summary>
    GameObject starUpObj;
    GameObject weaponUpObj;
    GameObject equipUpObj;
    GameObject skillUpObj;
    GameObject fightSoulObj;
    GameObject detailObj;
    /// <summary>
    /// Switched on when a summon succeeds and switched off at the end of ShowResult.
    /// </summary>
    GameObject summonstretch;

    /// <summary>
    /// Set by the Load3D callbacks. The rotation coroutines, the level-up effects and the summon
    /// sequence all act on it, so they need a model that has already loaded.
    /// </summary>
    GameObject obj;//武将模型
    GameObject detailyuanfenObj;
    GameObject detailyuanfenPanel;

    /// <summary>
    /// UI depth offset from UIController, set in DoShowUI. The kill popup sits at depth + 20 and
    /// the fight popup at depth + 21.
    /// </summary>
    public int depth;

    /// <summary>
    /// Stored by LoadDetail so that OnDetail can show killObj again when a recruited entry is
    /// selected.
    /// </summary>
    bool canshowKill;

    /// <summary>
    /// Shared by DoConcise and QuickConsise. QuickConsise sets the flag when the horse awakes or
    /// resources run out, and it counts successful replies. DoConcise resets both when a run ends.
    /// </summary>
    bool isConsiseOver;
    int consiseCount;

    List<WuJiangBase> wujiangsSummon = new List<WuJiangBase>();
    /// <summary>
    /// Cache of WuJiangAttrDetail by name for unrecruited entries, so GetWuJiangAttrDetail is
    /// requested only once per name.
    /// </summary>
    Dictionary<string,WuJiangAttrDetail> summonWuJiangDic = new Dictionary<string, WuJiangAttrDetail>();
    /// <summary>
    /// Three DestinyItem slots. Slots beyond the number of available destinies are hidden.
    /// </summary>
    List<DestinyItem> destinies;

	/// <summary>
	/// Dedicated model camera. DoEnable creates it if missing, doHide and doUnhide switch it off
	/// and on, and DeActive destroys it.
	/// </summary>
	GameObject cfwCam;

	/// <summary>
	/// Central state. wujiangs feeds the side list, yaoshuis the potion list, and detail holds the
	/// full selected recruited entry. When detail is null, CacheAssetsOk opens summonWindow instead
	/// of the button window.
	/// </summary>
	WuJiangInitResp initResp;

    /// <summary>
    /// Index of the selected entry in initResp.wujiangs. Swipes move it by one and stop at both
    /// ends.
    /// </summary>
    int checkIndex;
    /// <summary>
    /// Last window passed to ChangeWindow. Starup, Weaponup, Equipup, Skillup and OnFightSoulClick
    /// hide it before they open a sub-panel.
    /// </summary>
    GameObject currentWindow;

    /// <summary>
    /// Asset group name passed to every ObjectCache.CacheAssets call in this class.
    /// </summary>
    protected override string groupName
    {
        get
        {
            return "WuJiangDetail";
        }
    }


    /// <summary>
    /// 在加载完ui的prefab后，初始化ui的各个组件
    /// </summary>
    protected override void InitOther()
    {
        // Binds the prefab's widgets after load. Every index below must match the order of the
        // prefab's container lists, and an index past a list's end throws.
        base.InitOther();
		resetTopWindow = true;
        List<UILabel> labels = GetComponent<UILabelContainer>().labels;
        List<UISprite> sprites = GetComponent<UISpriteContainer>().sprites;
        List<GameObject> pars = GetComponent<GameObjectContainer>().pars;
        List<UI3DFX> ui3dFx = GetComponent<UI3DFxContainer>().ui3dFx;
        List<UISlider> sliders = GetComponent<UISliderContainer>().sliders;
        List<UIPanel> panels = GetComponent<UIPanelContainer>().panels;
        List<UIPageTable> pageTables = GetComponent<UIPageTableContainer>().pageTables;
        List<UIButton> buttons = GetComponent<UIButtonContainer>().buttons;
		
		wuJiangNameLabel = labels[0];
		// The sixth and seventh stars sit at pars 37 and 38 because pars 5 to 36 hold other
		// objects.
		stars = new List<GameObject>{pars[0], pars[1], pars[2], pars[3], pars[4], pars[37], pars[38]};
		// GetRange copies seven consecutive entries starting at 39, so pars needs at least 46
		// items.
		backStars = pars.GetRange(39, 7);
		
		detail_level = labels[1];
		detail_expSlider = sliders[0];
		detail_fight = labels[2];
		detail_life = labels[3];
		detail_hurt = labels[4];
		detail_normalDefense = labels[5];
		detail_magicDefense = labels[6];
		detail_hitRate = labels[7];
		detail_dodge = labels[8];
		detail_crit = labels[9];
		detail_talent = sprites[1];
		detail_pos = sprites[2];
		detail_exp = labels[10];
		lifeAdd = labels[11];
		hurtAdd = labels[12];
		hitAdd = labels[13];
		dodgeAdd = labels[14];
		critAdd = labels[15];
		pos = labels[16];

		jingyanWindow = pars[5];//经验解药强化经验
		btnWindow = pars[6];//显示经验，强化，洗练按钮的界面
		levelupBtn = pars[7];
		starupBtn = pars[8];
		breakupBtn = pars[9];//武器洗练按钮
		equipupBtn = pars[10];
		skillBtn = pars[11];//武将技能按钮
		fightSoulBtn = pars[12];

		// These list components are added at runtime rather than found on the prefab, so their
		// callbacks are wired further down in this method.
		wuJiangList = pars[13].AddComponent<WuJiangDetailWuJiangList>();
		yaoshuiList = pars[14].AddComponent<YaoShuiPropList>();
        fingerMove = pars[15].AddComponent<FingerMove>();
        uiFx = ui3dFx[0];
        leftFX = ui3dFx[1];
        rightFX = ui3dFx[2];

        wuJiangLevelupHint = pars[16];
        wuJiangStarupHint = pars[17];
        weaponBreakupHint = pars[18];
        equipLevelupHint = pars[19];
        skillLevelupHint = pars[20];
        fightSoulHint = pars[21];

        detailObj = pars[22];

        fightAddPanel = panels[0];
        fightAdd = labels[17];

        killObj = pars[23];
        killRate = sprites[3];
        killNum = labels[18];
        killFx = ui3dFx[3];

        killTitleObj = pars[24];
        killPanel = panels[1];
        killDesp = labels[19];
        killAddVal1 = labels[20];
        killAddVal2 = labels[21];
        killIcon = sprites[5];

        killBeforFight = labels[22];
        killAfterFight = labels[23];

        killSuccessFx = ui3dFx[4];
        killSuccess = pars[25];

        // destinyObj and detailDestinyList are separate DestinyList components on pars 27 and 66.
        destinyObj = pars[27].AddComponent<DestinyList>();
        detailDestinyList = pars[66].AddComponent<DestinyList>();
        pageTable = pageTables[0];
        killAddBtnObj = pars[28];

        success = pars[29];
        successFx = ui3dFx[5];

        // Tab changes go to OnPageChanged, which loads the horse or book data on demand.
        pageTable.doOnShow = OnPageChanged;

		wuJiangList.OnDetailClick = OnDetail;
		yaoshuiList.OnDetailClick = OnYaoShuiClick;
		yaoshuiList.OnBtnClick = OnYaoShuiAdd;
        // A left swipe selects the next entry and a right swipe the previous one.
        fingerMove.onSlideLeft = MoveNext;
        fingerMove.onSlideRight = MoveBefore;

        horseNameL = labels[24];
        horseLevelL = labels[25];
        horseExpL = labels[26];
        horseLifeL = labels[27];
        horsePhyHurtL = labels[28];
        horseMagHurtL = labels[29];
        horseCritL = labels[30];
        equipHorseBtnL = labels[31];
        lifeAptitudeL = labels[32];
        phyHurtAptitudeL = labels[33];
        magHurtAptitudeL = labels[34];
        critAptitudeL = labels[35];
        conciseMoneyL = labels[36];
        eatBtnL = labels[37];
        statusBtnL = labels[38];
        horseBreakNeedL = labels[39];
        horseConciseNumL = labels[40];
        hurtDespL = labels[41];

        killTitle = labels[53];
        nameSummon = labels[57];

        horseExpSlider = sliders[1];
        horseLifeAptitudeSlider = sliders[2];
        horsePhyAptitudeSlider = sliders[3];
        horseMagAptitudeSlider = sliders[4];
        horseCritAptitudeSlider = sliders[5];
        horseIconSprite = sprites[6];
        horseFrameSprite = sprites[7];
        horseEquipBtnSprite = sprites[8];
        horseConciseBtnSprite = sprites[9];
        horseEatBtnSprite = sprites[10];
        horseStatusBtnSprite = sprites[11];
        horseExpFx = ui3dFx[6];

        horseConciseObj = pars[30];
        moneyConciseObj = pars[31];
        fodderScrollViewObj = pars[32];
        horseScrollViewObj = pars[33];
        horseStarRootObj = pars[34];
        aptitudeObj = pars[35];
        horseTblObj = pars[36];
        // Out of sequence at index 81. The quick concise button is greyed by LoadBtnStatus
        // together with the single concise button.
        quickhorseConciseBtn = pars[81];

        headIcon = sprites[15];

        backgroundPanel = panels[2];

        summonWindow = pars[54];

        // Fodder and horse lists share one area, and doLoadHorseScroll shows one of them depending
        // on horseBtnStatus.
        fodderList = fodderScrollViewObj.AddComponent<HorseFodderList>();
        fodderList.OnDetailClick = OnFodderClick;
        horseList = horseScrollViewObj.AddComponent<HorseList>();
        horseList.OnBtnClick = OnHorseClick;

        horseShtretch = pars[82];

        bookTechName = labels[42];
        bookTechDesc = labels[43];
        bookExp = labels[44];
        bookLevel = labels[45];
        bookFromAddVal = labels[46];
        bookFromLevel = labels[47];
        bookToAddVal = labels[48];
        bookToLevel = labels[49];
        bookResearchTimes = labels[50];
        bookCostSilver = labels[51];
        bookCostGold = labels[52];
        booklastlevel = labels[58];
        booklastval = labels[59];
        bookcurrentlevel = labels[60];
        bookcurrentval = labels[61];
        bookIcon = sprites[12];
        bookFrame = sprites[13];
        bookExpIcon = sprites[14];
        bookFromObj = pars[46];
        bookToObj = pars[47];
        bookMaxLevelTips = pars[48];

        bookList = pars[49].AddComponent<BookList>();
        booktechTblObj = pars[50];
        booktechReseachBtnBySilver = pars[51];
        booktechReseachBtnByGold = pars[52];
        booktechReseachTenBtnBySilver = pars[71];
        booktechReseachTenBtnByGold = pars[72];
        booktech_Prop = pars[53];
		
		// Seven popups, so up to seven research results can float at once before a slot is reused.
		expList = new List<getexpresultProp>{pars[73].AddComponent<getexpresultProp>(),
                                             pars[74].AddComponent<getexpresultProp>(),
                                             pars[75].AddComponent<getexpresultProp>(),
                                             pars[76].AddComponent<getexpresultProp>(),
                                             pars[77].AddComponent<getexpresultProp>(),
                                             pars[78].AddComponent<getexpresultProp>(),
                                             pars[79].AddComponent<getexpresultProp>()};

        bookupSuccessPanel = pars[80];
        bookupfx = ui3dFx[8];

        bookList.OnDetailClick = OnBookClick;
		
		wuJiangNameSummon = labels[54];
        talentSummon = sprites[16];
        countrySummon = sprites[17];

		// Exactly three slots. LoadWuJiangDetail loops i from 0 to 2 over them.
		skillsSummon = new List<SummonSkillProp>{pars[55].AddComponent<SummonSkillProp>(),
												pars[56].AddComponent<SummonSkillProp>(),
                                                pars[57].AddComponent<SummonSkillProp>()};
		sliderSummon = sliders[6];
		soulCountSummon = labels[55];
		summonBtnSummon = buttons[0];
		goDetailSummon = pars[58];
		iconSummon = sprites[18];

		frameSummon = sprites[19];

		resultSummon = pars[59];
		goContinueSummon = pars[61];
		goContinueHintSummon = pars[60];
		horseWindow = pars[62];
		bookWindow = pars[63];
		detailyuanfenObj = pars[64];
		detailyuanfenPanel = pars[65];


		// Three fixed destiny slots. Destiny lists longer than three also show detailyuanfenObj,
		// which opens the full list.
		destinies = new List<DestinyItem>{pars[67].AddComponent<DestinyItem>(),
                                    pars[68].AddComponent<DestinyItem>(),
                                    pars[69].AddComponent<DestinyItem>()};
        summonstretch = pars[70];
		// This is the same object as uiFx, so the summon effect and the level-up effect drive one
		// UI3DFX.
		uiFxSummon = ui3dFx[0];

		btnLabelSummon = labels[56];
        // Each GetRange copies seven consecutive entries, so pars must hold at least 76 items for
        // starsSummon.
        backStarsSummon = pars.GetRange(62, 7);
		starsSummon = pars.GetRange(69, 7);

        // Started by DoEnable and doUnhide when not already playing, and stopped by doHide and
        // DoDisable.
        backgroundFx = ui3dFx[9];
    }

    private UI3DFX backgroundFx;

    /// <summary>
    /// Selects a book and redraws its panel. If the book is inactive and this is not the first
    /// automatic selection, it offers activation when the package holds the book item, and
    /// otherwise shows the message for a missing item.
    /// </summary>
    void OnBookClick(BookTech book)
    {
        currentBookTech = book;
        BindValueOfBookTechDetail();
        if (!isFirstTimeOfBooktech && !currentBookTech.isActive)
        {
            var loc = Localization.instance;
            // The package item is looked up by the book's item name from BookTechTbl, and its
            // count is shown in the confirmation text.
            PackageItemInfo packItem = SingletonBehaviour<HttpWrapper>.instance.GetPackageItem(BookTechTbl.GetBookName(currentBookTech.techType));
            if (packItem != null && packItem.count > 0)
            {
				ShowAlertView(loc.Get("tip"), string.Format(loc.Get("isactivebookTech"), BookTechTbl.GetTechName(currentBookTech.techType), packItem.count),
				              loc.Get("cancel"), null,
				              loc.Get("sure"), delegate {
					// Runs only after the player confirms. The request names the book type and the
					// wuJiang that owns it.
					BookTechActiveReq req = new BookTechActiveReq();
					req.techType = currentBookTech.techType;
					req.wuJiangName = initResp.detail.name;
                    SingletonBehaviour<HttpWrapper>.instance.HttpRequest<BookTechActiveReq, BookTechActivrResp>("BookTechActive", req, delegate(BookTechActivrResp resp)
					{
						// On status 0 the activated book is applied in three places: the entry in
						// initResp.detail.bookTechs, currentBookTech, and the matching entry of
						// bookList.Data. This keeps the list cell and the detail panel in
						// agreement.
						if (resp.status.Equals(0)){
                            SingletonBehaviour<HttpWrapper>.instance.UpdatePackageItem(resp.bookItem);
							initResp.detail.bookTechs.Find((t) => t.techType.Equals(resp.bookTech.techType)).CopyFrom(resp.bookTech);
							currentBookTech =  resp.bookTech;
							BookTech forupdate = Array.Find(bookList.Data, (t) => t.techType.Equals(resp.bookTech.techType));
							forupdate.CopyFrom(resp.bookTech);
							bookList.UpdateValue(forupdate);

							BindValueOfBookTechDetail();
						}
						// The message appears for every status, success included, using key
						// booktech_activestatus_ followed by the status number.
						SingletonBehaviour<FloatView>.instance.Show(loc.Get("booktech_activestatus_" + resp.status), 2f, 0.5f);
					}, null);
				}, false);
            }
            else
            {
                // Suffix 2 is used directly for the case where no book item is held, formatted
                // with the book's name.
                SingletonBehaviour<FloatView>.instance.Show(string.Format(loc.Get("booktech_activestatus_" + 2), BookTechTbl.GetTechName(currentBookTech.techType)), 2f, 0.5f);
            }
        }
        // Cleared after every click, so only the first selection after LoadBook skips the prompt.
        isFirstTimeOfBooktech = false;
    }

    /// <summary>
    /// Redraws the book panel from currentBookTech and the daily research counter, then sets the
    /// four research buttons from currency, remaining researches, active state and level.
    /// </summary>
    void BindValueOfBookTechDetail()
    {
        booktech_Prop.SetActive(true);
        bookTechName.text = BookTechTbl.GetTechName(currentBookTech.techType);
        // addVal is a fraction shown as a percent with one decimal: 0.125 becomes Math.Round(12.5,
        // 1) followed by "%", which gives "12.5%".
        bookTechDesc.text = string.Format( BookTechTbl.GetDesc(currentBookTech.techType), Math.Round(currentBookTech.addVal * 100, 1) + "%");
        StarHelper.BindItemFrame(bookFrame, BookTechTbl.GetFrame(currentBookTech.techType), true);
        BookTechTbl.BindIcon(currentBookTech.techType, bookIcon, false);

        bookLevel.text = currentBookTech.level.ToString();
        bookFromAddVal.text = Math.Round(currentBookTech.addVal * 100, 1) + "%";
        bookFromLevel.text = currentBookTech.level.ToString();

        bookCostSilver.text = currentBookTech.researchSilver.ToString();
        bookCostGold.text = currentBookTech.researchGold.ToString();
        // Today's research count against the VIP daily allowance bookTechCount, e.g. "3/10".
        bookResearchTimes.text = initResp.detail.todayResearchCount.ToString() + "/" +
            SingletonBehaviour<HttpWrapper>.instance.SysInfo.CurrentVIPBuyCount.bookTechCount;
        //是否满级处理
        if (currentBookTech.level >= currentBookTech.maxLevel && currentBookTech.isActive)//满级则隐藏信息
        {
            bookFromObj.SetActive(false);
            bookToObj.SetActive(false);
            bookMaxLevelTips.SetActive(true);
            bookExp.text = string.Empty;
            // At max level the bar is full and the exp text is empty, since no needExp applies.
            bookExpIcon.fillAmount = 1;
        }
        else
        {
            bookFromObj.SetActive(true);
            bookToObj.SetActive(true);
            bookMaxLevelTips.SetActive(false);

            bookExp.text = currentBookTech.exp.ToString() + "/" + currentBookTech.needExp.ToString();
            bookToAddVal.text = Math.Round(currentBookTech.nextAddVal * 100, 1) + "%";
            // Fill ratio exp / needExp, e.g. 30 / 120 gives 0.25. The next level's bonus and
            // number are shown beside it.
            bookExpIcon.fillAmount = (float)currentBookTech.exp / (float)currentBookTech.needExp;
            bookToLevel.text = (currentBookTech.level + 1).ToString();
        }


        PlayerInfo info = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo;
        // freeCount is the daily allowance. freeCount minus todayResearchCount is the number of
        // researches left, and every button test below uses it.
        int freeCount = SingletonBehaviour<HttpWrapper>.instance.SysInfo.CurrentVIPBuyCount.bookTechCount;
        //研习by元宝和银币按钮置灰
        ButtonHelper.SetButtonEnabledOrange(booktechReseachBtnBySilver, (info.silver >= currentBookTech.researchSilver &&
                                                 currentBookTech.isActive && 
                                                 (freeCount - initResp.detail.todayResearchCount) > 0 &&
                                                 currentBookTech.level < currentBookTech.maxLevel), true);
        // The single research buttons need an active book, a level below max, at least one
        // research left and enough currency for one research.
        ButtonHelper.SetButtonEnabledOrange(booktechReseachBtnByGold, (info.gold >= currentBookTech.researchGold &&
                                                 currentBookTech.isActive && 
                                                 (freeCount - initResp.detail.todayResearchCount) > 0&&
                                                 currentBookTech.level < currentBookTech.maxLevel), true);
        // The batch buttons need more than four researches left, which matches the five-research
        // minimum in the batch click handlers.
        ButtonHelper.SetButtonEnabledOrange(booktechReseachTenBtnBySilver, (info.silver >= currentBookTech.researchSilver &&
                                                 currentBookTech.isActive && 
                                                 (freeCount - initResp.detail.todayResearchCount) > 4 &&
                                                 currentBookTech.level < currentBookTech.maxLevel),false);
        ButtonHelper.SetButtonEnabledOrange(booktechReseachTenBtnByGold, (info.gold >= currentBookTech.researchGold &&
                                                 currentBookTech.isActive && 
                                                 (freeCount - initResp.detail.todayResearchCount) > 4 &&
                                                 currentBookTech.level < currentBookTech.maxLevel),false);
        // Batch label: more than 9 left gives X10, 5 to 9 left gives X5, and fewer than 5 falls
        // back to X10 while the button is disabled. Example: allowance 20 and 13 used leave 7, so
        // the label reads X5.
        var silverLable = booktechReseachTenBtnBySilver.GetComponentInChildren<UILabel>();
        if ((freeCount - initResp.detail.todayResearchCount) > 9 || (freeCount - initResp.detail.todayResearchCount) < 5)
            silverLable.text = "X" + 10;
        else if ((freeCount - initResp.detail.todayResearchCount) > 4)
            silverLable.text = "X" + 5;

        // Same label rule for the gold batch button. Keep both in line with the counts in
        // OngoldResearchBooktechTenClick.
        var goldLable = booktechReseachTenBtnByGold.GetComponentInChildren<UILabel>();
        if ((freeCount - initResp.detail.todayResearchCount) > 9 || (freeCount - initResp.detail.todayResearchCount) < 5)
            goldLable.text = "X" + 10;
        else if ((freeCount - initResp.detail.todayResearchCount) > 4)
            goldLable.text = "X" + 5;
            

    }

    /// <summary>
    /// Research type 0 is silver and 1 is gold. DoResearchBook and the server request both use
    /// these numbers.
    /// </summary>
    void OnsilverResearchBooktechClick(GameObject sender)          //银币研习
    {
        DoResearchBook(0);
    }
    /// <summary>
    /// Gold variant of the single research. DoResearchBook also records the gold spent.
    /// </summary>
    void OngoldResearchBooktechClick(GameObject sender)            //元宝研习
    {
        DoResearchBook(1);
    }
    /// <summary>
    /// Sends 10 researches when more than nine are left, 5 when five to nine are left, and nothing
    /// with fewer than five. Example: 6 left sends 5.
    /// </summary>
    void OnsilverResearchBooktechTenClick(GameObject sender)          //银币研习
    {
        int freeCount = SingletonBehaviour<HttpWrapper>.instance.SysInfo.CurrentVIPBuyCount.bookTechCount;
        if ((freeCount - initResp.detail.todayResearchCount) > 9)
            DoResearchBook(0, 10);
        else if ((freeCount - initResp.detail.todayResearchCount) > 4)
            DoResearchBook(0, 5);
    }
    /// <summary>
    /// Same count rule as the silver batch handler, with research type 1.
    /// </summary>
    void OngoldResearchBooktechTenClick(GameObject sender)            //元宝研习
    {
        int freeCount = SingletonBehaviour<HttpWrapper>.instance.SysInfo.CurrentVIPBuyCount.bookTechCount;
        if ((freeCount - initResp.detail.todayResearchCount) > 9)
            DoResearchBook(1, 10);
        else if ((freeCount - initResp.detail.todayResearchCount) > 4)
            DoResearchBook(1, 5);
    }

    /// <summary>
    /// 处理 研习战书按钮 单次
    /// </summary>
    /// <param name="researchType">Research type.银币研习传0，元宝研习如1</param>
    void DoResearchBook(int researchType, int count = 1)
    {
        // Checks run in order and the first failure stops them. List index i maps to key
        // booktech_researchFailTip_ with i + 3: suffix 3 for an inactive book, 4 for a level above
        // max, 5 for no researches left, and 6 for currency.
        bool flg = true;
        Localization loc = Localization.instance;
        string faileTip = string.Empty;
        List<bool> flags = new List<bool>
        {
            currentBookTech.isActive == flg,
            currentBookTech.level <= currentBookTech.maxLevel,
            SingletonBehaviour<HttpWrapper>.instance.SysInfo.CurrentVIPBuyCount.bookTechCount - initResp.detail.todayResearchCount > 0
        };

        // The fourth check depends on the currency. A researchType other than 0 or 1 adds no
        // currency check.
        if (researchType == 0)//银币研习
        {
            flags.Add(SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.silver >= currentBookTech.researchSilver);
        }
        else if (researchType == 1)//元宝研习
        {
            flags.Add(SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.gold >= currentBookTech.researchGold);
        }
        for (int i = 0; i < flags.Count; i++)
        {
            if (!flags[i])//武学不可研习
            {
                faileTip = "booktech_researchFailTip_" + (i + 3);
                break;
            }
        }
        //otherwise的时候发送请求至服务器
        if (faileTip.Equals(string.Empty))
        {
            // For gold research a consume record of researchGold is sent through GenSDKHelper
            // before the request itself.
            if (researchType == 1)
            {
                HttpWrapper httpWrapper = SingletonBehaviour<HttpWrapper>.instance;
                SingletonBehaviour<GenSDKHelper>.instance.consume(httpWrapper.serverDbName, httpWrapper.serverName, httpWrapper.PlayerInfo.playerId, httpWrapper.PlayerInfo.nickName, currentBookTech.researchGold, "BookTechResearch", httpWrapper.PlayerInfo.gold, 1);
            }
            ResearchBook(researchType, count);
        }
        else//给出失败信息
        {
            // Suffix 6 is the currency failure, and its message is filled with the localized
            // currency name for the research type.
            if (faileTip.Split('_')[2].Equals("6"))
                SingletonBehaviour<FloatView>.instance.Show(string.Format(loc.Get(faileTip), loc.Get("booktech_researchMoneyType_" + researchType)), 2f, 0.5f);
            else
                SingletonBehaviour<FloatView>.instance.Show(loc.Get(faileTip), 2f, 0.5f);
        }
    }

	/// <summary>
	/// Sends one research or a batch and animates the result. The callback replaces currentBookTech
	/// with the entry from initResp.detail.bookTechs, so the old level, bar ratio and bonus text
	/// are captured here first.
	/// </summary>
	void ResearchBook(int researchType, int count)
	{
        
        Localization loc = Localization.instance;
		int oldLevel = currentBookTech.level;
        float oldRate = (float)currentBookTech.exp / (float)currentBookTech.needExp;
        string oldVal = Math.Round(currentBookTech.addVal * 100, 1) + "%";
        int num = 0;
        bool hadup = false;

		// Statuses 0 and 1 are both successes. Status 1 also opens the level-up panel, and the exp
		// popup then waits 1.8 s instead of 0.5 s so it appears after the panel.
		if (count == 1) {
            SingletonBehaviour<HttpWrapper>.instance.BookTechResearch(initResp.detail.name, currentBookTech.techType, researchType, (resp) => {
                if (resp.result.status == 0 || resp.result.status == 1)
                {
                    currentBookTech = initResp.detail.bookTechs.Find((t) => t.techType.Equals(currentBookTech.techType));
                    StartCoroutine(ExpMovingOfBooktech(oldLevel, oldRate, UpdateBooktechDetail));
                    PropUpdate();
                    MsgCenterT<int>.instance.Broadcast(134, null);
                    if (resp.result.status == 1)
                    {
                        StartCoroutine(ShowBookupPanel(oldLevel, oldVal));
                        StartCoroutine(floatExpOne(resp.result, 1.8f));
                    }
                    else
                    {
                        StartCoroutine(floatExpOne(resp.result, 0.5f));
                    }

                }
                else
                {
                    if (resp.result.status == 6)
                        SingletonBehaviour<FloatView>.instance.Show(string.Format(loc.Get("booktech_researchFailTip_" + 6), loc.Get("booktech_researchMoneyType_" + researchType)), 2f, 0.5f);
                    else
                        SingletonBehaviour<FloatView>.instance.Show(loc.Get("booktech_researchFailTip_" + resp.result.status), 2f, 0.5f);
                }
            }, null);
		} else {
            SingletonBehaviour<HttpWrapper>.instance.BookTechResearchTen(initResp.detail.name, currentBookTech.techType, researchType, count, (result) => {
                // Only the first result decides whether the panel and list are refreshed. The loop
                // below decides how many results to animate and whether a level-up happened.
                if (result[0].status == 0 || result[0].status == 1) {
                    currentBookTech = initResp.detail.bookTechs.Find((t) => t.techType.Equals(currentBookTech.techType));
                    StartCoroutine(ExpMovingOfBooktech(oldLevel, oldRate, UpdateBooktechDetail));
                    PropUpdate();
                    MsgCenterT<int>.instance.Broadcast(134, null);
                }
                // num ends as the count of leading successful results, and the loop stops at the
                // first failure after showing its message. Example: statuses 0, 1, 0, 6, 0 give
                // num 3 and hadup true.
                for (int i = 0; i < result.Count; i++) {
                    if (result[i].status == 1) {
                        hadup = true;
                    }
                    if (result[i].status != 0 && result[i].status != 1) {
                        if (result[i].status == 6)
                            SingletonBehaviour<FloatView>.instance.Show(string.Format(loc.Get("booktech_researchFailTip_" + 6), loc.Get("booktech_researchMoneyType_" + researchType)), 2f, 0.5f);
                        else
                            SingletonBehaviour<FloatView>.instance.Show(loc.Get("booktech_researchFailTip_" + result[i].status), 2f, 0.5f);
                        
                        num = i;
                        break;
                    }
                    
                    num = i + 1;
                }
                if (hadup) {
                    StartCoroutine(ShowBookupPanel(oldLevel, oldVal));
                    StartCoroutine(floatExp(num, result, 1.8f));
                    hadup = false;
                } else {
                    StartCoroutine(floatExp(num, result, 0.5f));
                }
            }, null);
		}
	}
    /// <summary>
    /// Shows old and new level and bonus for two seconds, then hides the panel. currentBookTech
    /// must already hold the new values when this starts.
    /// </summary>
    IEnumerator ShowBookupPanel(int oldLevel, string oldVal)
    {
        bookupSuccessPanel.SetActive(true);
        bookupfx.Play();
        booklastlevel.text = oldLevel.ToString();
        booklastval.text = oldVal;
        bookcurrentlevel.text = currentBookTech.level.ToString();
        bookcurrentval.text = Math.Round(currentBookTech.addVal * 100, 1) + "%";

        yield return new WaitForSeconds(2f);
        bookupfx.Stop();
        bookupSuccessPanel.SetActive(false);

    }

    /// <summary>
    /// Moves the exp bar over ten frames from oldRate to the new ratio, counting each gained level
    /// as one full bar. Example: level 3 at 0.6 to level 5 at 0.2 gives a total of 2 − 0.6 + 0.2 =
    /// 1.6 and steps of 0.16, and the fill wraps past 1 twice before ending at 0.2.
    /// </summary>
    IEnumerator ExpMovingOfBooktech(int oldLevel, float oldRate, System.Action OnFinish)
    {
        int finalLevel = currentBookTech.level;
        float finalRate = (float)currentBookTech.exp / (float)currentBookTech.needExp;
        float totleVal = 0;
        if (finalLevel > oldLevel)
        {
            totleVal = (finalLevel - oldLevel) * 1f - oldRate + finalRate;

        }
        else
        {
            totleVal = (float)finalRate - oldRate;
        }
        float currentRate = oldRate;
        bookExpIcon.fillAmount = currentRate;
        int i = 0;
        float dis = totleVal / 10;
        while (i < 10)
        {
            i++;
            currentRate += dis;
            bookExpIcon.fillAmount = currentRate;
            // Subtracting 1 on overflow restarts the bar for each level gained during the
            // animation.
            if (currentRate > 1)
            {
                currentRate -= 1;
                bookExpIcon.fillAmount = currentRate;
            }
            yield return null;
        }
        // The caller's OnFinish redraws the panel only after the bar has finished moving.
        OnFinish();
    }

    /// <summary>
    /// Shows the first num batch results one by one, 0.5 s apart, cycling through the seven popups
    /// with i % 7. Results after index num − 1 are not shown.
    /// </summary>
    IEnumerator floatExp(int num, List<BookTechResearchResult> results, float firstwait)
    {
        yield return new WaitForSeconds(firstwait);
        float wait = 0.5f;
        // Spacing uses realtimeSinceStartup, which does not depend on Time.timeScale, while the
        // first wait above does.
        float currentTime = Time.realtimeSinceStartup;
        for (int i = 0; i < num; i++)
        {
            while (Time.realtimeSinceStartup < currentTime + wait)
            {
                yield return null;
            }            
            expList[i % 7].gameObject.SetActive(true);
            expList[i % 7].BindValue(results[i].addExp, results[i].multiple);
            currentTime = Time.realtimeSinceStartup;
        }
        yield return null;
    }

    /// <summary>
    /// Shows one result in the next popup slot after firstwait and advances floatIndex, wrapping 7
    /// back to 0.
    /// </summary>
    IEnumerator floatExpOne(BookTechResearchResult result, float firstwait)
    {
        yield return new WaitForSeconds(firstwait);
        expList[floatIndex].gameObject.SetActive(true);
        expList[floatIndex].BindValue(result.addExp, result.multiple);
        floatIndex++;
        if (floatIndex == 7)
            floatIndex = 0;
    }

    /// <summary>
    /// Completion step of the bar animation: the panel and the list cell take the new values only
    /// after the bar has finished.
    /// </summary>
    void UpdateBooktechDetail()
    {
        BindValueOfBookTechDetail();
        bookList.UpdateValue(currentBookTech);
    }

    /// <summary>
    /// Feeds one clicked fodder. Nothing happens when its count is 0 or the worn horse is at
    /// horseResp.maxLevel.
    /// </summary>
    void OnFodderClick(Fodder fodder)
    {
        if (fodder.count > 0)
        {
            if (initResp.detail.horse.level < horseResp.maxLevel)//坐骑满级时不允许吃饲料
            {
                EatFodderReq req = new EatFodderReq();
                req.wuJiang = initResp.detail.name;
                req.fodderName = fodder.fodderName;
                SingletonBehaviour<HttpWrapper>.instance.HttpRequest<EatFodderReq, EatFodderResp>("eatFodder", req, delegate (EatFodderResp resp) {
                    Localization loc = Localization.instance;
                    if (resp.status == 0)
                    {
                        // The clicked fodder object is updated in place from the response, so its
                        // cell shows the new count.
                        fodder.CopyFrom(resp.fodder);
                        SingletonBehaviour<HttpWrapper>.instance.updateWuJiang(resp.wuJiang);
                        // LoadHorse(true, false) recomputes horseBtnStatus, so a level gain that
                        // makes the horse ready to break switches the tab to break mode.
                        LoadHorse(true, false);
                        if (resp.isLevelup)
                        {
                            SingletonBehaviour<FloatView>.instance.Show(loc.Get("horselevelupSuccess"), 2f, 0.5f);
                        }
                    }
                    else
                    {
                        ShowWarning(loc.Get("warning"), loc.Get("eatfodder_" + resp.status), loc.Get("sure"), null);
                    }
                }, null);
            }
        }
    }

    /// <summary>
    /// Toggles a horse cell. In break mode (1) several cells can be checked as materials; in the
    /// other modes the click clears every other check, which gives single selection.
    /// </summary>
    void OnHorseClick(HorseItemVal horse)
    {
        // Cells without a horse ignore clicks.
        if (horse.horse == null)
        {
            return;
        }

        if (horseBtnStatus == 1)//在进行突破操作，即选择突破材料时
        {
            horse.isChecked = !horse.isChecked;
            horseList.Refresh();
        }
        else
        {
            HorseItemVal[] horseItemvalues = horseList.Data;
            for (int i = 0; i < horseItemvalues.Length; i++)
            {
                if (horseItemvalues[i] != horse)
                {
                    horseItemvalues[i].isChecked = false;
                }
            }
            horse.isChecked = !horse.isChecked;
            horseList.Refresh();
        }


        // Button labels and enabled states depend on the selection, so they are recomputed after
        // every toggle.
        LoadBtnStatus();
    }

    // 装备/更换 按钮
    void OnequiphorseBtnClick(GameObject sender)
    {
        // One button does three jobs: equip when nothing is worn, change when a horse is worn and
        // exactly one stable horse is checked in stable mode, and unload when a horse is worn and
        // none is checked.
        Localization loc = Localization.instance;
        if (canEquipOrChange())
        {
            //装备或更换坐骑
            HorseItemVal horseItem = null;
            // canEquipOrChange guarantees exactly one checked cell with a horse, so this loop
            // always finds horseItem.
            HorseItemVal[] horseItemvalues = horseList.Data;
            for (int i = 0; i < horseItemvalues.Length; i++)
            {
                if ((horseItemvalues[i].horse != null) && horseItemvalues[i].isChecked)
                {
                    horseItem = horseItemvalues[i];
                    break;
                }
            }

            HorseDetailPB horse = initResp.detail.horse;
            // Equipping and changing send the same EquipHorseReq to different endpoints with
            // different response types.
            if (horse.isEmpty())
            {
                EquipHorseReq req = new EquipHorseReq();
                req.wuJiang = initResp.detail.name;
                req.horseId = horseItem.horse.horseId;
                SingletonBehaviour<HttpWrapper>.instance.HttpRequest<EquipHorseReq, EquipHorseResp>("equipHorse", req, delegate (EquipHorseResp resp) {
                    if (resp.status == 0)
                    {
                        // The newly worn horse leaves both the visible list and horseResp.horses,
                        // so later rebuilds of the stable list do not show it.
                        horseList.Remove(horseItem);
                        horseResp.horses.Remove(horseItem.horse);
                        SingletonBehaviour<HttpWrapper>.instance.updateWuJiang(resp.wuJiang);
                        LoadDetail(initResp.detail);
                        LoadHorse(true, false);
                    }
                    else
                    {
                        ShowWarning(loc.Get("warning"), loc.Get("equiphorse_" + resp.status), loc.Get("sure"), null);
                    }
                }, null);
            }
            else//替换坐骑
            {
                EquipHorseReq req = new EquipHorseReq();
                req.wuJiang = initResp.detail.name;
                req.horseId = horseItem.horse.horseId;
                SingletonBehaviour<HttpWrapper>.instance.HttpRequest<EquipHorseReq, ChangeHorseResp>("changeHorse", req, delegate (ChangeHorseResp resp) {
                    if (resp.status == 0)
                    {
                        horseList.Remove(horseItem);
                        horseResp.horses.Remove(horseItem.horse);

                        // The previously worn horse from the response goes back into
                        // horseResp.horses and is inserted at the top of the list, unchecked.
                        horseResp.horses.Add(resp.horse);
                        HorseItemVal temphorseItemVal = new HorseItemVal();
                        temphorseItemVal.isChecked = false;
                        temphorseItemVal.horse = resp.horse;
                        horseList.Add(temphorseItemVal, 0);
                        SingletonBehaviour<HttpWrapper>.instance.updateWuJiang(resp.wuJiang);
                        LoadDetail(initResp.detail);
                        // LoadHorse(false, ...) keeps stable mode after a change. Equip and unload
                        // pass true, so the mode is recomputed from the horse's state.
                        LoadHorse(false, false);
                    }
                    else
                    {
                        ShowWarning(loc.Get("warning"), loc.Get("changehorse_" + resp.status), loc.Get("sure"), null);
                    }
                }, null);
            }
        }
        else if (canUnloadHorse())//卸下坐骑
        {
            UnloadHorseReq req = new UnloadHorseReq();
            req.wuJiang = initResp.detail.name;
            SingletonBehaviour<HttpWrapper>.instance.HttpRequest<UnloadHorseReq, UnloadHorseResp>("unloadHorse", req, delegate (UnloadHorseResp resp) {
                if (resp.status == 0)
                {
                    HorseItemVal horseItemvalue = new HorseItemVal();
                    horseItemvalue.isChecked = false;
                    horseItemvalue.horse = resp.horse;
                    // The unloaded horse is inserted at the top of the list and added to
                    // horseResp.horses, so the stable view matches without a refetch.
                    horseList.Add(horseItemvalue, 0);
                    SingletonBehaviour<HttpWrapper>.instance.updateWuJiang(resp.wuJiang);
                    horseResp.horses.Add(resp.horse);
                    LoadDetail(initResp.detail);
                    LoadHorse(true, false);
                }
                else
                {
                    ShowWarning(loc.Get("warning"), loc.Get("unloadhorse_" + resp.status), loc.Get("sure"), null);
                }
            }, null);
        }
    }

    /// <summary>
    /// One concise attempt, allowed when a concise item is held or gold covers conciseMoney.
    /// Without either the click does nothing, and LoadBtnStatus has already greyed the button.
    /// </summary>
    void OnconciseBtnClick(GameObject sender)//洗髓按钮回调
    {
        var httpWrapper = SingletonBehaviour<HttpWrapper>.instance;
        PackageItemInfo packItem = httpWrapper.GetPackageItem(horseResp.horseConcise);
        if (packItem != null && packItem.count > 0 ||
            httpWrapper.PlayerInfo.gold >= horseResp.conciseMoney)
        {
            Localization loc = Localization.instance;
            HorseConciseReq req = new HorseConciseReq();
            req.wuJiang = initResp.detail.name;
            httpWrapper = SingletonBehaviour<HttpWrapper>.instance;
            // A consume record of conciseMoney is sent through GenSDKHelper before the request.
            SingletonBehaviour<GenSDKHelper>.instance.consume(httpWrapper.serverDbName, httpWrapper.serverName, httpWrapper.PlayerInfo.playerId, httpWrapper.PlayerInfo.nickName, horseResp.conciseMoney, "HorseConcise", httpWrapper.PlayerInfo.gold, 1);

            httpWrapper.HttpRequest<HorseConciseReq, HorseConciseResp>("horseConcise", req, delegate (HorseConciseResp resp) {
                // Status 4 is applied like status 0. Any other status only shows a warning.
                if (resp.status == 0 || resp.status == 4)
                {
                    // The stored awake flag is compared with the response before updateWuJiang
                    // runs, so the awake message appears only on the change from not awake to
                    // awake.
                    if (!initResp.detail.horse.isAwake && resp.wuJiang.horse.isAwake)
                    {
                        SingletonBehaviour<FloatView>.instance.Show(loc.Get("horseAwakeSuccess"), 2f, 0.5f);
                    }
                    if (resp.item != null)
                    {
                        httpWrapper.UpdatePackageItem(resp.item);
                    }
                    SingletonBehaviour<HttpWrapper>.instance.updateWuJiang(resp.wuJiang);
                    httpWrapper.PlayerInfo.CopyFrom(resp.playerInfo);
                    MsgCenterT<int>.instance.Broadcast(134, null);
                    LoadDetail(initResp.detail);
                    // LoadHorse(false, true) keeps the current mode and moves the four aptitude
                    // bars from their old to their new values.
                    LoadHorse(false, true);
                }
                else
                {
                    ShowWarning(loc.Get("warning"), loc.Get("horseconcise_" + resp.status), loc.Get("sure"), null);
                }
            }, null);
        }
    }

    /// <summary>
    /// Opens ui_win_horseconcise with a result handler, the current WuJiang and horseResp. That
    /// window reports single results through AfterQuickConcise.
    /// </summary>
    void OnquickconciseBtnClick(GameObject sender)
    {
		  System.Action<HorseConciseResp> handler = AfterQuickConcise;
		  ShowWindow(SingletonBehaviour<UIController>.instance.gameObject, "ui_win_horseconcise", new object[] {		   
			handler, 		   
			initResp.detail,		   
			horseResp});
    }
	
	/// <summary>
	/// 按次数快速洗髓
	/// </summary>
	/// <param name="count">次数</param>
	/// <param name="lifequality">生命品质</param>
	/// <param name="phyquality">物理品质</param>
	/// <param name="magquality">法术品质</param>
	/// <param name="critquality">暴击品质</param>
	public void StartQuickConsise(int count,int lifequality,int phyquality,int magquality,int critquality, bool isAutoAwake)
	{
        // The mask stays on for the whole run, and DoConcise switches it off at the end.
        horseShtretch.SetActive(true);
        StartCoroutine(DoConcise(count, lifequality, phyquality, magquality, critquality, isAutoAwake));
		
	}

    /// <summary>
    /// Runs up to count concise requests one second apart in one of three modes, chosen by the
    /// awake state and isAutoAwake. It stops early when the quality targets are met, the horse
    /// awakes, or resources run out.
    /// </summary>
    IEnumerator DoConcise(int count, int lifequality, int phyquality, int magquality, int critquality, bool isAutoAwake)
    {
        // Takes a snapshot of the aptitudes. With isAutoAwake they start at 0 and stay 0, because
        // QuickConsise refreshes the snapshot with the same flag.
        RestCurrentConcise(isAutoAwake);
        Localization loc = Localization.instance;
        //已开启的坐骑，洗到满足品质为止
        for (int i = 0; i < count && currentIsAwake && !isConsiseOver; i++)
        {
            // Horse already awake: the targets are checked before each request, so a horse that
            // already meets them costs nothing and the done message reports a count of 0.
            if (currentLif >= lifequality   //生命
             && currentPhy >= phyquality    //物理
             && currentMag >= magquality    //法术
             && currentCrit >= critquality)//暴击
            {
                isConsiseOver = true;
                SingletonBehaviour<FloatView>.instance.Show(loc.Get("horseconcise_0") + string.Format(loc.Get("horseConciseCount"), consiseCount), 2f, 0.5f);
                break;
            }
            // QuickConsise returns once its request is sent, so the snapshot refreshed in the
            // reply is only seen by a later check. The one-second wait spaces the requests.
            yield return StartCoroutine(QuickConsise(isAutoAwake));
            yield return new WaitForSeconds(1f);
        }
        //未开启且不自动开启，洗到满足品质或开启为止
        for (int i = 0; i < count && !currentIsAwake && !isAutoAwake && !isConsiseOver; i++)
        {
            // Not awake and not auto-awake: the run ends when the targets are met or the horse
            // awakes. On awakening the done message is skipped because QuickConsise has already
            // shown the awake message.
            if ((currentLif >= lifequality   
             && currentPhy >= phyquality    
             && currentMag >= magquality    
             && currentCrit >= critquality)
              || currentIsAwake)
            {
                isConsiseOver = true;
                if (!currentIsAwake)
                {
                    SingletonBehaviour<FloatView>.instance.Show(loc.Get("horseconcise_0") + string.Format(loc.Get("horseConciseCount"), consiseCount), 2f, 0.5f);
                }
                break;
            }
            yield return StartCoroutine(QuickConsise(isAutoAwake));
            yield return new WaitForSeconds(1f);
        }
        //自动开启，洗到开启为止
        for (int i = 0; i < count && !currentIsAwake && isAutoAwake && !isConsiseOver; i++)
        {
            // Auto-awake mode: the snapshot aptitudes stay 0, so only awakening or running out of
            // resources ends this loop before count is used up.
            if (currentIsAwake)
            {
                isConsiseOver = true;
                break;
            }
            yield return StartCoroutine(QuickConsise(isAutoAwake));
            yield return new WaitForSeconds(1f);
        }
        // Reaching here without the flag means count ran out. The suffix 5 message then reports
        // how many attempts succeeded.
        if (!isConsiseOver)
        {
            SingletonBehaviour<FloatView>.instance.Show(loc.Get("horseconcise_5") + string.Format(loc.Get("horseConciseCount"), consiseCount), 2f, 0.5f);
        }
        horseShtretch.SetActive(false);
        // Reset so the next run starts with a clear flag and a zero count.
        isConsiseOver = false;
        consiseCount = 0;
    }

    /// <summary>
    /// Snapshot that DoConcise compares against the quality targets. RestCurrentConcise refreshes
    /// it from initResp.detail.horse.
    /// </summary>
    int currentLif;
    int currentPhy;
    int currentMag;
    int currentCrit;
    bool currentIsAwake;

    /// <summary>
    /// Reads the worn horse from initResp.detail.horse. In auto-awake mode the four aptitudes are
    /// forced to 0 and only the awake flag is taken from the horse.
    /// </summary>
    void RestCurrentConcise(bool isAutoAwake)
    {
        if (isAutoAwake)
        {
            currentLif = 0;
        }
        else
        {
            currentLif = initResp.detail.horse.lifeAptitude;
        }
        if (isAutoAwake)
        {
            currentPhy = 0;
        }
        else
        {
            currentPhy = initResp.detail.horse.phyHurtAptitude;
        }
        if (isAutoAwake)
        {
            currentMag = 0;
        }
        else
        {
            currentMag = initResp.detail.horse.magHurtAptitude;
        }
       
        if (isAutoAwake)
        {
            currentCrit = 0;
        }
        else
        {
            currentCrit = initResp.detail.horse.critAptitude;
        }
        currentIsAwake = initResp.detail.horse.isAwake;
    }

    /// <summary>
    /// One concise step. It sends a request when an item or enough gold is available, and otherwise
    /// ends the run.
    /// </summary>
    IEnumerator QuickConsise(bool isAutoAwake)
    {
        // Waits until the end of the frame before it reads the package and gold.
        yield return new WaitForEndOfFrame();
        Localization loc = Localization.instance;
        var httpWrapper = SingletonBehaviour<HttpWrapper>.instance;
        PackageItemInfo packItem = httpWrapper.GetPackageItem(horseResp.horseConcise);
        if (packItem != null && packItem.count > 0 ||
            httpWrapper.PlayerInfo.gold >= horseResp.conciseMoney)
        {

            HorseConciseReq req = new HorseConciseReq();
            req.wuJiang = initResp.detail.name;
            var sdkWrapper = SingletonBehaviour<HttpWrapper>.instance;
            SingletonBehaviour<GenSDKHelper>.instance.consume(sdkWrapper.serverDbName, sdkWrapper.serverName, sdkWrapper.PlayerInfo.playerId, sdkWrapper.PlayerInfo.nickName, horseResp.conciseMoney, "HorseConcise", sdkWrapper.PlayerInfo.gold, 1);

            httpWrapper.HttpRequest<HorseConciseReq, HorseConciseResp>("horseConcise", req, delegate (HorseConciseResp resp) {
                if (resp.status == 0 || resp.status == 4)
                {
                    if (!initResp.detail.horse.isAwake && resp.wuJiang.horse.isAwake)
                    {
                        SingletonBehaviour<FloatView>.instance.Show(loc.Get("horseAwakeSuccess"), 2f, 0.5f);
                        // Awakening ends the run, since no mode continues once the horse is awake.
                        isConsiseOver = true;
                    }
                    if (resp.item != null)
                    {
                        httpWrapper.UpdatePackageItem(resp.item);
                    }
                    SingletonBehaviour<HttpWrapper>.instance.updateWuJiang(resp.wuJiang);
                    httpWrapper.PlayerInfo.CopyFrom(resp.playerInfo);
                    MsgCenterT<int>.instance.Broadcast(134, null);
                    LoadDetail(initResp.detail);
                    LoadHorse(false, true);
                    // Only successful replies are counted, and this count appears in the final
                    // message.
                    consiseCount++;
                    // The snapshot is refreshed from initResp.detail.horse after the response has
                    // been applied.
                    RestCurrentConcise(isAutoAwake);
                }
                else
                {
                    ShowWarning(loc.Get("warning"), loc.Get("horseconcise_" + resp.status), loc.Get("sure"), null);
                }
            }, null);
        }
        // This is the inverse of the test above, evaluated before any reply arrives with the same
        // values, so it ends the run only when no request was sent.
        if ((packItem == null || packItem.count <= 0) && httpWrapper.PlayerInfo.gold < horseResp.conciseMoney)
        {
            isConsiseOver = true;
            SingletonBehaviour<FloatView>.instance.Show(loc.Get("horseconcise_5") + string.Format(loc.Get("horseConciseCount"), consiseCount), 2f, 0.5f);
        }
    }
	/// <summary>
	/// Applies a result reported by the quick concise window. Statuses 1 and 2 are shown as a
	/// warning. Any other status is applied and shown as a float message, or as the awake message
	/// when the horse has just awoken.
	/// </summary>
	void AfterQuickConcise(HorseConciseResp resp){
		Localization loc = Localization.instance;
        var httpWrapper = SingletonBehaviour<HttpWrapper>.instance;
		if (resp.status != 1 && resp.status != 2)
		{
			if (!initResp.detail.horse.isAwake && resp.wuJiang.horse.isAwake)
			{
				SingletonBehaviour<FloatView>.instance.Show(loc.Get("horseAwakeSuccess"), 2f, 0.5f);
			}
			else
			{
				SingletonBehaviour<FloatView>.instance.Show(loc.Get("horseconcise_" + resp.status), 2f, 0.5f);
			}
			if (resp.item != null)
			{
                httpWrapper.UpdatePackageItem(resp.item);
			}
            SingletonBehaviour<HttpWrapper>.instance.updateWuJiang(resp.wuJiang);
            httpWrapper.PlayerInfo.CopyFrom(resp.playerInfo);
			MsgCenterT<int>.instance.Broadcast(134, null);
			LoadDetail(initResp.detail);
			LoadHorse(false, true);
		}
		else
		{
			ShowWarning(loc.Get("warning"), loc.Get("horseconcise_" + resp.status), loc.Get("sure"), null);
		}

	}
    /// <summary>
    /// In mode 0 the button feeds fodder automatically through autoEatFodder. Otherwise it means
    /// break, which sends every checked horse as material. In mode 2 canBreakHorse is false, so
    /// nothing is sent.
    /// </summary>
    void OneatfodderBtnClick(GameObject sender)
    {
        Localization loc = Localization.instance;
        if (horseBtnStatus == 0)//0：吃饲料
        {
            AutoEatFodderReq req = new AutoEatFodderReq();
            req.wuJiang = initResp.detail.name;

            SingletonBehaviour<HttpWrapper>.instance.HttpRequest<AutoEatFodderReq, AutoEatFodderResp>("autoEatFodder", req, delegate(AutoEatFodderResp resp)
            {
                if (resp.status == 0)
                {
                    // The fodder list in horseResp is replaced by the server's list, so the counts
                    // shown match the server.
                    horseResp.fodders = resp.fodders;
                    fodderList.UpdateList(resp.fodders);
                    SingletonBehaviour<HttpWrapper>.instance.updateWuJiang(resp.wuJiang);
                    LoadDetail(initResp.detail);
                    LoadHorse(true, false);
                    if (resp.isLevelup)
                    {
                        SingletonBehaviour<FloatView>.instance.Show(loc.Get("horselevelupSuccess"), 2f, 0.5f);
                    }
                }
                else
                {
                    ShowWarning(loc.Get("warning"), loc.Get("eatfodder_" + resp.status), loc.Get("sure"), null);
                }
            }, null);
        }
        else//如果是马厩按钮状态下，点击突破按钮视为进行坐骑突破操作
        {
            if (canBreakHorse())
            {
                HorseBreakupReq req = new HorseBreakupReq();
                req.wuJiang = initResp.detail.name;
                HorseItemVal[] horseItemvalues = horseList.Data;

                // The checked cells are kept so they can be removed from the list and horseResp
                // only after the break succeeds.
                List<HorseItemVal> materials = new List<HorseItemVal>();
                for (int i = 0; i < horseItemvalues.Length; i++)
                {
                    if ((horseItemvalues[i].horse != null) && horseItemvalues[i].isChecked)
                    {
                        req.horseIds.Add(horseItemvalues[i].horse.horseId);
                        materials.Add(horseItemvalues[i]);
                    }
                }
                SingletonBehaviour<HttpWrapper>.instance.HttpRequest<HorseBreakupReq, HorseBreakupResp>("horseBreakup", req, delegate (HorseBreakupResp resp) {
                    if (resp.status == 0)
                    {
                        for (int i = 0; i < materials.Count; i++)
                        {
                            horseList.Remove(materials[i]);
                            horseResp.horses.Remove(materials[i].horse);
                        }
                        SingletonBehaviour<HttpWrapper>.instance.updateWuJiang(resp.wuJiang);
                        LoadDetail(initResp.detail);
                        LoadHorse(true, false);
                    }
                    else
                    {
                        ShowWarning(loc.Get("warning"), loc.Get("horsebreakup_" + resp.status), loc.Get("sure"), null);
                    }
                }, null);
            }

        }
    }
    /// <summary>
    /// Cycles the mode. From 0 or 1 it goes to stable (2). From 2 it goes to break (1) if the worn
    /// horse can break, or to feeding (0) if not, and it stays at 2 when no horse is worn or the
    /// horse is at max level.
    /// </summary>
    void OnstatusBtnClick(GameObject sender)
    {
        int newStatus = horseBtnStatus;
        if(horseBtnStatus == 0)//是饲料按钮，切换到马厩按钮
        {
            newStatus = 2;
        }
        else if (horseBtnStatus == 1)//是突破按钮，切换到马厩按钮
        {
            newStatus = 2;
        }
        else if (horseBtnStatus == 2)//是马厩按钮状态
        {
            if (!initResp.detail.horse.isEmpty() && initResp.detail.horse.level < horseResp.maxLevel)//已经装备了坐骑，进入升级或突破界面
            {
                if (initResp.detail.horse.canBreakup)
                {
                    newStatus = 1;//可以突破时切换到突破界面
                } else
                {
                    newStatus = 0;//不可以突破则切换到饲料界面进行操作
                }
            }

        }
        // The list and buttons are redrawn only when the mode actually changed.
        if (newStatus != horseBtnStatus)
        {
            horseBtnStatus = newStatus;
            doLoadHorseScroll();
            LoadBtnStatus();
        }
    }

    /// <summary>
    /// Shows the fodder list from horseResp.fodders and lays it out again.
    /// </summary>
    void loadHorseExpAdd()
    {
        fodderList.UpdateList(horseResp.fodders);
        fodderList.Reposition();
    }
    /// <summary>
    /// Lists only stable horses whose name equals the break material, all unchecked. Iterating
    /// backwards puts the last entries of horseResp.horses first.
    /// </summary>
    void loadHorseBreak()//饲料按钮/突破按钮
    {
        string materialName = initResp.detail.horse.breakMaterialItem;
        List<HorseItemVal> values = new List<HorseItemVal>();
        for (int i = horseResp.horses.Count - 1; i >= 0; i--)//找出有相应名称的坐骑
        {
            if (horseResp.horses[i].horseName == materialName)
            {
                HorseItemVal horseItemvalue = new HorseItemVal();
                horseItemvalue.isChecked = false;
                horseItemvalue.horse = horseResp.horses[i];
                values.Add(horseItemvalue);
            }
        }
        horseList.UpdateList(values);

        horseList.Reposition();
    }
    /// <summary>
    /// Lists every stable horse unchecked, in horseResp order.
    /// </summary>
    void loadHorseReplace()//马厩按钮
    {
        List<HorseItemVal> values = new List<HorseItemVal>();
        for (int i = 0; i < horseResp.horses.Count; i++)
        {
            HorseItemVal horseItemvalue = new HorseItemVal();
            horseItemvalue.isChecked = false;
            horseItemvalue.horse = horseResp.horses[i];
            values.Add(horseItemvalue);
        }
        horseList.UpdateList(values);

        horseList.Reposition();
    }
    /// <summary>
    /// Shows the scroll list that belongs to the current mode and fills it. Values other than 0, 1
    /// and 2 change nothing.
    /// </summary>
    void doLoadHorseScroll()
    {
        switch (horseBtnStatus)
        {
            case 0://吃饲料
                horseScrollViewObj.SetActive(false);
                fodderScrollViewObj.SetActive(true);
                loadHorseExpAdd();
                break;
            case 1://突破
                horseScrollViewObj.SetActive(true);
                fodderScrollViewObj.SetActive(false);
                loadHorseBreak();
                break;
            case 2://马厩
                horseScrollViewObj.SetActive(true);
                fodderScrollViewObj.SetActive(false);
                loadHorseReplace();
                break;
        }
    }

    /// <summary>
    /// True when a horse is worn and no cell is checked. A null Data array counts as no selection.
    /// </summary>
    bool canUnloadHorse()
    {
        HorseItemVal[] horseItemvalues = horseList.Data;
        int horseSelectCount = 0;//被选中坐骑数量
        if (horseItemvalues != null)
        {
            for (int i = 0; i < horseItemvalues.Length; i++)
            {
                if (horseItemvalues[i].horse != null && horseItemvalues[i].isChecked)//选中
                {
                    horseSelectCount++;
                }
            }
        }
        return !initResp.detail.horse.isEmpty() && horseSelectCount == 0;//装备了坐骑且没有选中坐骑
    }
    /// <summary>
    /// True only in stable mode with exactly one checked horse. The worn state decides later
    /// between equip and change.
    /// </summary>
    bool canEquipOrChange()
    {
        HorseItemVal[] horseItemvalues = horseList.Data;
        int horseSelectCount = 0;//被选中坐骑数量
        if (horseItemvalues != null)
        {
            for (int i = 0; i < horseItemvalues.Length; i++)
            {
                if (horseItemvalues[i].horse != null && horseItemvalues[i].isChecked)//选中
                {
                    horseSelectCount++;
                }
            }
        }
        return (horseBtnStatus == 2 && horseSelectCount == 1);//马厩状态，且选中一个坐骑
    }
    /// <summary>
    /// Counts checked cells whose horse name equals breakMaterialItem. It returns true only in
    /// break mode when that count equals breakMaterialCount exactly, e.g. needing 3 and checking 4
    /// gives false.
    /// </summary>
    bool canBreakHorse()
    {
        HorseItemVal[] horseItemvalues = horseList.Data;
        int horseCount = 0;//被选中的符合条件的坐骑数量
        if (horseItemvalues != null)
        {
            for (int i = 0; i < horseItemvalues.Length; i++)
            {//坐骑不为空，且选中了正确的坐骑
                if (horseItemvalues[i].horse != null && horseItemvalues[i].isChecked
                    && horseItemvalues[i].horse.horseName == initResp.detail.horse.breakMaterialItem)
                {
                    horseCount++;
                }
            }
        }
        return (horseBtnStatus == 1 && horseCount == initResp.detail.horse.breakMaterialCount);//突破状态，且选中突破所需数量坐骑
    }

    //坐骑按钮的状态控制
    void LoadBtnStatus()
    {
        // Sets the labels and enabled states of the equip, concise, feed/break and status buttons
        // from the worn horse, the selection, the package and horseBtnStatus.
        Localization loc = Localization.instance;
        // An empty horseName counts as no horse worn for the equip label.
        if (string.IsNullOrEmpty(initResp.detail.horse.horseName))//没有装备坐骑
        {
            equipHorseBtnL.text = loc.Get("Equip_Dress");//装备坐骑
        }
        else//已经装备了坐骑
        {
            if (canUnloadHorse())//卸下有效
            {
                equipHorseBtnL.text = loc.Get("Equip_Unload");//卸下坐骑   
            }
            else
            {
                equipHorseBtnL.text = loc.Get("Equip_Change");
            }
        }
        ButtonHelper.SetButtonEnabledOrange(horseEquipBtnSprite.transform.parent.gameObject, (canEquipOrChange() || canUnloadHorse()), false);//是否装备坐骑按钮或卸下坐骑按钮是否有效
        PackageItemInfo packItem = SingletonBehaviour<HttpWrapper>.instance.GetPackageItem(horseResp.horseConcise);
        // The price shown depends on the concise item count: the item count when one is held, the
        // gold price otherwise.
        if (packItem == null || packItem.count <= 0)//没有洗髓石则使用钻石
        {
            horseConciseObj.SetActive(false);
            moneyConciseObj.SetActive(true);
        }
        else
        {
            horseConciseNumL.text = packItem.count.ToString();
            moneyConciseObj.SetActive(false);
            horseConciseObj.SetActive(true);
        }

        HorseDetailPB horse = initResp.detail.horse;
        conciseMoneyL.text = horseResp.conciseMoney.ToString();
        // Both concise buttons are greyed only when there is neither an item nor enough gold.
        if ((packItem == null || packItem.count <= 0) &&
            SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.gold < horseResp.conciseMoney)
        {
            ButtonHelper.SetButtonEnabled(this.horseConciseBtnSprite.transform.parent.gameObject, false, "ui_com_anniu1", "ui_com_anniu8", true);//洗练按钮是否有效，没有洗髓道具且元宝不足时置灰
            ButtonHelper.SetButtonEnabled(quickhorseConciseBtn, false, "ui_com_anniu1", "ui_com_anniu8", false);//快速洗髓置灰
        }
        else
        {
            ButtonHelper.SetButtonEnabled(this.horseConciseBtnSprite.transform.parent.gameObject, true, "ui_com_anniu1", "ui_com_anniu8", true);
            ButtonHelper.SetButtonEnabled(quickhorseConciseBtn, true, "ui_com_anniu1", "ui_com_anniu8", true);
        }
        switch (horseBtnStatus)//0：吃饲料  1:突破feed  2:坐骑栏
        {
            // Feeding mode: both action buttons are usable and the break requirement is hidden.
            case 0:
                horseBreakNeedL.gameObject.SetActive(false);
                ButtonHelper.SetButtonEnabledOrange(horseEatBtnSprite.transform.parent.gameObject, true, false);
                ButtonHelper.SetButtonEnabledOrange(horseStatusBtnSprite.transform.parent.gameObject, true, false);
                eatBtnL.text = loc.Get("autoEatFodder");
                statusBtnL.text = loc.Get("horseStall");
                break;
            // Break mode: the break button is enabled only while canBreakHorse holds. The
            // requirement text shows the count and the material's localized name from the horse
            // table.
            case 1:
                horseBreakNeedL.gameObject.SetActive(true);
                horseBreakNeedL.text = string.Format(loc.Get("horsebreakneed"), initResp.detail.horse.breakMaterialCount, ResTableFullNameWrapper.GetItem("horse", initResp.detail.horse.breakMaterialItem, "horseChName"));
                ButtonHelper.SetButtonEnabledOrange(horseEatBtnSprite.transform.parent.gameObject, canBreakHorse(), false);
                ButtonHelper.SetButtonEnabledOrange(horseStatusBtnSprite.transform.parent.gameObject, true, false);
                eatBtnL.text = loc.Get("horse_break");
                statusBtnL.text = loc.Get("horseStall");
                break;
            // Stable mode: feeding is disabled. The status button shows where it will lead:
            // levelup, break, or a disabled stable label when no horse is worn or the horse is at
            // max level.
            case 2:
                horseBreakNeedL.gameObject.SetActive(false);
                eatBtnL.text = loc.Get("autoEatFodder");
                ButtonHelper.SetButtonEnabledOrange(horseEatBtnSprite.transform.parent.gameObject, false, false);
                if (horse.isEmpty())
                {
                    statusBtnL.text = loc.Get("horseStall");
                    ButtonHelper.SetButtonEnabledOrange(horseStatusBtnSprite.transform.parent.gameObject, false, false);
                }
                else
                {
                    if (!horse.canBreakup && horse.level < horseResp.maxLevel)//当满足升级条件时马厩按钮切换为升级按钮
                    {
                        statusBtnL.text = loc.Get("horse_levelup");
                        ButtonHelper.SetButtonEnabledOrange(horseStatusBtnSprite.transform.parent.gameObject, true, false);
                    }
                    else if (horse.canBreakup)
                    {
                        statusBtnL.text = loc.Get("horse_break");
                        ButtonHelper.SetButtonEnabledOrange(horseStatusBtnSprite.transform.parent.gameObject, true, false);
                    }
                    else//满级马厩按钮保持，且按钮不可用
                    {
                        statusBtnL.text = loc.Get("horseStall");
                        ButtonHelper.SetButtonEnabledOrange(horseStatusBtnSprite.transform.parent.gameObject, false, false);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Tweens the four aptitude sliders from their current values to aptitude / maxAptitude over
    /// 0.3 s of real time, e.g. 45 / 90 ends at 0.5. The Loading collider blocks input meanwhile.
    /// </summary>
    IEnumerator doAniAptitude()
    {
        HorseDetailPB horse = initResp.detail.horse;
        float startLifeApt = horseLifeAptitudeSlider.value;
        float startPhyApt = horsePhyAptitudeSlider.value;
        float startMagApt = horseMagAptitudeSlider.value;
        float startCritApt = horseCritAptitudeSlider.value;

        float value1 = (float)horse.lifeAptitude / (float)horse.lifeMaxAptitude;
        float value2 = (float)horse.phyHurtAptitude / (float)horse.phyHurtMaxAptitude;
        float value3 = (float)horse.magHurtAptitude / (float)horse.magHurtMaxAptitude;
        float value4 = (float)horse.critAptitude / (float)horse.critMaxAptitude;

        SingletonBehaviour<Loading>.instance.ShowCollider();
        float startTime = Time.realtimeSinceStartup;
        float duration = 0.3f;
        // The loop stops early if this component is destroyed or disabled, and the final values
        // are then not written.
        while (this != null
            && gameObject != null
            && enabled
            && Time.realtimeSinceStartup - startTime < duration)
        {
            float progress = (Time.realtimeSinceStartup - startTime) / duration;
            horseLifeAptitudeSlider.value = MyTween.Linear(startLifeApt, value1, Mathf.Clamp01(progress));
            horsePhyAptitudeSlider.value = MyTween.Linear(startPhyApt, value2, Mathf.Clamp01(progress));
            horseMagAptitudeSlider.value = MyTween.Linear(startMagApt, value3, Mathf.Clamp01(progress));
            horseCritAptitudeSlider.value = MyTween.Linear(startCritApt, value4, Mathf.Clamp01(progress));
            yield return null;
        }

        // The collider is hidden whether the loop ran to the end or stopped early.
        SingletonBehaviour<Loading>.instance.HideCollider();

        if (this != null
            && gameObject != null
            && enabled)
        {
            horseLifeAptitudeSlider.value = value1;
            horsePhyAptitudeSlider.value = value2;
            horseMagAptitudeSlider.value = value3;
            horseCritAptitudeSlider.value = value4;
        }
        yield break;
    }
    /// <summary>
    /// Fills the horse panel for a worn horse. It optionally recomputes the mode, then always
    /// reloads the scroll list and buttons.
    /// </summary>
    void doLoadHorse(bool refreshStatus, bool aniAptitude)
    {
        HorseDetailPB horse = initResp.detail.horse;
        //加载图标和星级
        IResTable horseTbl = ResTableContainer.Get("horse");
        // Columns come back in the order requested: name, atlas, icon.
        string[] rowHorse = horseTbl.GetRow(horse.horseName, new string[] { "horseChName", "atlasName", "icon" });
        string color = StarHelper.LabelColor(horse.star);
        if (horse.isAwake)
        {
            // The name is wrapped in an NGUI color tag for the star color, with an awake prefix
            // when isAwake is set.
            horseNameL.text = "[" + color + "]" + Localization.instance.Get("horseAwake") + rowHorse[0] + "[-]";
        }
        else
        {
            horseNameL.text = "[" + color + "]" + rowHorse[0] + "[-]";
        }
        AtlasHelper.BindSprite(horseIconSprite, rowHorse[1], rowHorse[2], true);
        StarHelper.BindItemFrame(horseFrameSprite, horse.star, true);
        // Stars shown equal breakLevel + 1, e.g. breakLevel 2 shows three stars.
        StarHelper.ShowStar(horseStarRootObj, horse.breakLevel + 1, horseNameL.depth, Vector3.zero, new Vector3(12, 0, 0), 12, false, true);

        horseLevelL.text = horse.level.ToString();
        // At max level the exp text is hidden and the bar is full.
        if (horse.level >= horseResp.maxLevel)
        {
           horseExpL.gameObject.SetActive(false);
           horseExpSlider.value = 1;
        }
        else
        {
            horseExpL.gameObject.SetActive(true);
            horseExpL.text = horse.curExp + "/" + horse.nextExp;
            horseExpSlider.value = (float)horse.curExp / (float)horse.nextExp;
        }
       
        horseLifeL.text = horse.life+"";
        horsePhyHurtL.text = horse.phyHurt + "";
        horseMagHurtL.text = horse.magHurt + "";
        horseCritL.text = horse.crit + "";
        aptitudeObj.SetActive(true);
        lifeAptitudeL.text = horse.lifeAptitude + "/" + horse.lifeMaxAptitude;
        phyHurtAptitudeL.text = horse.phyHurtAptitude + "/" + horse.phyHurtMaxAptitude;
        magHurtAptitudeL.text = horse.magHurtAptitude + "/" + horse.magHurtMaxAptitude;
        critAptitudeL.text = horse.critAptitude + "/" + horse.critMaxAptitude;

        if (!aniAptitude)
        {
            horseLifeAptitudeSlider.value = (float)horse.lifeAptitude / (float)horse.lifeMaxAptitude;
            horsePhyAptitudeSlider.value = (float)horse.phyHurtAptitude / (float)horse.phyHurtMaxAptitude;
            horseMagAptitudeSlider.value = (float)horse.magHurtAptitude / (float)horse.magHurtMaxAptitude;
            horseCritAptitudeSlider.value = (float)horse.critAptitude / (float)horse.critMaxAptitude;
        }
        else
        {
            StartCoroutine(doAniAptitude());
        }

        // Mode from the horse's state: able to level gives 0, able to break gives 1, and otherwise
        // (max level) gives 2.
        if (refreshStatus)//是否重新设置按钮状态
        {
            if (!horse.canBreakup && horse.level < horseResp.maxLevel)//可以升级时设置为饲料按钮状态
            {
                horseBtnStatus = 0;
            }
            else if (horse.canBreakup)//可以突破时设置为突破按钮状态
            {
                horseBtnStatus = 1;
            }
            else//满级返回时设置为马厩按钮状态
            {
                horseBtnStatus = 2;
            }
        }
        doLoadHorseScroll();
        LoadBtnStatus();
    }
    /// <summary>
    /// Resets the horse panel to zeros and forces stable mode, the only mode in which a horse can
    /// be equipped.
    /// </summary>
    void doLoadEmptyHorse()
    {//没有装备坐骑时，最初进入坐骑界面状态
        Localization loc = Localization.instance;
        horseNameL.text = loc.Get("horse_None");
        StarHelper.BindItemFrame(horseFrameSprite, -1, true);
        StarHelper.ClearStar(horseStarRootObj);
        horseLevelL.text = string.Empty;
        horseExpL.gameObject.SetActive(false);
        horseExpSlider.value = 0;

        horseLifeL.text = "0";
        horsePhyHurtL.text = "0";
        horseMagHurtL.text = "0";
        horseCritL.text = "0";
        aptitudeObj.SetActive(false);

        horseBtnStatus = 2;
        doLoadHorseScroll();
        LoadBtnStatus();
    }

    /// <summary>
    /// Entry point for every horse redraw. It picks the empty or worn layout from
    /// initResp.detail.horse.
    /// </summary>
    void LoadHorse(bool refreshStatus, bool aniAptitude)
    {
        if (initResp.detail.horse.isEmpty())//没有装备坐骑
        {
            doLoadEmptyHorse();
        }
        else
        {
            doLoadHorse(refreshStatus, aniAptitude);
        }
    }


    /// <summary>
    /// Tab switch handler. pageIndex is stored first so other handlers know which tab is open.
    /// </summary>
    void OnPageChanged(int index, GameObject target)
    {
        pageIndex = index;
        // The book panel is hidden on every tab except 1. On the book tab it appears again once
        // BindValueOfBookTechDetail runs.
        if (pageIndex != 1)
        {
            booktech_Prop.SetActive(false);
        }
        if(index==1 )
        {
            // Tab 1 reloads the detail only for a recruited entry. The null test covers the case
            // where no entry has been selected yet.
            if(currentWuJiangSummon!=null && currentWuJiangSummon.isWuJiang)
            {
                btnWindow.SetActive(true);
                LoadDetail(initResp.detail);
            }
        }
        else if (index == 2)//缘分
        {
            if (currentWuJiangSummon.isWuJiang)
            {
                btnWindow.SetActive(true);
            }
            // Binds up to three destinies and hides the unused slots. The button for the full list
            // appears only when there are more than three.
            List<Destiny> destines = DestinyHelper.GetDestinies(currentWuJiangSummon.name, false);
            for (int i = 0; i < destinies.Count; i++)
            {
                if (i < destines.Count)
                {
                    destinies[i].BindValue(destines[i],false);
                }
                else
                {
                    destinies[i].gameObject.SetActive(false);
                }
            }
			if(destines.Count>3)
			{
				detailyuanfenObj.SetActive(true);
			}
			else
			{
				detailyuanfenObj.SetActive(false);
			}
        }
        else if (index == 3)//坐骑
        {
            // ChangeWindow(btnWindow) closes the sub-panels and reloads the detail, and then the
            // button window is hidden for the horse page.
            ChangeWindow(btnWindow);
            btnWindow.SetActive(false);
            // horseResp is requested once, on the first visit, with the player id, and reused
            // after that.
            if (horseResp == null)
            {
                ServerAccept req = new ServerAccept();
                req.accStr = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.playerId;
                SingletonBehaviour<HttpWrapper>.instance.HttpRequest<ServerAccept, InitHorseResp>("initHorse", req, delegate (InitHorseResp resp)
                {
                    horseResp = resp;
                    LoadHorse(true, false);
                }, null);
            }
            else
            {
                LoadHorse(true, false);
            }
        }
        else if (index == 4)//武学
        {
            ChangeWindow(btnWindow);
            btnWindow.SetActive(false);
            LoadBook();
        }
        else
        {
            btnWindow.SetActive(true);
        }
    }

    /// <summary>
    /// Fills the book list and selects the first active book. When none is active it selects
    /// bookTechs[0], so bookTechs must hold at least one entry.
    /// </summary>
    void LoadBook()
    {
        bookList.UpdateList(initResp.detail.bookTechs);
        bookList.Reposition();
        List<BookTech> isTech = initResp.detail.bookTechs.FindAll((t) => { return t.isActive; });
        if (isTech.Count.Equals(0))//未激活武学，默认武学进行赋值，并且isFirstTimeOfBooktech打上标记
        {
            currentBookTech = initResp.detail.bookTechs[0];
            isFirstTimeOfBooktech = true;
        }
        else
            currentBookTech = isTech[0];
        // Marks the chosen book as checked in the list.
        bookList.CheckedValue = currentBookTech;
    }

    /// <summary>
    /// The rule view is created on first use and stored through the callback for later clicks.
    /// </summary>
    void OnBooktechRuleBtnClick(GameObject sender)
    {
        RuleView.ShowRuleView(gameObject, bookTechRuleObj, ERuleType.bookTech, (obj) => {
            bookTechRuleObj = obj;
        });
    }

    /// <summary>
    /// Item prefabs the lists need. DoInitShow caches them before CacheAssetsOk runs.
    /// </summary>
    void CheckAssets(List<string> assets)
    {
        AddAsset(assets, "ui_item_wujiangdetailwujiang");
        AddAsset(assets, "ui_item_exp");
        AddAsset(assets, "ui_item_destiny");
        AddAsset(assets, "ui_item_horse");
        AddAsset(assets, "ui_item_fodder");
        AddAsset(assets, "ui_item_booktech");
    }

	/// <summary>
	/// Binds the actions to the model and steps playNum through a small state machine while
	/// showRandomAction stays true and the model exists and is active.
	/// </summary>
	IEnumerator DoAni(GameObject currentObj, string[] actions)
    {
        for (int i = 0; i < actions.Length; i++)
        {
            // The array is changed in place to full action names. Callers pass a new ToArray copy
            // each time.
            actions[i] = ResTableFullNameWrapper.AjustActionFullName(actions[i]);
        }

        // Slot 0 gets the first action, slot Kneel the last, and slots 1 to Length − 2 the ones in
        // between. With three actions that is slots 0, 1 and Kneel.
        AnimationBehaviour ab = ModelWrapper.BindAni(currentObj, 0, actions[0]);
        ModelWrapper.BindAni(currentObj, Kneel, actions[actions.Length - 1]);
        for (int i = 1; i < actions.Length - 1; i++)
        {
            ModelWrapper.BindAni(currentObj, 0 + i, actions[i]);
        }

        int random = 0;
        int playNum = 0;
        ab.A(playNum, true, false);
        // The loop ends when showRandomAction turns false, which OnSummonBtnClick does on a
        // successful summon, or when the model is gone or inactive.
        while(showRandomAction && currentObj != null && currentObj.activeInHierarchy)
        {
            // With playNum 0 and more than one action, it waits 3 s and, when Random.Range(0, 2)
            // returns 0 (one chance in two), moves playNum to 1. The delegate passed along then
            // resets playNum to 0 when there are exactly three actions, and moves it to 2
            // otherwise.
            if(playNum == 0 && actions.Length > 1)
            {
                yield return new WaitForSeconds(3f);
                random = UnityEngine.Random.Range(0, 2);
                if(random == 0 && showRandomAction && currentObj != null && currentObj.activeInHierarchy)
                {
                    playNum++;
                    ab.A(playNum, null, null, delegate () {
                        if (showRandomAction && currentObj != null && currentObj.activeInHierarchy)
                        {
                            if (actions.Length == 3)
                            {
                                playNum = 0;
                                ab.A(playNum, false, true);
                            }
                            else
                            {
                                playNum++;
                            }
                        }
                    }, true);
                }
            }
            else if(playNum == 2)
            {
                // In state 2 the loop holds for six seconds and then returns playNum to 0.
                ab.A(playNum, false, true);
                yield return new WaitForSeconds(6f);
                playNum = 0;
                ab.A(playNum, false, true);
            }
            else
            {
                // State 1, waiting for the delegate, only waits a frame per pass.
                yield return null;
            }
        }
    }

    /// <summary>
    /// Loads the recruited entry's model with its equipped weapon, then starts DoAni and the star
    /// effects. The actions are the non-empty startAni columns 4–6 followed by the mainAni kneel
    /// action.
    /// </summary>
    void Load3D(WuJiang wuJiang)
    {
        // Earlier models are recycled first, so only the new model stays on screen.
        SingletonBehaviour<UI3DHelper>.instance.RecycleAll3DModel();
        IResTable tbl = ResTableContainer.Get("startAni");
        string[] row = tbl.GetRowAll(wuJiang.name);
        List<string> actions = new List<string>();
        if (!string.IsNullOrEmpty(row[4]))
        {
            actions.Add(row[4]);
        }
        if (!string.IsNullOrEmpty(row[5]))
        {
            actions.Add(row[5]);
        }
        if (!string.IsNullOrEmpty(row[6]))
        {
            actions.Add(row[6]);
        }
        actions.Add(ResTableFullNameWrapper.GetItem("mainAni", wuJiang.name, "kneel"));
        // The model is created at x = −100, and the callback then sets its position to the origin.
        Vector3 Postion = new Vector3(-100, 0, 0);
        SingletonBehaviour<UI3DHelper>.instance.DoLoad3DModel(SingletonBehaviour<UI3DHelper>.instance.UI3DGroup, wuJiang.name, wuJiang.weapon.extra, wuJiang.weapon.detail.modelName, wuJiang.weapon.detail.assistModelName, Postion, new Vector3(0, -12, 0), Vector3.one, false, actions.ToArray(), SingletonBehaviour<UI3DHelper>.instance.ActionAniAsset, delegate (GameObject person)
        {
            if (person != null)
            {
                obj = person;
                StartCoroutine(DoAni(obj, actions.ToArray()));
                SingletonBehaviour<UI3DHelper>.instance.LoadWuJiangFx(obj, wuJiang.name, wuJiang.detail.star);
                SingletonBehaviour<UI3DHelper>.instance.SetPosition(obj, new Vector3(0, 0, 0));
            }
        });
    }

    /// <summary>
    /// Refreshes the stats panel for a recruited WuJiang. Apart from stopping the kill effect and
    /// recording oldFightVal, everything is skipped while detailObj is inactive.
    /// </summary>
    void LoadDetail(WuJiang wuJiang)
    {
        if(killFx.IsPlaying)
        {
            killFx.Stop();
        }
        // PropUpdate compares against this value before it calls LoadDetailValue, which then
        // resets the baseline for the next change.
        oldFightVal = wuJiang.Fight;
        if (detailObj.activeInHierarchy)
        {
            Localization loc = Localization.instance;
            detail_talent.spriteName = AssetHelper.TalentIcon(wuJiang.name);
            detail_pos.spriteName = (wuJiang.posType == 0 ? "ui_com_qian1" : "ui_com_hou1");
            // Empty at max level, otherwise "currentExp/nextLevelExp".
            detail_exp.text = wuJiang.detail.level >= SingletonBehaviour<HttpWrapper>.instance.SysInfo.maxWuJiangLevel ? string.Empty : wuJiang.currentExp + "/" + wuJiang.nextLevelExp;
            int maxStar = SingletonBehaviour<HttpWrapper>.instance.SysInfo.maxWuJiangStar;
            for (int i = 0; i < backStars.Count; i++)
            {
                // Dark frames up to maxStar, e.g. maxStar 5 shows the first five of seven.
                backStars[i].SetActive(i < maxStar);
            }
            for (int i = 0; i < stars.Count; i++)
            {
                stars[i].SetActive(i < wuJiang.detail.star);
            }

            detail_level.text = string.Format(loc.Get("level"), wuJiang.detail.level);
            pos.text = ResTableFullNameWrapper.GetItem("actor", wuJiang.name, "orientation");
            if (wuJiang.detail.level < SingletonBehaviour<HttpWrapper>.instance.SysInfo.maxWuJiangLevel)
            {
                detail_expSlider.value = (float)wuJiang.currentExp / (float)wuJiang.nextLevelExp;
            }
            else
            {
                detail_expSlider.value = 1;
            }
            detail_fight.text = wuJiang.Fight.ToString();
            detail_life.text = wuJiang.detail.life.ToString();
            detail_hurt.text = wuJiang.detail.hurt.ToString();
            detail_normalDefense.text = wuJiang.detail.normalDefense.ToString();
            detail_magicDefense.text = wuJiang.detail.magicDefense.ToString();
            detail_hitRate.text = wuJiang.detail.hitRate.ToString();
            detail_dodge.text = wuJiang.detail.dodge.ToString();
            detail_crit.text = wuJiang.detail.crit.ToString();
            // hurtType 0 selects the phyhurt text and any other value maghurt.
            if (initResp.detail.hurtType == 0)
            {
                hurtDespL.text = loc.Get("phyhurt");
            }
            else
            {
                hurtDespL.text = loc.Get("maghurt");
            }
            LoadDetailAddVal(wuJiang);
            // The kill section needs both unlock conditions, and the outcome is stored in
            // canshowKill.
            if (SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.Level >= SingletonBehaviour<HttpWrapper>.instance.SysInfo.unlockKillLevel
                && SingletonBehaviour<HttpWrapper>.instance.CurrentLevelId >= SingletonBehaviour<HttpWrapper>.instance.SysInfo.unlockKillLevelId)
            {
                canshowKill = true;
                killObj.SetActive(true);
                KillDetail detail = wuJiang.NextKillDetail;
                killNum.text = wuJiang.killNum.ToString();
                // Threshold reached: full bar, plus the effect and the ready sprite when below
                // maxKillLevel; at max level the add button is hidden. Otherwise the bar shows
                // killNum / threshold with the not-ready sprite.
                if (wuJiang.killNum >= detail.killNum)
                {
                    killRate.fillAmount = 1;
                    if (wuJiang.killLevel < SingletonBehaviour<HttpWrapper>.instance.SysInfo.maxKillLevel)
                    {
                        if (!killFx.IsPlaying)
                        {
                            killFx.Play();
                        }
                        killAddBtnObj.SetActive(true);
                        killAddBtnObj.GetComponent<UISprite>().spriteName = "ui_com_zengjia1";
                    }
                    else
                    {
                        killFx.Stop();
                        killAddBtnObj.SetActive(false);
                    }
                }
                else
                {
                    killRate.fillAmount = (float)wuJiang.killNum / (float)detail.killNum;
                    killFx.Stop();
                    killAddBtnObj.SetActive(true);
                    killAddBtnObj.GetComponent<UISprite>().spriteName = "ui_com_zengjia4";
                }
            }
            else
            {
                canshowKill = false;
                killObj.SetActive(false);
                killFx.Stop();
            }

            string wuJiangName = ResTableFullNameWrapper.GetItem("actor", wuJiang.name, "title");
            // The format key depends on CurBreakLevel, so the name is drawn in the style for that
            // break level.
            wuJiangNameLabel.text = string.Format(Localization.instance.Get("breakcolorwhite_" + wuJiang.CurBreakLevel), wuJiangName);
            if (wuJiang.killLevel > 0)
            {
                killTitleObj.SetActive(true);
                string title = WuJiangKillTbl.getTitle(wuJiang.killLevel, true);
                killTitle.text = title;
            }
            else
            {
                killTitleObj.SetActive(false);
            }
            
            // Destinies are rebound only while their area is visible, using the name of the
            // selected list entry.
            if (destinyObj.gameObject.activeInHierarchy)
            {
                List<Destiny> destines = DestinyHelper.GetDestinies(currentWuJiangSummon.name, false);
                for (int i = 0; i < destinies.Count; i++)
                {
                    if (i < destines.Count)
                    {
                        destinies[i].BindValue(destines[i],false);
                    }
                    else
                    {
                        destinies[i].gameObject.SetActive(false);
                    }
                }
				if(destines.Count>3)
				{
					detailyuanfenObj.SetActive(true);
				}
				else
				{
					detailyuanfenObj.SetActive(false);
				}
            }
        }
    }

    /// <summary>
    /// Sums bonus sources into percentage totals (hurtVal, lifeVal) and flat totals, then writes
    /// the five bonus labels. Destinies, fight souls and legion tech feed the percentage and
    /// crit/dodge/hit sums, and the horse and exclusive weapon feed the flat sums.
    /// </summary>
    void LoadDetailAddVal(WuJiang wuJiang)
    {
		// Labels are cleared first, so a stat with no bonus shows nothing.
		lifeAdd.text = string.Empty;
		hurtAdd.text = string.Empty;
		hitAdd.text = string.Empty;
		dodgeAdd.text = string.Empty;
		critAdd.text = string.Empty;
		
		float hurtVal = 0;
		float lifeVal = 0;
		int critVal = 0;
		int dodgeVal = 0;
		int hitVal = 0;
		//缘分属性
        List<Destiny> dests = DestinyHelper.GetDestinies(wuJiang.name, true);
        // Only positive destiny values are added.
        dests.ForEach((d) =>
        {
            if (d.hurt > 0)
            {
                hurtVal += d.hurt;
            }
            if (d.life > 0)
            {
                lifeVal += d.life;
            }
            if (d.crit > 0)
            {
                critVal += d.crit;
            }
        });
		//魂石属性
		foreach (var soul in wuJiang.fightSouls)
        {
            // Soul type 1 adds crit, 2 life, 3 dodge, 4 hurt and 5 hit, and other types add
            // nothing. The int casts drop fractions for the crit, dodge and hit sums.
            if (soul.soulItem.type == 1)
            {
                critVal += (int)soul.addVal;
            }
            else if (soul.soulItem.type == 2)
            {
                lifeVal += soul.addVal;
            }
            else if (soul.soulItem.type == 3)
            {
                dodgeVal += (int)soul.addVal;
            }
            else if (soul.soulItem.type == 4)
            {
                hurtVal += soul.addVal;
            }
            else if (soul.soulItem.type == 5)
            {
                hitVal += (int)soul.addVal;
            }
        }
		//军团属性
        var legionTechInfos = SingletonBehaviour<HttpWrapper>.instance.checkLegionTechInfoList();
        // Legion tech adds only entries with a level above 0 that match the wuJiang's row: front
        // entries when posType is 0, back entries otherwise. Life and hurt fractions become
        // percents rounded to one decimal, e.g. 0.035 adds 3.5.
        if (legionTechInfos != null)
        {
            bool isFront = wuJiang.posType == 0;
            legionTechInfos.ForEach(delegate(LegionTechInfo t) {
                if (t.level > 0)
                {
                    if (isFront)
                    {
                        switch (t.type)
                        {
                            case "frontlife":
                                lifeVal += (float)Math.Round(t.addVal * 100, 1);
                                break;
                            case "fronthurt":
                                hurtVal += (float)Math.Round(t.addVal * 100, 1);
                                break;
                            case "frontcrit":
                                critVal += (int)t.addVal;
                                break;
                            case "frontdodge":
                                dodgeVal += (int)t.addVal;
                                break;
                            case "fronthit":
                                hitVal += (int)t.addVal;
                                break;
                        }
                    }
                    else
                    {
                        switch (t.type)
                        {
                            case "backlife":
                                lifeVal += (float)Math.Round(t.addVal * 100, 1);
                                break;
                            case "backhurt":
                                hurtVal += (float)Math.Round(t.addVal * 100, 1);
                                break;
                            case "backcrit":
                                critVal += (int)t.addVal;
                                break;
                            case "backdodge":
                                dodgeVal += (int)t.addVal;
                                break;
                            case "backhit":
                                hitVal += (int)t.addVal;
                                break;
                        }
                    }
                }
            });
        }

        if (dodgeVal > 0)
        {
            dodgeAdd.text = string.Format("+{0}", dodgeVal);
        }
        if (hitVal > 0)
        {
            hitAdd.text = string.Format("+{0}", hitVal);
        }
		
		int lifeAddVal1 = 0;//装备属性生命上限
		int hurtAddVal1 = 0;	//装备属性攻击
		int critAddVal1 = 0;//暴击
		int dodgeAddVal1 = 0;//闪避
		int hitAddVal1 = 0;//命中
		//坐骑属性
		if (!initResp.detail.horse.isEmpty())
        {
            // With a horse worn, its physical or magical hurt (chosen by hurtType) becomes a flat
            // bonus. Without one, the percent is written right away.
            hurtAddVal1 += (initResp.detail.hurtType == 0) ? initResp.detail.horse.phyHurt : initResp.detail.horse.magHurt;
			
        }
		else
		{
			if(Math.Abs(hurtVal)>0.001f)
			{
				// Whole-number check: 5.0 shows "+5%" and 5.5 shows "+5.5%" through F1.
				if(Math.Abs(hurtVal) - (int)hurtVal < 0.001)
				{
					hurtAdd.text = string.Format("+{0}%", (int)hurtVal);
				}
				else
				{
					hurtAdd.text = string.Format("+{0}%", hurtVal.ToString("F1"));
				}
			}
		}
        
        if (!initResp.detail.horse.isEmpty())
        {
            critAddVal1 = initResp.detail.horse.crit;
        }
		else
		{
			if(critVal > 0)
			{
				critAdd.text = string.Format("+{0}", critVal);
			}
		}
		
		if (!initResp.detail.horse.isEmpty())
        {
            lifeAddVal1 = initResp.detail.horse.life;
        }
		else
		{
			if(Math.Abs(lifeVal)>0.001f)
			{
				if(Math.Abs(lifeVal) - (int)lifeVal < 0.001)
				{
					lifeAdd.text = string.Format("+{0}%", (int)lifeVal);
				}
				else
				{
					lifeAdd.text = string.Format("+{0}%", lifeVal.ToString("F1"));
				}
			}
		}
		//卓越属性
		if (exclusiveForgeResp != null)
        {
            // Finds this wuJiang's exclusive weapon. When none matches, the loop runs over the
            // attribute list of a newly constructed ExclusiveWeapon.
            List<ExclusiveWeapon> eweapons = exclusiveForgeResp.exclusiveWeapons;
            ExclusiveWeapon eweapon = new ExclusiveWeapon();
            for (int k = 0; k < eweapons.Count; k++)
            {
                if (eweapons[k].wuJiangName.Equals(wuJiang.name))
                {
                    eweapon = eweapons[k];
                    break;
                }
            }
            List<ExclusiveAttributeItem> atts = eweapon.exclusiveAttributes;
            for (int j = 0; j < atts.Count; j++)
            {
                // formerAttribute is rounded to an int, and hurt and maghurt both add to the flat
                // hurt total.
                switch (atts[j].attributeName)
                {
                    case "life":
                        lifeAddVal1 += (int)Math.Round(atts[j].formerAttribute);
                        break;
                    case "hurt":
                        hurtAddVal1 += (int)Math.Round(atts[j].formerAttribute);
                        break;
                    case "maghurt":
                        hurtAddVal1 += (int)Math.Round(atts[j].formerAttribute);
                        break;
                    case "crit":
                        critAddVal1 += (int)Math.Round(atts[j].formerAttribute);
                        break;
                    case "dodge":
                        dodgeAddVal1 += (int)Math.Round(atts[j].formerAttribute);
                        break;
                    case "hitRate":
                        hitAddVal1 += (int)Math.Round(atts[j].formerAttribute);
                        break;
                }
            }
        }
        //一起显示
        if(Math.Abs(lifeVal)>0.001f && lifeAddVal1 > 0)
		{
			// With both parts the label gets two lines, e.g. lifeVal 3.5 and lifeAddVal1 120 give
			// "+3.5%\n+120". With one part it gets one line, and with neither it keeps the text
			// set earlier.
			if(Math.Abs(lifeVal) - (int)lifeVal < 0.001)
			{
				lifeAdd.text = string.Format("+{0}%\n+{1}", (int)lifeVal, lifeAddVal1);
			}
			else
			{
				lifeAdd.text = string.Format("+{0}%\n+{1}", lifeVal.ToString("F1"), lifeAddVal1);
			}
		}
		else if(Math.Abs(lifeVal)>0.001f)
		{
			if (Math.Abs(lifeVal) - (int)lifeVal < 0.001)
			{
				lifeAdd.text = string.Format("+{0}%", (int)lifeVal);
			}
			else
			{
				lifeAdd.text = string.Format("+{0}%", lifeVal.ToString("F1"));
			}
		}
        else if(lifeAddVal1 > 0.001f)
		{
			lifeAdd.text = string.Format("+{0}", lifeAddVal1);
		}
		
		// Same two-line rule for hurt, combining the percent total with the horse and weapon flat
		// total.
		if(Math.Abs(hurtVal)>0.001f && hurtAddVal1 > 0)
		{
			if(Math.Abs(hurtVal) - (int) hurtVal < 0.001)
			{
				hurtAdd.text = string.Format("+{0}%\n+{1}", (int)hurtVal, hurtAddVal1);
			}
			else
			{
				hurtAdd.text = string.Format("+{0}%\n+{1}", hurtVal.ToString("F1"), hurtAddVal1);
			}
		}
		else if(Math.Abs(hurtVal)>0.001f)
		{
			if (Math.Abs(hurtVal) - (int)hurtVal < 0.001)
			{
				hurtAdd.text = string.Format("+{0}%", (int)hurtVal);
			}
			else
			{
				hurtAdd.text = string.Format("+{0}%", hurtVal.ToString("F1"));
			}
		}
        else if(hurtAddVal1 > 0)
		{
			hurtAdd.text = string.Format("+{0}", hurtAddVal1);
		}
		
		// Crit, dodge and hit have no percent part: all sources are summed into one number and
		// always written, so a zero shows as "+0" and replaces any earlier text.
		critVal += critAddVal1;
		critAdd.text = string.Format("+{0}", critVal);
		
		dodgeVal += dodgeAddVal1;
		dodgeAdd.text = string.Format("+{0}", dodgeVal);
		
		hitVal += hitAddVal1;
		hitAdd.text = string.Format("+{0}", hitVal);
    }

    /// <summary>
    /// The list data is always updated, but it is laid out again only while the exp window is open.
    /// </summary>
    void LoadYaoShui(WuJiangInitResp resp)
    {
        yaoshuiList.UpdateList(resp.yaoshuis);
        if (currentWindow == jingyanWindow)
        {
            yaoshuiList.grid.Reposition();
			yaoshuiList.Reposition();
        }
    }

    /// <summary>
    /// Restores the white tint on all child sprites, including inactive ones, and turns the scale
    /// effect back on.
    /// </summary>
    void EnableBtn(GameObject obj)
    {
        UISprite[] sprites = obj.GetComponentsInChildren<UISprite>(true);
        foreach (var sprite in sprites)
        {
            sprite.color = Color.white;
        }
        UIButtonScale scale = obj.GetComponent<UIButtonScale>();
        scale.enabled = true;
    }

    /// <summary>
    /// Tints all child sprites, including inactive ones, grey and turns off the scale effect.
    /// </summary>
    void DisableBtn(GameObject obj)
    {
        UISprite[] sprites = obj.GetComponentsInChildren<UISprite>(true);
        foreach (var sprite in sprites)
        {
            sprite.color = Color.gray;
        }
        UIButtonScale scale = obj.GetComponent<UIButtonScale>();
        scale.enabled = false;
    }

    /// <summary>
    /// LoadBtns uses this to choose between EnableBtn and DisableBtn.
    /// </summary>
    void LoadBtn(GameObject btn, bool isEnable)
    {
        if (isEnable)
        {
            EnableBtn(btn);
        }
        else
        {
            DisableBtn(btn);
        }
    }
    
    /// <summary>
    /// Each feature button is enabled when both its player level and level id thresholds are met.
    /// The equipment and skill buttons are always enabled.
    /// </summary>
    void LoadBtns(WuJiang detail)
    {
        PlayerInfo player = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo;
        SysInfo sys = SingletonBehaviour<HttpWrapper>.instance.SysInfo;
        int curLevelId = SingletonBehaviour<HttpWrapper>.instance.CurrentLevelId;
		
        LoadBtn(levelupBtn, (sys.levelupLevel <= player.Level && curLevelId >= sys.levelupLevelId));
        LoadBtn(starupBtn, sys.starupLevel <= player.Level && curLevelId >= sys.starupLevelId);
        LoadBtn(breakupBtn, sys.weaponupLevel <= player.Level && curLevelId >= sys.weaponupLevelId);
        LoadBtn(equipupBtn, true);
        LoadBtn(skillBtn, true);
        LoadBtn(fightSoulBtn, sys.unlockFightSoulLevel <= player.Level && curLevelId >= sys.unlockFightSoulLevelId);
    }

    /// <summary>
    /// True when starup is unlocked, the owned soul count from HttpWrapper covers nextStarupSoul,
    /// and the star is below maxWuJiangStar.
    /// </summary>
    bool CanStarupWuJiang
    {
        get
        {

            WuJiang wuJiang = initResp.detail;
            PlayerInfo player = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo;
            SysInfo sys = SingletonBehaviour<HttpWrapper>.instance.SysInfo;
            int curLevelId = SingletonBehaviour<HttpWrapper>.instance.CurrentLevelId;
            WuJiangBase wj = SingletonBehaviour<HttpWrapper>.instance.GetWuJiang(wuJiang.name);
            return (sys.starupLevel <= player.Level)
                    && (curLevelId >= sys.starupLevelId)
                    && (wuJiang.nextStarupSoul <= wj.soulCount)
                && wuJiang.detail.star < sys.maxWuJiangStar;
        }
    }
    /// <summary>
    /// First potion of initResp.yaoshuis with a count above 0 in the package, or null when none is
    /// held.
    /// </summary>
    YaoShuiItem HasYaoShui
    {
        get
        {
            for (int i = 0; i < initResp.yaoshuis.Count; i++)
            {
                PackageItemInfo packItem = SingletonBehaviour<HttpWrapper>.instance.GetPackageItem(initResp.yaoshuis[i].name);
                if (packItem != null && packItem.count > 0)
                {
                    return initResp.yaoshuis[i];
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Also requires the wuJiang level to be below both maxWuJiangLevel and the player level.
    /// </summary>
    bool CanLevelupWuJiang
    {
        get
        {
            YaoShuiItem yaoshui = HasYaoShui;
            WuJiang wuJiang = initResp.detail;
            PlayerInfo player = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo;
            SysInfo sys = SingletonBehaviour<HttpWrapper>.instance.SysInfo;
            int curLevelId = SingletonBehaviour<HttpWrapper>.instance.CurrentLevelId;
            return yaoshui != null && (sys.levelupLevel <= player.Level)
                     && (curLevelId >= sys.levelupLevelId)
                            && wuJiang.detail.level < sys.maxWuJiangLevel && wuJiang.detail.level < player.Level;
        }
    }

    /// <summary>
    /// Used by LoadHint for weapon, cloth and accessory. It needs the unlock, both materials in the
    /// required counts, an equipment break level below maxEquipStar and not above the wuJiang's
    /// CurBreakLevel, and a wuJiang level of at least needLevel.
    /// </summary>
    public static bool CanBreakupEquip(WuJiang wuj , Equipment equip, UseMaterial mat1, UseMaterial mat2, int needLevel)
    {
        PlayerInfo player = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo;
        SysInfo sys = SingletonBehaviour<HttpWrapper>.instance.SysInfo;
        int curLevelId = SingletonBehaviour<HttpWrapper>.instance.CurrentLevelId;
        PackageItemInfo packItem1 = SingletonBehaviour<HttpWrapper>.instance.GetPackageItem(mat1.name);
        PackageItemInfo packItem2 = SingletonBehaviour<HttpWrapper>.instance.GetPackageItem(mat2.name);

        return (sys.weaponupLevel <= player.Level)
                 && (curLevelId >= sys.weaponupLevelId)
                    && (packItem1 != null && mat1.needCount <= packItem1.count
                    && packItem2 != null && mat2.needCount <= packItem2.count
                        && equip.detail.breakLevel < sys.maxEquipStar)
                            && (equip.detail.breakLevel <= wuj.CurBreakLevel && !(wuj.detail.level < needLevel));
    }

    /// <summary>
    /// The equipment level must stay below the wuJiang level, and silver must cover nextLevelMoney.
    /// </summary>
    public static bool CanLevelUpEquip(WuJiang wuj, Equipment equip)
    {
        PlayerInfo player = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo;
        SysInfo sys = SingletonBehaviour<HttpWrapper>.instance.SysInfo;
        int curLevelId = SingletonBehaviour<HttpWrapper>.instance.CurrentLevelId;
        
        return (sys.equipupLevel <= player.Level)
                 && (curLevelId >= sys.equipupLevelId)
                    && (equip.detail.level < wuj.detail.level)
                        && equip.nextLevelMoney <= player.silver;
    }

    /// <summary>
    /// Skill type 1 maps to unlockSkill0, type 2 to unlockSkill1, and any other type to
    /// unlockSkill2.
    /// </summary>
    public static int CheckNeedBreakLevel(Skill skill)
    {
        SysInfo sys = SingletonBehaviour<HttpWrapper>.instance.SysInfo;
        if (skill.type == 1)
        {
            return sys.unlockSkill0;
        }
        else if (skill.type == 2)
        {
            return sys.unlockSkill1;
        }
        return sys.unlockSkill2;
    }

    /// <summary>
    /// Needs the unlock, a CurBreakLevel at least the skill's requirement, a level below
    /// maxSkillLevel, and either a normal levelup or a break below maxSkillBreakLevel.
    /// </summary>
    public static bool CanSkillup(WuJiang wuj, Skill skill, UseMaterial mat)
    {
        PlayerInfo player = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo;
        SysInfo sys = SingletonBehaviour<HttpWrapper>.instance.SysInfo;
        int curLevelId = SingletonBehaviour<HttpWrapper>.instance.CurrentLevelId;
        return (sys.skillupLevel <= player.Level)
                 && (curLevelId >= sys.skillupLevelId)
                    && (wuj.CurBreakLevel >= CheckNeedBreakLevel(skill)
                    && skill.detail.level < sys.maxSkillLevel
                        && (CanSkillLevelup(wuj, skill)
                            || (skill.detail.breakLevel < sys.maxSkillBreakLevel
                                 && CanSkillBreakup(wuj, skill, mat)
                                )
                            )
                        );
    }

    /// <summary>
    /// The level cap for the current breakLevel comes from skillbreakuplevel; e.g. a cap of 20
    /// allows levelup while level &lt; 20. It also needs skill points, a level below the wuJiang's,
    /// and silver for the cost that matches the skill type.
    /// </summary>
    public static bool CanSkillLevelup(WuJiang wuj, Skill skill)
    {
        PlayerInfo player = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo;
        //只需要按钮的enable状态，无需具体数值时直接简化，省略掉一个res操作。
        bool flg = skill.detail.level < ResTableFullNameWrapper.GetIntItem("skillbreakuplevel", skill.detail.breakLevel.ToString(), "level");
        if (flg && player.skillNum > 0
            && skill.detail.level < wuj.detail.level)
        {
            if (skill.type == 1)
            {
                return player.silver >= wuj.activeSkillCost;
            }
            else if (skill.type == 2)
            {
                return player.silver >= wuj.autoSkill1Cost;
            }
            return player.silver >= wuj.autoSkill2Cost;
        }
        return false;
        
    }
    /// <summary>
    /// A break is possible only when the level equals the cap exactly and the material count is
    /// held.
    /// </summary>
    public static bool CanSkillBreakup(WuJiang wuj, Skill skill,UseMaterial mat)
    {
        PackageItemInfo packItem = SingletonBehaviour<HttpWrapper>.instance.GetPackageItem(mat.name);

        return skill.detail.level == ResTableFullNameWrapper.GetIntItem("skillbreakuplevel", skill.detail.breakLevel.ToString(), "level") && packItem != null && mat.needCount <= packItem.count;
    }

    /// <summary>
    /// Soul slot n (0–4) opens at fightSoulNLevel. The result is true when some opened slot is
    /// still empty and an equippable soul exists for the types already worn. Example: two souls
    /// worn and the player at fightSoul2Level gives true.
    /// </summary>
    bool canEatFightSoul
    {
        get
        {
            PlayerInfo player = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo;
            SysInfo sys = SingletonBehaviour<HttpWrapper>.instance.SysInfo;
            int curLevelId = SingletonBehaviour<HttpWrapper>.instance.CurrentLevelId;
            int eatedCount = initResp.detail.fightSouls.Count;//记录下已经装备了的魂石数量
            List<int> eatedlist = initResp.detail.fightSouls.ConvertAll(new Converter<FightSoul, int>((FightSoul soul) =>
            {
                return soul.soulItem.type;
            }));
		
            return player.Level >= sys.unlockFightSoulLevel
                        && curLevelId >= sys.unlockFightSoulLevelId
                        && SingletonBehaviour<HttpWrapper>.instance.ExistCanEquipFightSoul(eatedlist)
                        && ((player.Level >= sys.fightSoul0Level && eatedCount < 1)
                            || (player.Level >= sys.fightSoul1Level && eatedCount < 2)
                            || (player.Level >= sys.fightSoul2Level && eatedCount < 3)
                            || (player.Level >= sys.fightSoul3Level && eatedCount < 4)
                            || (player.Level >= sys.fightSoul4Level && eatedCount < 5));
        }
    }
    

    /// <summary>
    /// Each hint marker reflects its matching check. The equipment and skill hints are on when any
    /// of the three items qualifies.
    /// </summary>
    void LoadHint(WuJiang detail)
    {
        wuJiangLevelupHint.SetActive(CanLevelupWuJiang);
        wuJiangStarupHint.SetActive(CanStarupWuJiang);
        weaponBreakupHint.SetActive(CanBreakupEquip(detail, detail.weapon, detail.weaponMat1, detail.weaponMat2 ,detail.nextBreakWeaponLevel) || CanBreakupEquip(detail, detail.cloth, detail.clothMat1, detail.clothMat2, detail.nextBreakClothLevel) || CanBreakupEquip(detail, detail.accessory, detail.accMat1, detail.accMat2, detail.nextBreakAccLevel));
        equipLevelupHint.SetActive(CanLevelUpEquip(detail, detail.weapon) || CanLevelUpEquip(detail, detail.cloth) || CanLevelUpEquip(detail, detail.accessory));
        skillLevelupHint.SetActive(CanSkillup(detail, detail.activeSkill, detail.activeSkillMat) || CanSkillup(detail, detail.autoSkill1, detail.autoSkill1Mat) || CanSkillup(detail, detail.autoSkill2, detail.autoSkill2Mat));
        fightSoulHint.SetActive(canEatFightSoul);
    }

    /// <summary>
    /// Full refresh in this order: stats, potion list, hint markers, then any open sub-panel
    /// switched to the same wuJiang.
    /// </summary>
    void LoadDetailValue(WuJiang detail)
    {
        LoadDetail(detail);
        LoadYaoShui(initResp);
        LoadHint(detail);
        LoadOtherDetail(detail);
    }

    /// <summary>
    /// Only sub-panels that exist and are active are told about the new wuJiang.
    /// </summary>
    void LoadOtherDetail(WuJiang detail)
    {
        if (starUpObj != null && starUpObj.activeSelf)
        {
            StarupUIManager.ChangeWuJiang(starUpObj, detail);
        }
        if (weaponUpObj != null && weaponUpObj.activeSelf)
        {
            WeaponUpgradeUIManager.ChangeWuJiang(weaponUpObj, detail);
        }
        if (equipUpObj != null && equipUpObj.activeSelf)
        {
            EquipUpgradeUIManager.ChangeWuJiang(equipUpObj, detail);
        }
        if (skillUpObj != null && skillUpObj.activeSelf)
        {
            SkillUpgradeUIManager.ChangeWuJiang(skillUpObj, detail);
        }
        if (fightSoulObj != null && fightSoulObj.activeSelf)
        {
            fightsoulUIManager.ChangeWuJiang(fightSoulObj, detail);
        }
    }

    string SceneName
    {
        get
        {
            return "xrjm";
        }
    }

    /// <summary>
    /// The index stays 0 when the name is not in the list.
    /// </summary>
    void LoadWuJiangs(List<WuJiangBase> wuJiangs, string detailName)
    {
        int index = 0;
        for (int i = 0; i < wuJiangs.Count; i++)
        {
            if (wuJiangs[i].name.Equals(detailName))
            {
                index = i;
                break;
            }
        }
        wuJiangList.UpdateList(wuJiangs, index);
    }

    /// <summary>
    /// Steps back one entry and does nothing at index 0. The list's checked value follows
    /// checkIndex.
    /// </summary>
    void MoveBefore()
    {
        if(checkIndex <= 0)
        {
            return;
        }
        Debug.Log("checkindex left:  " + checkIndex);
        checkIndex--;
        wuJiangList.CheckedValue = initResp.wujiangs[checkIndex];
    }

    /// <summary>
    /// Steps forward one entry and does nothing at the last index.
    /// </summary>
    void MoveNext()
    {
        if (checkIndex >= initResp.wujiangs.Count - 1)
        {
            return;
        }
        Debug.Log("checkindex right: " + checkIndex);
        checkIndex++;
        wuJiangList.CheckedValue = initResp.wujiangs[checkIndex];
    }

    /// <summary>
    /// Returns 0 for a missing name, so callers fall back to the first entry.
    /// </summary>
    int FindIndex(string detailName)
    {
        for (int i = 0; i < initResp.wujiangs.Count; i++)
        {
            if (initResp.wujiangs[i].name.Equals(detailName))
            {
                return i;
            }
        }
        return 0;
    }
    /// <summary>
    /// Entry currently selected in the list, recruited or not. Handlers read its isWuJiang to
    /// choose between the recruited path and the summon path.
    /// </summary>
    WuJiangBase currentWuJiangSummon;
    /// <summary>
    /// Keeps DoAni's loop running. OnDetail and Load3DWuJiang set it, and OnSummonBtnClick clears
    /// it.
    /// </summary>
    bool showRandomAction;
    /// <summary>
    /// Selection handler. For an unrecruited entry it closes the horse and book pages, switches to
    /// summonWindow, shows soul progress and the base model, and loads stats from the cache or
    /// GetWuJiangAttrDetail. For a recruited entry it shows the unlocked tabs and fetches the full
    /// WuJiang, then refreshes the detail, the model and an open horse or book tab.
    /// </summary>
    void OnDetail(WuJiangBase info)
    {
        Debug.LogWarning(info.name);
        currentWuJiangSummon = info;
        showRandomAction = true;
        if (!info.isWuJiang)//武将未招募
        {
            killFx.Stop();
            killObj.SetActive(false);
            //隐藏坐骑、武学按钮，回归召唤界面状态
            if (horseTblObj.active)
                horseTblObj.SetActive(false);
            if (booktechTblObj.active)
                booktechTblObj.SetActive(false);
            // An open horse or book page is closed through detailObj, so the tab state is reset
            // before the summon window appears.
            if (horseWindow.active)
            {
                ChangeWindow(detailObj);
                btnWindow.SetActive(false);
                horseWindow.SetActive(false);
            }
            if (bookWindow.active)
            {
                ChangeWindow(detailObj);
                btnWindow.SetActive(false);
                bookWindow.SetActive(false);
            }
            // The summon window replaces the others, and HideObj closes any open sub-panel.
            ChangeWindow(summonWindow);
            HideObj();
            if (!detailObj.activeInHierarchy)
            {
                detailObj.SetActive(true);
            }
            LoadValueSummon();
            LoadWuJiangDetail(currentWuJiangSummon);
            Load3DWuJiang(info);
            if (destinyObj.gameObject.activeInHierarchy)
            {
                List<Destiny> destines = DestinyHelper.GetDestinies(currentWuJiangSummon.name, false);
                for (int i = 0; i < destinies.Count; i++)
                {
                    if (i < destines.Count)
                    {
                        destinies[i].BindValue(destines[i],false);
                    }
                    else
                    {
                        destinies[i].gameObject.SetActive(false);
                    }
                }
				if(destines.Count>3)
				{
					detailyuanfenObj.SetActive(true);
				}
				else
				{
					detailyuanfenObj.SetActive(false);
				}
            }
            // The same scale is applied on both branches, after the icon is rebound.
            headIcon.transform.localScale = new Vector2(0.95f, 0.95f);
            // The preview is requested only once per name, and later selections read it from
            // summonWuJiangDic.
            if (summonWuJiangDic.ContainsKey(info.name))
            {
                WuJiangAttrDetail attrDetail = summonWuJiangDic[info.name];
                LoadSummonWuJiangDetail(attrDetail);
				AtlasHelper.BindHeadCircle(headIcon, info.name, true);
            }
            else
            {
                ServerAccept req = new ServerAccept();
                req.accStr = info.name;
                SingletonBehaviour<HttpWrapper>.instance.HttpRequest<ServerAccept, WuJiangAttrDetail>("GetWuJiangAttrDetail", req, delegate (WuJiangAttrDetail resp)
                {
                    // The cached preview is the same object given the entry's star here, so later
                    // cache reads show that star too.
                    summonWuJiangDic.Add(info.name, resp);
                    resp.star = info.star;
                    LoadSummonWuJiangDetail(resp);
                    AtlasHelper.BindHeadCircle(headIcon, info.name, true);
                }, null);
            }
        }
        else//武将已招募
        {
            // killObj comes back only if the last LoadDetail found the kill feature unlocked.
            if(canshowKill)
            {
                killObj.SetActive(true);
            }
            HttpWrapper httpWrapper = SingletonBehaviour<HttpWrapper>.instance;
            if (httpWrapper.SysInfo.unlockHorseLevel <= httpWrapper.PlayerInfo.Level && httpWrapper.SysInfo.unlockHorseLevelId<=httpWrapper.CurrentLevelId)
            {
                horseTblObj.SetActive(true);
            }
            // The book tab also needs unlockBookTechLevel above 0, so a value of 0 keeps it
            // hidden.
            if(httpWrapper.SysInfo.unlockBookTechLevel <= httpWrapper.PlayerInfo.Level && httpWrapper.SysInfo.unlockBookTechLevel > 0)
            {
                booktechTblObj.SetActive(true);
            }
            // Everything that needs the full WuJiang runs in the callback, where initResp.detail
            // is replaced.
            SingletonBehaviour<HttpWrapper>.instance.LoadWuJiangDetail(info.name, delegate(WuJiang resp) {
                currentWuJiangSummon = info;
                initResp.detail = resp;
                // The view moves from the summon window to the detail only when the summon window
                // was current, so an open exp or button window stays.
                if (currentWindow == summonWindow)
                {
                    ChangeWindow(detailObj);
                }
                Load3D(initResp.detail);
                LoadDetailValue(initResp.detail);
				// Keeps swipes in step with the entry chosen by click.
				checkIndex = FindIndex(initResp.detail.name);
				if(pageIndex == 3)//坐骑
				{
					LoadHorse(true, false);
				}
                else if (pageIndex == 4)//武学
                    LoadBook();
            }, null);
			
			AtlasHelper.BindHeadCircle(headIcon, info.name, true);
			
			headIcon.transform.localScale = new Vector2(0.95f, 0.95f);
        }
    }

    /// <summary>
    /// Fills the detail labels from an attribute preview for an unrecruited entry. The exp and
    /// bonus labels are blanked, since they apply only to recruited entries.
    /// </summary>
    void LoadSummonWuJiangDetail(WuJiangAttrDetail attrDetail)
    {
        Localization loc = Localization.instance;

        wuJiangNameLabel.text = ResTableFullNameWrapper.GetItem("actor", currentWuJiangSummon.name, "title");

		detail_talent.spriteName = AssetHelper.TalentIcon(currentWuJiangSummon.name);
        detail_pos.spriteName = (currentWuJiangSummon.posType == 0 ? "ui_com_qian1" : "ui_com_hou1");
        detail_exp.text = attrDetail.level.ToString();
        for (int i = attrDetail.star, j = 0; j < i - attrDetail.star; j++)
        {
            backStars[j].SetActive(j < i);
        }
        for (int j = 0; j < stars.Count; j++)
        {
            stars[j].SetActive(j < attrDetail.star);
        }
        pos.text = ResTableFullNameWrapper.GetItem("actor", currentWuJiangSummon.name, "orientation");

        // The level goes into the same localized format string that LoadDetail uses.
        detail_level.text = string.Format(loc.Get("level"), attrDetail.level.ToString());
        detail_fight.text = attrDetail.fight.ToString();
        detail_life.text = attrDetail.life.ToString();
        detail_hurt.text = attrDetail.hurt.ToString();
        detail_normalDefense.text = attrDetail.normalDefense.ToString();
        detail_magicDefense.text = attrDetail.magicDefense.ToString();
        detail_hitRate.text = attrDetail.hitRate.ToString();
        detail_dodge.text = attrDetail.dodge.ToString();
        detail_crit.text = attrDetail.crit.ToString();

        detail_exp.text = string.Empty;
        lifeAdd.text = string.Empty;
        hurtAdd.text = string.Empty;
        hitAdd.text = string.Empty;
        dodgeAdd.text = string.Empty;
        critAdd.text = string.Empty;
    }
    /// <summary>
    /// Loads the base model for an unrecruited entry. The weapon data comes from startAni columns
    /// 1–3 instead of equipped gear, and the effect call gets a fixed 5 as its star argument.
    /// </summary>
    void Load3DWuJiang(WuJiangBase currentWuJiang)
    {
        SingletonBehaviour<UI3DHelper>.instance.RecycleAll3DModel();

        IResTable tbl = ResTableContainer.Get("startAni");
        string[] row = tbl.GetRowAll(currentWuJiang.name);
        Vector3 Postion = new Vector3(-100, 0, 0);
        List<string> actions = new List<string>();
        if (!string.IsNullOrEmpty(row[4]))
        {
            actions.Add(row[4]);
        }
        if (!string.IsNullOrEmpty(row[5]))
        {
            actions.Add(row[5]);
        }
        if (!string.IsNullOrEmpty(row[6]))
        {
            actions.Add(row[6]);
        }
        actions.Add(ResTableFullNameWrapper.GetItem("mainAni", currentWuJiang.name, "kneel"));
        // Column 1 is parsed as an int, so a non-numeric cell throws here.
        SingletonBehaviour<UI3DHelper>.instance.DoLoad3DModel(SingletonBehaviour<UI3DHelper>.instance.UI3DGroup, currentWuJiang.name, int.Parse(row[1]), row[2], row[3], Postion, new Vector3(0, -15, 0), Vector3.one, false, actions.ToArray(), SingletonBehaviour<UI3DHelper>.instance.ActionAniAsset, delegate(GameObject person)
        {
            if (person != null)
            {
                obj = person;
                showRandomAction = true;
				StopCoroutine(DoAni(obj, actions.ToArray()));
                StartCoroutine(DoAni(obj, actions.ToArray()));
                SingletonBehaviour<UI3DHelper>.instance.LoadWuJiangFx(obj, currentWuJiang.name, 5);
                SingletonBehaviour<UI3DHelper>.instance.SetPosition(obj, new Vector3(0, 0, 0));
            }
        });
    }

    /// <summary>
    /// Adds every startAni actor flagged startShow "1" that is not in the list yet, as an
    /// unrecruited WuJiangBase with soulRescruit and initialstar from the actor table. Entries
    /// already present are left unchanged, so a second call adds no duplicates.
    /// </summary>
    void GetAllWuJiang(List<WuJiangBase> wuJs)
    {
        IResTable tbl = ResTableContainer.Get("startAni");
        string[] rows = tbl.GetCol("actorName");
		string[] conditionLevels = tbl.GetCol("startShow");
        for (int i = 0; i < rows.Length; i++)
        {
			string wuJName = rows[i];
            if("1".Equals(conditionLevels[i]) && !wuJs.Exists((w) => { return w.name.Equals(wuJName); }))
            {
                wuJs.Add(new WuJiangBase { name = wuJName, soulRescruit = ResTableFullNameWrapper.GetIntItem("actor", wuJName, "soulRescruit"), star = ResTableFullNameWrapper.GetIntItem("actor", wuJName, "initialstar") });

            }
        }
    }

    /// <summary>
    /// Sort.By combines the comparers in the order cmp8, cmp1, cmp2, cmp6, cmp4, cmp7, cmp5. Each
    /// of them compares y against x, so larger or true values come first.
    /// </summary>
    void SortList(List<WuJiangBase> wujiangs)
    {
        Formation formation = SingletonBehaviour<HttpWrapper>.instance.BattleFormation;
        Func<WuJiangBase, WuJiangBase, int> cmp1 = (WuJiangBase x, WuJiangBase y) =>
        {
            // Puts entries that are not recruited and hold more souls than soulRescruit first.
            // Note the strict test: souls equal to the requirement do not count here.
            return (y.soulRescruit < y.soulCount && y.isWuJiang == false).CompareTo((x.soulRescruit < x.soulCount && x.isWuJiang == false));
        };
        Func<WuJiangBase, WuJiangBase, int> cmp8 = (WuJiangBase x, WuJiangBase y) =>
        {
            return formation.IsBattled(y.name).CompareTo(formation.IsBattled(x.name));
        };
        Func<WuJiangBase, WuJiangBase, int> cmp2 = (WuJiangBase x, WuJiangBase y) =>
        {
            return y.isWuJiang.CompareTo(x.isWuJiang);
        };
        Func<WuJiangBase, WuJiangBase, int> cmp4 = (WuJiangBase x, WuJiangBase y) =>
        {
            return (y.soulCount > 0).CompareTo((x.soulCount > 0));
        };
        Func<WuJiangBase, WuJiangBase, int> cmp5 = (WuJiangBase x, WuJiangBase y) =>
        {
            return y.star.CompareTo(x.star);
        };
        Func<WuJiangBase, WuJiangBase, int> cmp6 = (WuJiangBase x, WuJiangBase y) =>
        {
            return y.Fight.CompareTo(x.Fight);
        };
        Func<WuJiangBase, WuJiangBase, int> cmp7 = (WuJiangBase x, WuJiangBase y) =>
        {
            // Returns 0 when both already have enough souls. Otherwise b − a puts the smaller
            // shortfall first, e.g. x at −10 and y at −3 give 7, so y comes before x.
            int a = x.soulCount - x.soulRescruit;
            int b = y.soulCount - y.soulRescruit;
            if(a >= 0 && b >= 0)
            {
                return 0;
            }
            return b - a;
        };
        wujiangs.Sort(Sort<WuJiangBase>.By(cmp8, cmp1, cmp2, cmp6, cmp4, cmp7, cmp5));
    }

    /// <summary>
    /// Opening flow: choose the name from the parameter or the default, set tab visibility by
    /// unlock state, fetch WuJiangInitResp, then cache assets in nested steps before CacheAssetsOk.
    /// </summary>
    protected override void DoInitShow(object[] pars, Action onFinished)
    {
        string wuJiangName;
        if (pars == null || pars.Length == 0)
        {
			wuJiangName = GetDefaultWuJiangName();
		}
		else
		{
			// The first parameter, when given, must be the entry name as a string.
			wuJiangName = (string)pars[0];
		}
        HttpWrapper httpWrapper = SingletonBehaviour<HttpWrapper>.instance;
        if (httpWrapper.SysInfo.unlockHorseLevel <= httpWrapper.PlayerInfo.Level && httpWrapper.SysInfo.unlockHorseLevelId <= httpWrapper.CurrentLevelId)
        {
            horseTblObj.SetActive(true);
        }
        else
        {
            horseTblObj.SetActive(false);
        }
        if (httpWrapper.SysInfo.unlockBookTechLevel <= httpWrapper.PlayerInfo.Level && httpWrapper.SysInfo.unlockBookTechLevel > 0)
        {
            booktechTblObj.SetActive(true);
        }
        else
        {
            booktechTblObj.SetActive(false);
        }
        SingletonBehaviour<HttpWrapper>.instance.LoadInitWuJiangDetail(wuJiangName, delegate (WuJiangInitResp resp)
        {
            initResp = resp;
			
			actorTblSummon = ResTableContainer.Get("actor");
            List<string> summonAssets = new List<string>();
            AssetHelper.AddAsset(summonAssets, "ui_item_summonwujiang");
            // Once the summon asset is cached, the summon result objects are hidden. This step
            // runs apart from the main chain below.
            SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, delegate ()
            {
                resultSummon.SetActive(false);
                goContinueSummon.SetActive(false);
                goContinueHintSummon.SetActive(false);
            }, summonAssets.ToArray());

            
            // The list is completed with unrecruited entries and sorted before anything is shown.
            GetAllWuJiang(initResp.wujiangs);
            SortList(initResp.wujiangs);
            List<string> assets = new List<string>();
            // The outer call gets an empty asset list and only orders the next step, which caches
            // the item prefabs from CheckAssets.
            SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, delegate ()
            {
                List<string> checkedAssets = new List<string>();
                CheckAssets(checkedAssets);
                SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, delegate ()
                {
                    CacheAssetsOk(wuJiangName, onFinished);
                }, checkedAssets.ToArray());
            }, assets.ToArray());
        }, null);
    }

    /// <summary>
    /// Hides the popups, fills the buttons and list, picks the window, checks tab 1 and calls
    /// onFinished. Exclusive forge data is requested afterwards, and its bonuses are added by a
    /// second LoadDetailAddVal.
    /// </summary>
    void CacheAssetsOk(string wuJiangName, Action onFinished)
    {
        fightAddPanel.gameObject.SetActive(false);
        killPanel.gameObject.SetActive(false);
        success.SetActive(false);
		
        LoadBtns(initResp.detail);
		LoadWuJiangs(initResp.wujiangs, wuJiangName);

        // A null detail means the screen opened on an unrecruited entry.
        if (initResp.detail == null)
        {
            ChangeWindow(summonWindow);
        }
        else
        {
            ChangeWindow(btnWindow);
        }

        pageTable.Check(1);
        if(onFinished != null)
        {
            onFinished();
        }
        LocalUtils.Utils.SetLayer(backgroundPanel.gameObject, LayerManager.After3DUILayer);

        if (initResp.detail != null)
        {
            LoadDetailAddVal(initResp.detail);
            // Bonuses are drawn once without exclusive weapon data and again when the forge
            // response arrives.
            SingletonBehaviour<HttpWrapper>.instance.SendExclusiveForgeReq(response =>
            {
                exclusiveForgeResp = response;
                LoadDetailAddVal(initResp.detail);
            });
        }
    }

    /// <summary>
    /// Builds the same completed, sorted list as the main flow and takes its first name, so the
    /// list must not be empty.
    /// </summary>
    string GetDefaultWuJiangName()
    {
        List<WuJiangBase> wuJiangs = SingletonBehaviour<HttpWrapper>.instance.GetSummonWuJiangs();
        GetAllWuJiang(wuJiangs);
        SortList(wuJiangs);
        return wuJiangs[0].name;
    }

    /// <summary>
    /// Sets the depth offset and selects the detail's entry in the list, or the first entry when
    /// there is no detail.
    /// </summary>
    protected override void DoShowUI()
    {
        base.DoShowUI();
        depth = SingletonBehaviour<UIController>.instance.CalcDepthOffset();
        if (initResp.detail != null && !string.IsNullOrEmpty(initResp.detail.name))
        {
            checkIndex = FindIndex(initResp.detail.name);
        }
        else
        {
            checkIndex = FindIndex(initResp.wujiangs[0].name);
        }
        wuJiangList.CheckedValue = initResp.wujiangs[checkIndex];
        wuJiangList.Reposition();
        if (initResp.wujiangs.Count > 7)
        {
            leftFX.Play();
            rightFX.Play();
        }
    }

    #region look up from detailBtn

	/// <summary>
	/// On hiding, the model camera is switched off and all 3D objects are recycled.
	/// </summary>
	public override void doHide()
    {
		cfwCam.SetActive(false);
		SingletonBehaviour<UI3DHelper>.instance.RecycleAll();
        backgroundFx.Stop();
    }
	
	/// <summary>
	/// Re-runs OnDetail for the checked entry, so data changed in other windows is loaded again and
	/// the model is rebuilt.
	/// </summary>
	public override void doUnhide()//从其他界面返回
    {
		cfwCam.SetActive(true);
        OnDetail(wuJiangList.CheckedValue);
        if(!backgroundFx.IsPlaying)
            backgroundFx.Play();
    }

    /// <summary>
    /// The camera is destroyed and the field cleared, so DoEnable creates a new one next time.
    /// </summary>
    protected override void DeActive()
    {
        Destroy(cfwCam);
        cfwCam = null;
        SingletonBehaviour<UI3DHelper>.instance.RecycleAll();
    }

#endregion 
    protected override void DoDisable()
    {
        base.DoDisable();
        backgroundFx.Stop();
    }

    /// <summary>
    /// Creates a dedicated perspective camera once. It draws only the Default, Body and Weapon
    /// layers at depth 2 and clears only depth, so the model draws over what lower-depth cameras
    /// rendered.
    /// </summary>
    protected override void DoEnable()
    {
		if(cfwCam == null)
		{
			cfwCam = new GameObject("cfwWuJiangDetailCam");
			Camera camera = cfwCam.AddComponent<Camera>();
		    camera.clearFlags = CameraClearFlags.Depth;
		    camera.depth = 2f;
		    camera.cullingMask = 1 << LayerManager.Default | 1 << LayerManager.Body | 1 << LayerManager.Weapon;
		    camera.fieldOfView = 30f;
		    camera.nearClipPlane = 0.01f;
		    camera.farClipPlane = 300f;
		    camera.transform.localPosition = new Vector3(0.1f, 0.9f, 5.5f);
		    camera.transform.localRotation = Quaternion.Euler(-2f, 180f, 0f);
		    camera.orthographic = false;
		}
        SingletonBehaviour<AudioManager>.instance.PlayBg("music_main", true, 2f, 1);
        if(!backgroundFx.IsPlaying)
            backgroundFx.Play();
    }

    protected override void DoActive()
    {
        SingletonBehaviour<BattleCamera>.instance.E();
    }
#region  button
    void OnCloseBtnClick(GameObject sender)
    {
        ReturnBack(sender);
    }

    /// <summary>
    /// Does nothing when this object is itself the inherit window.
    /// </summary>
    void OnInheritBtnClick(GameObject sender)
    {
        if (gameObject.name.Equals("ui_win_WuJiangInherit"))
        {
            return;
        }
		TransTo(sender, "ui_win_WuJiangInherit");
    }

    /// <summary>
    /// Hides any window other than the active one. The active one is switched on only if it was
    /// inactive, and then MarkChangedHelper.Reshow is called for it.
    /// </summary>
    void SetActiveWindow(GameObject window, GameObject activeWindow)
    {
        if (window != activeWindow)
        {
            window.SetActive(false);
        }
        else if (!window.activeSelf)
        {
            window.SetActive(true);
            MarkChangedHelper.Reshow(window);
        }
    }

    /// <summary>
    /// Shows one of jingyanWindow, summonWindow or btnWindow (detailObj comes with btnWindow).
    /// Choosing btnWindow closes the sub-panels, and any choice except summonWindow reloads the
    /// detail from initResp.detail.
    /// </summary>
    void ChangeWindow(GameObject activeWindow)
    {
        currentWindow = activeWindow;
        SetActiveWindow(jingyanWindow, activeWindow);
        SetActiveWindow(summonWindow, activeWindow);
        SetActiveWindow(btnWindow, activeWindow);
        
        if(activeWindow == detailObj)
        {
            // btnWindow was hidden by SetActiveWindow above and is switched on again to go with
            // the detail.
            btnWindow.SetActive(true);
            SetActiveWindow(detailObj, activeWindow);
        }
        if (activeWindow == jingyanWindow)
        {
            yaoshuiList.grid.Reposition();
			yaoshuiList.Reposition();
        }
        else if (activeWindow == btnWindow)
        {
            HideObj();
        }
        //返回详情界面
        if (currentWindow != summonWindow)
        {
            // Needs initResp.detail to be non-null, which holds for every window except
            // summonWindow.
            LoadDetail(initResp.detail);
        }
    }

    void HideObj()
    {
        if (starUpObj != null && starUpObj.activeSelf)
        {
            starUpObj.SetActive(false);
        }
        if (weaponUpObj != null && weaponUpObj.activeSelf)
        {
            weaponUpObj.SetActive(false);
        }
        if (equipUpObj != null && equipUpObj.activeSelf)
        {
            equipUpObj.SetActive(false);
        }
        if (skillUpObj != null && skillUpObj.activeSelf)
        {
            skillUpObj.SetActive(false);
        }
        if (fightSoulObj != null && fightSoulObj.activeSelf)
        {
            fightSoulObj.SetActive(false);
        }
    }

    

    /// <summary>
    /// Uses a potion only when the package holds at least one.
    /// </summary>
    void OnYaoShuiClick(YaoShuiItem item)
    {
        PackageItemInfo packItem = SingletonBehaviour<HttpWrapper>.instance.GetPackageItem(item.name);
        if (packItem != null && packItem.count > 0)
        {
            LevelUp(item.id);
        }
    }

    /// <summary>
    /// Opens the drop guide for the potion, with PropUpdate as the refresh after it closes.
    /// </summary>
    void OnYaoShuiAdd(YaoShuiItem item)
    {
		Action action = PropUpdate;
        ShowWindow(gameObject, "ui_win_dropguide", new object[] { item.name, 0, action, initResp.detail.name });
    }
    /// <summary>
    /// Checks, in this order, that any potion is held, the level relative to the player, and the
    /// max level, then sends one potion levelup.
    /// </summary>
    void LevelUp(int yaoshuiID)
    {
        Localization loc = Localization.instance;
        //升级需要吃药水，先判断玩家是否拥有药水
        if (!initResp.yaoshuis.Exists((YaoShuiItem item) =>
        {
            PackageItemInfo packItem = SingletonBehaviour<HttpWrapper>.instance.GetPackageItem(item.name);
            return packItem != null && packItem.count > 0;
        }))
        {
            SingletonBehaviour<FloatView>.instance.Show(loc.Get("wuJiangLevelupStatus_4"), 2f, 0.5f);
            return ;
        }
		// A wuJiang above the player's level is blocked only when either level is at least 10.
		// Example: wuJiang 8 and player 6 still sends the request, while wuJiang 12 and player 11
		// is blocked.
		if(initResp.detail.detail.level > SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.Level)
		{
            if (SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.Level >= 10 || initResp.detail.detail.level >= 10)
            {
                SingletonBehaviour<FloatView>.instance.Show(loc.Get("wuJiangLevelupStatus_3"), 2f, 0.5f);
                return;
            }
		}
        if (initResp.detail.detail.level >= SingletonBehaviour<HttpWrapper>.instance.SysInfo.maxWuJiangLevel)
        {
            SingletonBehaviour<FloatView>.instance.Show(loc.Get("wuJiangLevelupStatus_2"), 2f, 0.5f);
            return ;
        }
        else
        {
            SingletonBehaviour<HttpWrapper>.instance.WuJiangLevelup(initResp.detail.name, initResp.detail.detail.level, yaoshuiID, delegate (int status) {
                // Status 1 skips the float message and plays ShowLevelUpSuccess instead. Statuses
                // 0 and 1 both count as success.
                if (status != 1)
                {
                    SingletonBehaviour<FloatView>.instance.Show(loc.Get("wuJiangLevelupStatus_" + status), 2f, 0.5f);
                }
                if (status == 0 || status == 1)
                {
                    HttpWrapper httpWrapper = SingletonBehaviour<HttpWrapper>.instance;
                    // The potion use is recorded through GenSDKHelper with the potion id in the
                    // item name.
                    SingletonBehaviour<GenSDKHelper>.instance.useItem(httpWrapper.serverDbName, httpWrapper.serverName, httpWrapper.PlayerInfo.playerId, httpWrapper.PlayerInfo.nickName, string.Empty, string.Format("JingYanYaoShui_{0}", yaoshuiID), string.Empty, 1);
                    PropUpdate();
                    uiFx.Play();
                    if (status == 1)
                    {
                        StartCoroutine(ShowLevelUpSuccess());
                    }
                    yaoshuiList.grid.Reposition();
					yaoshuiList.Reposition();
                }
            }, null);
        }
    }

    void OnReturnBtnClick(GameObject sender)
    {
        ChangeWindow(btnWindow);
    }

    /// <summary>
    /// The exp window opens only when both the levelup player level and the level id are unlocked,
    /// and each failure shows its own message.
    /// </summary>
    public void ClickLevelup()
    {
        PlayerInfo player = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo;
        SysInfo sys = SingletonBehaviour<HttpWrapper>.instance.SysInfo;
        int curLevelId = SingletonBehaviour<HttpWrapper>.instance.CurrentLevelId;
        if (player.Level < sys.levelupLevel)
        {
            SingletonBehaviour<FloatView>.instance.Show(string.Format(Localization.instance.Get("levelupUnlock"), sys.levelupLevel), 2f, 0.5f);
        }
        else if (curLevelId < sys.levelupLevelId)
        {
            SingletonBehaviour<FloatView>.instance.Show(string.Format(Localization.instance.Get("levelupUnlockLevelId"), CheckStatusHelper.LevelTitle(sys.levelupLevelId)), 2f, 0.5f);
        }
        else
        {
            ChangeWindow(jingyanWindow);
        }
    }
	
	/// <summary>
	/// Opens the full destiny list for the selected entry.
	/// </summary>
	void OnDetailyuanfenBtnClick(GameObject sender)
    {
		detailyuanfenPanel.SetActive(true);
		detailDestinyList.UpdateList(DestinyHelper.GetDestinies(currentWuJiangSummon.name, false));
    }
	void OnYuanfenStretchClick(GameObject sender)
	{
		detailyuanfenPanel.SetActive(false);
	}
    void OnLevelupClick(GameObject sender)
    {
        ClickLevelup();
    }

    /// <summary>
    /// Refreshes one list cell by name. Names that are empty or not in the list are ignored.
    /// </summary>
    void UpdateWuJiangInfo(string wuJiangName)
    {
        if(string.IsNullOrEmpty(wuJiangName))
        {
            return;
        }
        WuJiangBase wujiang = null;
        for (int i = 0; i < initResp.wujiangs.Count; i++)
        {
            if (initResp.wujiangs[i].name.Equals(wuJiangName))
            {
                wujiang = initResp.wujiangs[i];
                break;
            }
        }
        if(wujiang != null)
        {
            wuJiangList.UpdateValue(wujiang);
        }
    }

    /// <summary>
    /// Central refresh after any stat change. It animates a fight increase against oldFightVal,
    /// reloads the detail and hints, updates every list cell and the main UI, and refreshes the
    /// formation entries.
    /// </summary>
    void PropUpdate()
    {
        if (initResp.detail.Fight > oldFightVal)
        {
            StartCoroutine(FightAdd(oldFightVal, initResp.detail.Fight));
        }
        LoadDetailValue(initResp.detail);
        foreach (var item in initResp.wujiangs)
        {
            wuJiangList.UpdateValue(item);
        }
        mainUIManager.refreshWuJiang(initResp.detail.name);
        //刷新阵中武将图标
        List<string> wuJiangs = SingletonBehaviour<HttpWrapper>.instance.BattleFormation.wuJiangs;
        // Formation slots can be empty strings, and those are skipped.
        for (int i = 0; i < wuJiangs.Count; i++)
        {
            if(!string.IsNullOrEmpty(wuJiangs[i]))
            {
                UpdateWuJiangInfo(wuJiangs[i]);
            }
        }
    }

    /// <summary>
    /// Floats "+diff" up to y 80 with ease-out-back over 1 s while counting detail_fight from the
    /// old to the new value; e.g. 1000 to 1200 shows +200 and passes 1100 at half time.
    /// </summary>
    IEnumerator FightAdd(int oldVal, int finalVal)
    {
        int list = finalVal - oldVal;
        fightAddPanel.depth = this.depth + 21;
        fightAddPanel.gameObject.SetActive(true);
        fightAdd.text = "+" + list;
        float startTime = Time.realtimeSinceStartup;
        float duration = 1f;
        while(Time.realtimeSinceStartup - startTime < duration)
        {
            float progress = (Time.realtimeSinceStartup - startTime) / duration;
            float y = MyTween.EaseOutBack(0f, 80f, progress);
            fightAddPanel.gameObject.transform.localPosition = new Vector3(0, y, 0);
            float value = MyTween.Linear(oldVal, finalVal, Mathf.Clamp01(progress));
            if(value < oldVal)
            {
                value = oldVal;
            }
            detail_fight.text = ((long)value).ToString();
            yield return null;
        }
        fightAddPanel.gameObject.SetActive(false);
        detail_fight.text = finalVal.ToString();
    }

    /// <summary>
    /// Refreshes the model's star effects, then plays the starup sound and effect once both assets
    /// are cached.
    /// </summary>
    void AfterStarUp()
    {
        SingletonBehaviour<UI3DHelper>.instance.LoadWuJiangFx(obj, initResp.detail.name, initResp.detail.detail.star);
        SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, delegate ()
        {
            SingletonBehaviour<AudioManager>.instance.PlayUI("sound_gongxi_shengjie");
            SingletonBehaviour<FXManager>.instance.A("fx_person_tongyong_sxjj", obj.transform);
        }, new string[] { "fx_person_tongyong_sxjj", "sound_gongxi_shengjie" });
    }

    /// <summary>
    /// Opens the starup sub-panel when the level and level id are unlocked. It passes AfterStarUp
    /// for effects and OnPanelActive for the detail's visibility.
    /// </summary>
    public void Starup()
    {
        PlayerInfo player = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo;
        SysInfo sys = SingletonBehaviour<HttpWrapper>.instance.SysInfo;
        int curLevelId = SingletonBehaviour<HttpWrapper>.instance.CurrentLevelId;
        if (player.Level < sys.starupLevel)
        {
            SingletonBehaviour<FloatView>.instance.Show(string.Format(Localization.instance.Get("starupUnlock"), sys.starupLevel), 2f, 0.5f);
        }
        else if (sys.starupLevelId > curLevelId)
        {
            SingletonBehaviour<FloatView>.instance.Show(string.Format(Localization.instance.Get("starupUnlockLevelId"), CheckStatusHelper.LevelTitle(sys.starupLevelId)), 2f, 0.5f);
        }
        else
        {
            // The current window and the button window are hidden so the sub-panel takes their
            // place.
            currentWindow.SetActive(false);
            if (btnWindow.activeInHierarchy)
            {
                btnWindow.SetActive(false);
            }
            // The panel instance is created once and stored in starUpObj through the callback.
            StarupUIManager.Show(gameObject, starUpObj, initResp.detail, AfterStarUp, OnPanelActive, delegate (GameObject obj)
            {
                starUpObj = obj;
                btnWindow.SetActive(false);
            });
        }
    }

    void OnStarupClick(GameObject sender)
    {
        Starup();
    }

    /// <summary>
    /// Waits for the effect asset, attaches it to the hand pivot and copies the weapon mesh onto
    /// its first child. It destroys the old weapon after 0.2 s, signals after another 0.2 s and
    /// removes the effect 0.5 s later.
    /// </summary>
    IEnumerator PlayWeaponUpFx(Transform pivot, Action onFinish)
    {
        bool loaded = false;
        SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, delegate ()
        {
            loaded = true;
        }, new string[] { "fx_weapon_tongyong_jinjie" });
        while (!loaded)
        {
            yield return null;
        }

        var fx = SingletonBehaviour<ObjectCache>.instance.CreateObject("fx_weapon_tongyong_jinjie") as GameObject;
        fx.transform.position = Vector3.zero;
        LocalUtils.Utils.MakeRelation(fx.transform, pivot, true);
        // The pivot's first child must carry a MeshFilter, since its mesh is copied into the
        // effect.
        Transform weaponRoot = pivot.GetChild(0);
        Mesh mesh = weaponRoot.GetComponent<MeshFilter>().sharedMesh;
        fx.transform.GetChild(0).GetComponent<MeshFilter>().sharedMesh = mesh;
        LocalUtils.Utils.SetActive(fx, true);

        yield return new WaitForSeconds(0.2f);
        Destroy(weaponRoot.gameObject);
        yield return new WaitForSeconds(0.2f);
        onFinish();
        yield return new WaitForSeconds(0.5f);
        Destroy(fx);
    }

    /// <summary>
    /// The starup sub-panel reports its visibility here. Showing it brings the detail back and runs
    /// a full refresh.
    /// </summary>
    void OnPanelActive(bool active)
    {
        if (active)
        {
            detailObj.SetActive(true);
            PropUpdate();
        }
        else
        {
            detailObj.SetActive(false);
        }
    }

    void PlayWujiangBreakUpFx()
    {
        wuJiangList.playFx();
    }

    /// <summary>
    /// Runs the effect on each hand pivot that holds a weapon, waits until every started effect has
    /// signalled, then equips the new weapon model and plays a second effect.
    /// </summary>
    IEnumerator PlayWeaponUp()
    {
        Transform pivot1 = LocalUtils.Utils.Find(obj.transform, "PropR");
        Transform pivot2 = LocalUtils.Utils.Find(obj.transform, "PropL");
        int count = 0;
        int index = 0;
        if (pivot1.childCount > 0)
        {
            count++;
            StartCoroutine(PlayWeaponUpFx(pivot1, delegate ()
            {
                index++;
            }));
        }
        if(pivot2.childCount > 0)
        {
            
            count++;
            StartCoroutine(PlayWeaponUpFx(pivot2, delegate ()
            {
                index++;
            }));
        }
        // count is the number of effects started and index the number that have signalled, so the
        // wait ends when all are done; with no weapon in either hand it ends at once.
        while(index < count)
        {
            yield return null;
        }
        Equipment equip = initResp.detail.weapon;
        bool soundLoaded = false;
        GameObject sound = SingletonBehaviour<UI3DHelper>.instance.EquipWeapon(obj, equip.extra, equip.detail.modelName, equip.detail.assistModelName, false);
        SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, delegate ()
        {
            // The second effect attaches to a sibling at a level of the weapon hierarchy chosen by
            // how many children the grandparent has.
            if (sound.transform.parent.parent.childCount > 1)
            {
                SingletonBehaviour<FXManager>.instance.A("fx_ui_tongyong_wqjj", sound.transform.parent.parent.GetChild(1), null, delegate
                {
                    soundLoaded = true;
                });
            }
            else
            {
                SingletonBehaviour<FXManager>.instance.A("fx_ui_tongyong_wqjj", sound.transform.parent.parent.parent.GetChild(1), null, delegate
                {
                    soundLoaded = true;
                });
            }
        }, new string[] { "fx_ui_tongyong_wqjj"});
        
        while (!soundLoaded)
        {
            yield return null;
        }
        yield break;
    }

    void AfterWeaponUp()
    {
		StartCoroutine(PlayWeaponUp());
    }

    /// <summary>
    /// Opens the weapon sub-panel after the unlock checks. It passes PropUpdate, AfterWeaponUp and
    /// PlayWujiangBreakUpFx as callbacks.
    /// </summary>
    public void Weaponup()
    {
        PlayerInfo player = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo;
        SysInfo sys = SingletonBehaviour<HttpWrapper>.instance.SysInfo;
        int curLevelId = SingletonBehaviour<HttpWrapper>.instance.CurrentLevelId;
        if (player.Level < sys.weaponupLevel)
        {
            SingletonBehaviour<FloatView>.instance.Show(string.Format(Localization.instance.Get("weaponupUnlock"), sys.weaponupLevel), 2f, 0.5f);
        }
        else if (curLevelId < sys.weaponupLevelId)
        {
            SingletonBehaviour<FloatView>.instance.Show(string.Format(Localization.instance.Get("weaponupUnlockLevelId"), CheckStatusHelper.LevelTitle(sys.weaponupLevelId)), 2f, 0.5f);
        }
        else
        {
            currentWindow.SetActive(false);
            if (btnWindow.activeInHierarchy)
            {
                btnWindow.SetActive(false);
            }
            WeaponUpgradeUIManager.Show(gameObject, weaponUpObj, initResp.detail, 0, PropUpdate, AfterWeaponUp, PlayWujiangBreakUpFx, delegate (GameObject obj)
            {
                weaponUpObj = obj;
                detailObj.SetActive(false);
            });
        }
    }
    void OnBreakupClick(GameObject sender)
    {
        Weaponup();
    }

    /// <summary>
    /// Opens the equipment sub-panel with no unlock check.
    /// </summary>
    public void Equipup()
    {
        currentWindow.SetActive(false);
        if (btnWindow.activeInHierarchy)
        {
            btnWindow.SetActive(false);
        }
        EquipUpgradeUIManager.Show(gameObject, equipUpObj, initResp.detail, 0, PropUpdate, delegate (GameObject obj)
        {
            equipUpObj = obj;
            detailObj.SetActive(false);
        });
    }

    void OnEquipupClick(GameObject sender)
    {
        Equipup();
    }

    public void ClickBackground()
    {
        OnBackgroundClick(gameObject);
    }

    /// <summary>
    /// After a recruit, a click on the background closes the summon result and reloads the model.
    /// It acts only for recruited entries.
    /// </summary>
    void OnBackgroundClick(GameObject sender)
    {
        if(currentWuJiangSummon.isWuJiang)
        {
            if (!detailObj.activeSelf)
            {
                detailObj.SetActive(true);
            }
            // The horse and book tabs keep their layout, and other tabs return to the button
            // window.
            if (pageIndex != 3 && pageIndex != 4)
                ChangeWindow(btnWindow);
            resultSummon.SetActive(false);
            goContinueSummon.SetActive(false);

			Load3D(initResp.detail);
			wuJiangList.UpdateValue(currentWuJiangSummon);
        }
    }

    /// <summary>
    /// Opens the skill sub-panel with mode argument 1. PropUpdate is its refresh callback.
    /// </summary>
    public void Skillup()
    {
        currentWindow.SetActive(false);
        if (btnWindow.activeInHierarchy)
        {
            btnWindow.SetActive(false);
        }
        
        SkillUpgradeUIManager.Show(gameObject, skillUpObj, initResp.detail, 1, PropUpdate, delegate (GameObject obj)
        {
            skillUpObj = obj;
            detailObj.SetActive(false);
        });
    }

    void OnSkillupClick(GameObject sender)
    {
        Skillup();
    }

    /// <summary>
    /// Coroutines started by name can be stopped by name on release, so holding the arrow keeps the
    /// model turning.
    /// </summary>
    void OnLeftArrowPress(GameObject sender)
    {
        StartCoroutine("RotateLeft");
    }

    void OnLeftArrowRelease(GameObject sender)
    {
        StopCoroutine("RotateLeft");
    }

    void OnRightArrowPress(GameObject sender)
    {
        StartCoroutine("RotateRight");
    }


    void OnRightArrowRelease(GameObject sender)
    {
        StopCoroutine("RotateRight");
    }

    /// <summary>
    /// Turns the model 2 degrees around Y every frame until stopped, so the speed depends on the
    /// frame rate.
    /// </summary>
    IEnumerator RotateLeft()
    {
        while(true)
        {
            Vector3 rot = obj.transform.localEulerAngles;
            obj.transform.localRotation = Quaternion.Euler(rot.x, rot.y + 2, rot.z);
            yield return null;
        }
    }

    IEnumerator RotateRight()
    {
        while (true)
        {
            Vector3 rot = obj.transform.localEulerAngles;
            obj.transform.localRotation = Quaternion.Euler(rot.x, rot.y - 2, rot.z);
            yield return null;
        }
    }

    /// <summary>
    /// True only while the weapon panel is active and its manager reports isShow.
    /// </summary>
    bool ShowBreakHint(GameObject obj)
    {
        if(weaponUpObj != null && weaponUpObj.activeInHierarchy)
        {
            WeaponUpgradeUIManager manager = weaponUpObj.GetComponent<WeaponUpgradeUIManager>();
            return manager.isShow;
        }
        return false;
    }
    #region 魂石
    void OnFightSoulClick(GameObject sender)//点击武将详情界面的魂石->新魂石界面
    {
        // Player level is checked before level id, and each failure shows its own message. When
        // both pass, the fight soul sub-panel opens.
        PlayerInfo player = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo;
        SysInfo sys = SingletonBehaviour<HttpWrapper>.instance.SysInfo;
        int curLevelId = SingletonBehaviour<HttpWrapper>.instance.CurrentLevelId;
        if (player.Level < sys.unlockFightSoulLevel)
        {
            SingletonBehaviour<FloatView>.instance.Show(string.Format(Localization.instance.Get("fightsoulUnlock"), sys.unlockFightSoulLevel), 2f, 0.5f);
        }
        else if (curLevelId < sys.unlockFightSoulLevelId)
        {
            SingletonBehaviour<FloatView>.instance.Show(string.Format(Localization.instance.Get("fightsoulUnlockLevelId"), CheckStatusHelper.LevelTitle(sys.unlockFightSoulLevelId)), 2f, 0.5f);
        }
        else
        {
            currentWindow.SetActive(false);
            fightsoulUIManager.Show(gameObject, fightSoulObj, initResp.detail, PropUpdate, delegate (GameObject obj)
            {
                fightSoulObj = obj;
            });
            LoadDetail(initResp.detail);
        }
    }
    public void ClickFightSoul()
    {
        OnFightSoulClick(gameObject);
    }
    #endregion

    /// <summary>
    /// Upgrades the kill level when it is below max and killNum has reached the threshold.
    /// Otherwise it opens the kill window.
    /// </summary>
    void OnKillBtnClick(GameObject sender)
    {
        if (initResp.detail.killLevel < SingletonBehaviour<HttpWrapper>.instance.SysInfo.maxKillLevel
            && initResp.detail.killNum >= initResp.detail.NextKillDetail.killNum)
        {
            // The fight value before the upgrade is kept for the popup's comparison.
            int oldKillFightVal = initResp.detail.Fight;
            SingletonBehaviour<HttpWrapper>.instance.UpgradeWuJiangKillLevel(initResp.detail.name, delegate (UpgradeWuJiangKillResp resp)
            {
                if (resp.success)
                {
                    PropUpdate();
                    killIcon.spriteName = WuJiangKillTbl.getIcon(initResp.detail.killLevel);
                    string title = WuJiangKillTbl.getTitle(initResp.detail.killLevel, true);
                    killDesp.text = string.Format(Localization.instance.Get("wujiangdetailkilldesp"), DropHelper.DropTitle(initResp.detail.name), title);
                    // count is shared by the SetVal calls so their lines alternate between the two
                    // columns.
                    int count = 0;
                    killAddVal1.text = killAddVal2.text = string.Empty;
                    SetVal(resp.life, "life", ref count);
                    SetVal(resp.hurt, "hurt", ref count);
                    SetVal(resp.normalDefense, "normalDefense", ref count);
                    SetVal(resp.magicDefense, "magicDefense", ref count);
                    SetVal(resp.hitRate, "hitRate", ref count);
                    SetVal(resp.dodge, "dodge", ref count);
                    SetVal(resp.crit, "crit", ref count);
                    killBeforFight.text = oldKillFightVal.ToString();
                    killAfterFight.text = initResp.detail.Fight.ToString();
                    StartCoroutine(ShowKillLevelUp());
                }
            }, null);
        }
        else
        {
            ShowWuJiangKill();
        }
    }
    public void ShowWuJiangKill()
    {
        if (SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.Level >= SingletonBehaviour<HttpWrapper>.instance.SysInfo.unlockKillLevel
            && SingletonBehaviour<HttpWrapper>.instance.CurrentLevelId >= SingletonBehaviour<HttpWrapper>.instance.SysInfo.unlockKillLevelId)
        {
			Action action = PropUpdate;
            ShowWindow(gameObject, "ui_win_wujiangkill", new object[] { initResp.detail, action });
        }
    }

    /// <summary>
    /// Scales the banner from 0.1 to 1 with ease-out-back over 0.5 s of real time, then plays the
    /// effect.
    /// </summary>
    IEnumerator ShowKillLevelUp()
    {
        killPanel.depth = this.depth + 20;
        killPanel.gameObject.SetActive(true);
        float startTime = Time.realtimeSinceStartup;
        float duration = 0.5f;
        while(Time.realtimeSinceStartup - startTime < duration)
        {
            yield return null;
            float scale = MyTween.EaseOutBack(0.1f, 1f, (Time.realtimeSinceStartup - startTime) / duration);
            killSuccess.transform.localScale = new Vector3(scale, scale, scale);
        }
        killSuccess.transform.localScale = Vector3.one;
        killSuccessFx.Play();
    }

    /// <summary>
    /// Only positive values are listed. The first goes to column 1, the second to column 2, the
    /// third to column 1 and so on; e.g. positive life, hurt and crit put life and crit in column 1
    /// and hurt in column 2.
    /// </summary>
    void SetVal(int val, string desp, ref int count)
    {
        if (val > 0)
        {
            count++;
            string mid = string.Format("{0} +{1}\n", Localization.instance.Get(desp), val);
            if (count % 2 == 0)
            {
                killAddVal2.text += mid;
            }
            else
            {
                killAddVal1.text += mid;
            }
        }
    }

    void OnKillCloseClick(GameObject sender)
    {
        killPanel.gameObject.SetActive(false);
    }

    void OnKillStretchClick(GameObject sender)
    {
        OnKillCloseClick(sender);
    }

    /// <summary>
    /// Same potion and max level checks as LevelUp, but any level above the player's is blocked
    /// with no level-10 exception, and every status shows its message.
    /// </summary>
    void OnautoLevelUpBtnClick(GameObject sender)
    {
        Localization loc = Localization.instance;
        //一键升级需要吃药水，先判断玩家是否拥有药水
        if (!initResp.yaoshuis.Exists((YaoShuiItem item) =>
        {
            PackageItemInfo packItem = SingletonBehaviour<HttpWrapper>.instance.GetPackageItem(item.name);
            return packItem != null && packItem.count > 0;
        }))
        {
            SingletonBehaviour<FloatView>.instance.Show(loc.Get("wuJiangLevelupStatus_4"), 2f, 0.5f);
            return;
        }
		if(initResp.detail.detail.level > SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.Level)
		{
			SingletonBehaviour<FloatView>.instance.Show(loc.Get("wuJiangLevelupStatus_3"), 2f, 0.5f);
            return;
		}
		if (initResp.detail.detail.level >= SingletonBehaviour<HttpWrapper>.instance.SysInfo.maxWuJiangLevel)
        {
            SingletonBehaviour<FloatView>.instance.Show(loc.Get("wuJiangLevelupStatus_2"), 2f, 0.5f);
            return ;
        }
        else
        {
            SingletonBehaviour<HttpWrapper>.instance.WuJiangAutoLevelup(initResp.detail.name, delegate (int status) {
                SingletonBehaviour<FloatView>.instance.Show(loc.Get("wuJiangLevelupStatus_" + status), 2f, 0.5f);
                if (status == 0 || status == 1)
                {
                    PropUpdate();
                    uiFx.Play();
                    if (status == 1)
                    {
                        // The level-up effect is played on the model once its asset is cached.
                        SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, delegate ()
                        {
                            SingletonBehaviour<FXManager>.instance.A("fx_person_tongyong_jinjie", obj.transform);
                        }, new string[] { "fx_person_tongyong_jinjie" });
                    }
                    yaoshuiList.grid.Reposition();
					yaoshuiList.Reposition();
                }
            }, null);
        }
    }
    /// <summary>
    /// Opens the skill view for the checked entry and hides the other windows.
    /// </summary>
    void OnShowSkillBtnClick(GameObject sender)
    {
        ShowWindowWithOthersHide(gameObject, "ui_win_showskill", new object[] { wuJiangList.CheckedValue.name });
    }
	
	/// <summary>
	/// Opens the formation window with ChangeFormation as its confirm action.
	/// </summary>
	void OnFormationBtnClick(GameObject sender)
    {
        Formation formation = SingletonBehaviour<HttpWrapper>.instance.BattleFormation;
		System.Action<object[]> action = new System.Action<object[]>(ChangeFormation);
		string btnStr = Localization.instance.Get("sure");
        ShowWindow(gameObject, "ui_win_pveformation", new object[] { formation, 
        action, btnStr, null});
    }

    /// <summary>
    /// After the server accepts the formation, the UI returns to the main manager and the init data
    /// is loaded again. Unrecruited entries are added back before the list is updated.
    /// </summary>
    void ChangeFormation(object[] names)
    {
        SingletonBehaviour<HttpWrapper>.instance.ChangeFormation((List<string>)names[0], delegate ()
        {
            ReturnBack(SingletonBehaviour<UIController>.instance.uiManager.gameObject, delegate ()
            {
                string wuJiangName = wuJiangList.CheckedValue.name;
                SingletonBehaviour<HttpWrapper>.instance.LoadInitWuJiangDetail(wuJiangName, delegate (WuJiangInitResp resp)
                {
                    initResp = resp;
                    GetAllWuJiang(initResp.wujiangs);
                    wuJiangList.UpdateList(initResp.wujiangs);
                    wuJiangList.Reposition();

                }, null);
            });
        }, delegate ()
        {
            ReturnBack(SingletonBehaviour<UIController>.instance.uiManager.gameObject);
        });
    }

    /// <summary>
    /// Plays the sound, scales the banner to 1.2 over 0.5 s, plays an effect on the model once
    /// cached, holds 0.5 s, then hides the banner and stops its effect.
    /// </summary>
    IEnumerator ShowLevelUpSuccess()
    {
        SingletonBehaviour<AudioManager>.instance.PlayUI("music_succeed");
        success.SetActive(true);
        successFx.Play();
        float startTime = Time.realtimeSinceStartup;
        float duration = 0.5f;
        while (Time.realtimeSinceStartup - startTime < duration)
        {
            yield return null;
            float scale = MyTween.EaseOutBack(0.1f, 1.2f, (Time.realtimeSinceStartup - startTime) / duration);
            success.transform.localScale = new Vector3(scale, scale, scale);
        }
        success.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
        SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, delegate ()
        {
            SingletonBehaviour<FXManager>.instance.A("fx_person_tongyong_jinjie", obj.transform);
        }, new string[] { "fx_person_tongyong_jinjie" });
        startTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - startTime < duration)
        {
            yield return null;
        }
        success.SetActive(false);
        successFx.Stop();
    }
    #endregion

    #region 召唤界面
    /// <summary>
    /// True while the button window is visible in the hierarchy.
    /// </summary>
    bool ShowSkillHint(GameObject obj)
    {
        return btnWindow.activeInHierarchy;
    }

    /// <summary>
    /// Sets checkIndex to the first entry's index, which is 0 whenever the list is not empty.
    /// </summary>
    void LoadValueSummon()
    {
        goDetailSummon.SetActive(true);
		checkIndex = FindIndex(initResp.wujiangs[0].name);
    }

    /// <summary>
    /// Binds three skills and the soul bar. A recruited entry shows progress toward the next star
    /// (full at max star) with the button disabled; an unrecruited one shows progress toward
    /// soulRescruit with the button enabled once it is reached.
    /// </summary>
    void LoadWuJiangDetail(WuJiangBase wuJ)
    {
		currentWuJiangSummon = wuJ;
        // The name must have more than eight characters, or Substring throws. Skill names are the
        // remainder plus 0, 1 or 2.
        string basename = wuJ.name.Substring(8);
        for (int i = 0; i < 3; i++)
        {
            skillsSummon[i].BindValue(basename + i, 77);
        }
		
		if(wuJ.isWuJiang)
		{
			if(wuJ.star == SingletonBehaviour<HttpWrapper>.instance.SysInfo.maxWuJiangStar)
            {
                soulCountSummon.text = string.Empty;
                sliderSummon.value = 1;
            }
            else
            {
                soulCountSummon.text = wuJ.soulCount + "/" + wuJ.nextStarupSoul;
                sliderSummon.value = (float)wuJ.soulCount / wuJ.nextStarupSoul;
            }
			
			btnLabelSummon.text = Localization.instance.Get("summon_haswujiang");
            ButtonHelper.SetButtonEnabledOrange(summonBtnSummon, false, false);
		}
		else
		{
			int actorNeedSoul = wuJ.soulRescruit;
			soulCountSummon.text = wuJ.soulCount + "/" + actorNeedSoul.ToString();
            sliderSummon.value = (float)wuJ.soulCount / (float)actorNeedSoul;
			btnLabelSummon.text = Localization.instance.Get("summon");
            ButtonHelper.SetButtonEnabledOrange(summonBtnSummon, (wuJ.soulCount >= actorNeedSoul), true);
		}
    }

    /// <summary>
    /// Summons only when CheckSoul passes. On success the random actions stop, the result is shown,
    /// and the full WuJiang is loaded.
    /// </summary>
    void OnSummonBtnClick(GameObject sender)
    {
        if (CheckSoul())
        {
            SingletonBehaviour<HttpWrapper>.instance.SummonWuJiang(currentWuJiangSummon.name, delegate (bool success)
            {
                if (success)
                {
                    // Clearing the flag ends DoAni's loop, so the summon sequence alone controls
                    // the model.
                    showRandomAction = false;
                    summonstretch.SetActive(true);
					string name = actorTblSummon.Get(currentWuJiangSummon.name, "title");
                    string dubbing = SingletonScriptable<MainDialogManager>.instance.CheckDubbing(name);
					AnimationBehaviour ab = obj.GetComponent<AnimationBehaviour>();
					
					ab.A(10, null, null, delegate () {
                    ab.A(0, false, true);
                    
                    StartCoroutine(ShowResult());
                }, true);
					
					// The full WuJiang is fetched at once and the entry marked recruited, so the
					// detail is ready when the result closes.
					SingletonBehaviour<HttpWrapper>.instance.LoadWuJiangDetail(currentWuJiangSummon.name, delegate(WuJiang resp){
						initResp.detail = resp;
						currentWuJiangSummon.isWuJiang = true;
						LoadDetailValue(initResp.detail);
                    }, null);
                }
            }, null);
        }
    }

    /// <summary>
    /// Summoning needs soulCount of at least soulRescruit, and a warning is shown otherwise.
    /// </summary>
    bool CheckSoul()
    {
        Localization loc = Localization.instance;
        if (currentWuJiangSummon.soulCount < currentWuJiangSummon.soulRescruit)
        {
            SingletonBehaviour<FloatView>.instance.Show(loc.Get("summonsoulnotenough"), 2f, 0.5f);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Shows the result card with icon, frame and name, scales it in, starts the effect, shows the
    /// continue hint and releases the input block. The scale follows wait / 0.3 while wait is under
    /// 0.2 s, so it climbs to about 0.67 and is then set to 1.
    /// </summary>
    IEnumerator ShowResult()
    {
        goContinueSummon.SetActive(true);
        yield return new WaitForSeconds(.2f);
        resultSummon.SetActive(true);
        AtlasHelper.BindDropSprite(iconSummon, currentWuJiangSummon.name, true);
        StarHelper.BindHeadFrame(frameSummon, currentWuJiangSummon.breakLevel, true);

        nameSummon.text = ResTableFullNameWrapper.GetItem("actor", currentWuJiangSummon.name, "title");
        Transform tran = resultSummon.transform;
        float wait = 0;
        tran.localScale = Vector3.one * 0.0001f;
        while (wait < 0.2f)
        {
            wait += Time.deltaTime;
            yield return null;
            tran.localScale = Mathf.Clamp01(wait / 0.3f) * Vector3.one;
        }
        tran.localScale = Vector3.one;
        if (!uiFxSummon.IsPlaying)
        {
            uiFxSummon.Play();
        }
        
        goContinueHintSummon.SetActive(true);
        summonstretch.SetActive(false);
        List<string> names = new List<string>();
        names.Add(currentWuJiangSummon.name);
		// Newly unlocked destinies are shown for the summoned name.
		DestinyHelper.ShowUnlockedDestines(names);
		
    }

    /// <summary>
    /// Opens the drop guide for the item named "soul_" plus the entry name, with soulRescruit as
    /// the target and DoUpdateValue as the refresh.
    /// </summary>
    void OnAddClick(GameObject sender)
    {
        string formName = currentWuJiangSummon.name;
		int needSoul = currentWuJiangSummon.soulRescruit;
		Action updateValue = DoUpdateValue;
        ShowWindow(gameObject, "ui_win_dropguide", new object[] { "soul_" + formName, needSoul, updateValue, formName });
    }
	
	/// <summary>
	/// Refreshes the soul progress and skills of the selected unrecruited entry after the drop
	/// guide closes.
	/// </summary>
	void DoUpdateValue(){
		checkIndex = FindIndex(currentWuJiangSummon.name);
        LoadWuJiangDetail(currentWuJiangSummon);
	}

    /// <summary>
    /// Closes the exp window back to the button window only while it is showing.
    /// </summary>
    void OnexpaddstretchClick(GameObject sender)
    {
        if (jingyanWindow.activeInHierarchy)
        {
            ChangeWindow(btnWindow);
        }
    }

    void OnstarupstretchClick(GameObject sender)
    {
        ChangeWindow(btnWindow);
    }

    void OnfightsoulstretchClick(GameObject sender)
    {
        ChangeWindow(btnWindow);
    }

    void OnreturnstretchClick(GameObject sender)
    {
        ReturnBack(sender);
    }

    #endregion
}
