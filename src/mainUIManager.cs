/*
 * Runs the game's main screen: header widgets for the player's stats, a row of 3D formation
 * characters, level-gated button lists, periodic timers, and the handlers that open other windows.
 * DoInitShow fetches data through HttpWrapper.LoadMain and stores it in resp; DoInit then fills
 * the header and hints, and doInit either shows one pending popup or calls doChangeWindow.
 * DoEnable creates the 3D camera and ObjectPicker, runs DoUnlock to gate buttons, and starts the
 * string-named coroutines that DoDisable and DeActive later stop. DoShow3D loads the formation
 * models, reusing objects from the static wuJiangObjs pool that Recycle fills whenever the screen
 * is hidden or deactivated. The static flags outlive each instance, so one-time popups and the
 * notice start persist across visits until clear() resets part of them.
 */
using Pathfinding.Serialization.JsonFx;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public sealed class mainUIManager : BaseUIManager
{
    /// <summary>
    /// Animation slot indices passed to BindAni, Play and DoPlay; every model binds its stand
    /// action to Stand and its visit action to Visit.
    /// </summary>
    private const int Stand = 1;
    private const int Visit = 2;
    /// <summary>
    /// Minimum gap in real-time seconds between two RandomSay speech bubbles.
    /// </summary>
    private const float SayDeltaTime = 10f;
    private const float EPS = 5f;
    /// <summary>
    /// Dialog key that UIDialog.Debate plays before the first doInit when the player owns fewer
    /// than two wuJiangs.
    /// </summary>
    private const string FirstMainDialogKey = "FirstMainDialog";

    /// <summary>
    /// The public widget fields below are overwritten in InitOther from the container components,
    /// so any inspector values are replaced at init.
    /// </summary>
    public UILabel level;
    public UISlider exp;
    public UILabel nickName;
    public UISprite vipSprite;
    public UISprite vipLevel;
    public UILabel silver;
    public UILabel gold;
    public UILabel power;
    public UILabel maxPower;
    public UISprite silverBack;
    public UISprite goldBack;
    public UISprite powerBack;
    public UI3DFX chongzhiBackFx;
    public UI3DFX chongzhiFrontFx;
    public UI3DFX chuzhengFX;
    public UI3DFX mowangFX;
    public ButtonList bottomRightList;
    public ButtonList topRightList;
    private ButtonList bottomLeftList;
    public GameObject taskHint;
    public GameObject dailyRewardHint;
    public GameObject jiangLiHint;
    public GameObject addBtn;
    public GameObject mowangBtn;
    public GameObject nextUnlock;
    public UISprite nextUnlockIcon;
    public UILabel nextUnlockLabel;
    public UISprite head;
    /// <summary>
    /// Hint object driven by hasVipReward in LoadHint.
    /// </summary>
    GameObject vipHint;
    public UI3DFX goalTaskFx;

    /// <summary>
    /// Toggled every 180 seconds by CheckIsShowServiceHint from GenSDKHelper.isShowServiceHint.
    /// </summary>
    GameObject _customerServiceHint;
    public GameObject zhangfeiBtn;//张飞按钮
    /// <summary>
    /// Maps a wuJiang name to the model shown for it now. LoadWuJiang fills it with Dictionary.Add,
    /// so loading one name twice in a pass throws; DoLoadWuJiangs clears it first. Its keys feed
    /// RandomSay, and Say only speaks for names present here.
    /// </summary>
    Dictionary<string, GameObject> showWuJiangs = new Dictionary<string, GameObject>();
    /// <summary>
    /// True while a model's Visit animation runs; it blocks both a second PlayAni and Listen clicks
    /// on that model, and is cleared in DeActive.
    /// </summary>
    Dictionary<GameObject, bool> aniMap = new Dictionary<GameObject, bool>();

    public GameObject dialogObj;
    public GameObject zhangfeiStretch;
    public GameObject shrinkObj;
    public GameObject toprightbuttonsObj;

    public UI3DFX freePowerFx;
    public UI3DFX mailFx;
    public UILabel onlineGiftTime;
    public UI3DFX onlineGiftFx;

    /// <summary>
    /// Chat lines waiting to be shown, kept sorted by time ascending; syncChatFinished takes them
    /// from the front.
    /// </summary>
    private List<MainChatDetail> chatList = new List<MainChatDetail>();
    /// <summary>
    /// Passed to syncMainChatInfo; true only until the first sync callback arrives.
    /// </summary>
    bool initChat = true;
    public List<GameObject> chatItems;
    /// <summary>
    /// Static pool of detached, inactive model objects kept between screen visits. Recycle fills
    /// it, LoadWuJiang takes entries out by name, and clear, refreshWuJiang and
    /// ClearUnbattledWuJiang destroy entries.
    /// </summary>
    static List<GameObject> wuJiangObjs = new List<GameObject>();
    /// <summary>
    /// These static flags let each popup in doInit appear once; doInit sets a flag to false after
    /// showing its window.
    /// </summary>
    public static bool ShowHuoDongFlag = true;
    public static bool ShowMainWuJiangFlag = true;
    public static bool ShowContinueRewardFlag = true;
    public static bool ShowSysNotice = true;
    /// <summary>
    /// Lets DoEnable start the system notice only on its first run; clear() sets it back to true.
    /// </summary>
    static bool MoveSysNotice = true;
    /// <summary>
    /// While false, DoInitShow reports enterGame and levelUp to GenSDKHelper on each LoadMain
    /// success; clear() sets it to false.
    /// </summary>
    static bool hasLogin = false;

    public UILabel fight;
    public UI3DFX monthCardGiftFx;
    public UI3DFX lifeTimeCardGiftFx;

    public GameObject freePowerObj;
    public UI3DFX rouletteFx;
    public UI3DFX limitWuJiangFx;
    public GameObject secretStoreObj;
    public UI3DFX limitBossFx;
    public GameObject limitBossBtn;
    public UI3DFX diceFx;
    public ButtonList topRightListbelow;
    public UI3DFX jubaopenFX;
    public UI3DFX buyGiftFx;
    public UI3DFX dailyPayFx;

    public UI3DFX payGiftFx;
    public UI3DFX backgroundfx;
    public UIPanel backgroundPanel;
    /// <summary>
    /// Static state of the bottom button lists: true once they have slid out. It is set only in
    /// slide completion callbacks, so it stays stale during a slide.
    /// </summary>
    static bool shrinked = false;

    GameObject exclusiveObj;

    /// <summary>
    /// Last successful LoadMain response; null until the first success. The failure callbacks rerun
    /// DoInit with this previous value when it exists.
    /// </summary>
    MainPBResponse resp;
    /// <summary>
    /// The kneeling model built by LoadZhangfei; its clicks go to OnZhangfeiClick rather than
    /// Listen.
    /// </summary>
    GameObject zhangfeiObj;
    float lastSayTime;
    /// <summary>
    /// Gate for clicks on 3D models; false during init and while dialogObj is open, set true by
    /// doInit and delayCloseDialog.
    /// </summary>
    bool canSelectWuJiang;
    /// <summary>
    /// True from DoInitShow until the final branch of doInit; while true, DoAfterChangeWindow skips
    /// doChangeWindow.
    /// </summary>
    bool isIniting;
    bool hasShowWindow;
    /// <summary>
    /// False from DoDisable until one frame after DoEnable; Listen ignores clicks while it is
    /// false.
    /// </summary>
    bool enableListen;

    /// <summary>
    /// Cache group used for every CacheAssets call here; clear() empties the same group by the
    /// literal "Main".
    /// </summary>
    protected override string groupName
    {
        get
        {
            return "Main";
        }
    }

    /// <summary>
    /// Pulls widget references out of container components by fixed index. Each index must match
    /// the order of the lists in the prefab's containers; a reordered prefab silently binds the
    /// wrong widget, or throws when an index is out of range.
    /// </summary>
    protected override void InitOther()
    {
        // Inherited flag; set before anything else so the base manager sees it during init.
        hideTopWindow = true;
        var labels = this.GetComponent<UILabelContainer>().labels;
        var sprites = this.GetComponent<UISpriteContainer>().sprites;
        var ui3dFxs = this.GetComponent<UI3DFxContainer>().ui3dFx;
        var pars = this.GetComponent<GameObjectContainer>().pars;
        var sliders = this.GetComponent<UISliderContainer>().sliders;
        var buttonLists = this.GetComponent<ButtonListContainer>().buttonLists;
        var panels = this.GetComponent<UIPanelContainer>().panels;

        // bottomList and the hint objects assigned here are fields of BaseUIManager.
        bottomList = buttonLists[0];
        zhaoXiangHint = pars[0];
        pvpHint = pars[1];
        huoDongHint = pars[3];

        level = labels[0];
        exp = sliders[0];
        nickName = labels[1];
        vipSprite = sprites[0];
        vipLevel = sprites[1];
        silver = labels[2];
        gold = labels[3];
        power = labels[4];
        maxPower = labels[5];
        silverBack = sprites[2];
        goldBack = sprites[3];
        powerBack = sprites[4];
        chongzhiBackFx = ui3dFxs[0];
        chongzhiFrontFx = ui3dFxs[1];
        chuzhengFX = ui3dFxs[2];
        mowangFX = ui3dFxs[3];
        bottomRightList = buttonLists[1];
        topRightList = buttonLists[3];
        topRightListbelow = buttonLists[5];
        taskHint = pars[4];
        dailyRewardHint = pars[5];
        jiangLiHint = pars[6];
        addBtn = pars[7];
        mowangBtn = pars[8];
        nextUnlock = pars[9];
        nextUnlockIcon = sprites[5];
        nextUnlockLabel = labels[6];
        head = sprites[6];
        goalTaskFx = ui3dFxs[4];
        jiangCeHint = pars[10];
        vipHint = pars[11];
        zhangfeiBtn = pars[12];
        dialogObj = pars[13];
        zhangfeiStretch = pars[14];
        shrinkObj = pars[15];

        _customerServiceHint = pars[26];
        freePowerFx = ui3dFxs[5];
        mailFx = ui3dFxs[6];
        onlineGiftTime = labels[7];
        onlineGiftFx = ui3dFxs[7];
        // The two chat rows; their order here is the order syncChatFinished fills them in.
        chatItems = new List<GameObject>() { pars[17], pars[18] };

        fight = labels[8];
        packageHint = pars[19];
        monthCardGiftFx = ui3dFxs[8];
        freePowerObj = pars[21];
        rouletteFx = ui3dFxs[9];
        limitWuJiangFx = ui3dFxs[10];
        secretStoreObj = pars[22];
        limitBossFx = ui3dFxs[11];
        limitBossBtn = pars[23];
        toprightbuttonsObj = pars[24];
        diceFx = ui3dFxs[13];
        jubaopenFX = ui3dFxs[14];
        backgroundPanel = panels[0];
        buyGiftFx = ui3dFxs[15];
        lifeTimeCardGiftFx = ui3dFxs[16];
        dailyPayFx = ui3dFxs[17];
        payGiftFx = ui3dFxs[18];
        backgroundfx = ui3dFxs[19];
        exclusiveObj= pars[25];
    }

    /// <summary>
    /// Static reset for this screen: finds every model under the UI3DHelper root whose name starts
    /// with "wujiang_", detaches and hides it, destroys them all, empties the pool, and clears the
    /// "Main" cache group.
    /// </summary>
    public static void clear()
    {
        hasLogin = false;
        MoveSysNotice = true;
        wuJiangObjs.Clear();

        Transform parent = SingletonBehaviour<UI3DHelper>.instance.Root.transform;
        // Walks children from the end because setting child.parent to null removes the child and
        // shifts the indices of those after it.
        for(int i = parent.childCount - 1; i >= 0; i--)
        {
            Transform child = parent.GetChild(i);
            if(child.gameObject.name.StartsWith("wujiang_"))
            {
                child.parent = null;
                LocalUtils.Utils.SetActiveSelf(child.gameObject, false);
                wuJiangObjs.Add(child.gameObject);
            }
        }
        for(int i = wuJiangObjs.Count - 1; i >= 0; i--)
        {
            UnityEngine.Object.Destroy(wuJiangObjs[i]);
        }
        wuJiangObjs.Clear();
        SingletonBehaviour<ObjectCache>.instance.ClearGroup("Main", true);
    }

    /// <summary>
    /// Destroys every pooled model with this name, so the next LoadWuJiang for it builds a fresh
    /// model with current weapon and effects.
    /// </summary>
    public static void refreshWuJiang(string name)
    {
        // Runs backwards so RemoveAt does not skip the element that follows a removed one.
        for(int i = wuJiangObjs.Count - 1; i >= 0; i--)
        {
            if(wuJiangObjs[i].name.Equals(name))
            {
                UnityEngine.Object.Destroy(wuJiangObjs[i]);
                wuJiangObjs.RemoveAt(i);
            }
        }
    }

    bool inShowWindow {
        get
        {
            return SingletonBehaviour<UIController>.instance.IsShowingWindow;
        }
    }

    /// <summary>
    /// Sizes the three currency backgrounds to a sixth of the screen width in UI units. Example:
    /// Screen.width 1280 and Scale 1 give 1280 / 6.2 = 206.45, so CeilToInt makes each width 207.
    /// </summary>
    void initTopWindowBack()
    {
        float dstWidth = UnityEngine.Screen.width / SingletonBehaviour<ScaleManager>.instance.Scale;
        int width = UnityEngine.Mathf.CeilToInt(dstWidth / 6.2f);
        powerBack.width = goldBack.width = silverBack.width = width;
    }

    /// <summary>
    /// Before a reload, destroys every pooled model whose name the current formation does not mark
    /// as battled, and also stops the picker from listening to it. It does nothing until resp
    /// exists.
    /// </summary>
    void ClearUnbattledWuJiang()
    {
        if(resp == null)
        {
            return;
        }
       
        for(int i = wuJiangObjs.Count - 1; i >= 0; i--)
        {
            if(!resp.formation.IsBattled(wuJiangObjs[i].name))
            {
                objPicker.Remove(wuJiangObjs[i]);
                UnityEngine.Object.Destroy(wuJiangObjs[i]);
                wuJiangObjs.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Parents the model under the shared 3D root and activates it. Callers then overwrite
    /// localPosition, so the world position given here only holds for the moment of activation.
    /// </summary>
    void InitObj(GameObject obj, UnityEngine.Vector3 pos, UnityEngine.Vector3 rotate, UnityEngine.Vector3 scale)
    {
        obj.transform.parent = SingletonBehaviour<UI3DHelper>.instance.Root.transform;
        obj.transform.position = pos;
        obj.transform.localRotation = UnityEngine.Quaternion.Euler(rotate);
        obj.transform.localScale = scale;
        LocalUtils.Utils.SetActive(obj, true);
    }

    /// <summary>
    /// Returns the last pooled model with this exact name, or null; callers build a new model on
    /// null.
    /// </summary>
    GameObject FindWuJiangObjFromCache(string name)
    {
        for(int i = wuJiangObjs.Count - 1; i >= 0; i--)
        {
            if(wuJiangObjs[i].name.Equals(name))
            {
                return wuJiangObjs[i];
            }
        }
        return null;
    }

    
    /// <summary>
    /// Looks up the display title in the "actor" table and lets MainDialogManager choose the line
    /// for that title.
    /// </summary>
    void Say(string wuJiangName)
    {
        IResTable actorTable = ResTableContainer.Get("actor");
        string showName = actorTable.Get(wuJiangName, "title");
        string content = SingletonScriptable<MainDialogManager>.instance.CheckSayContent(showName);
        Say(wuJiangName, showName, content);
    }
    
    /// <summary>
    /// Speaks only for a model in showWuJiangs. The existing HUD text is cleared first, so each
    /// model shows at most one bubble.
    /// </summary>
    void Say(string wuJiangName, string showName, string content)
    {
        if(showWuJiangs.ContainsKey(wuJiangName))
        {
            GameObject obj = showWuJiangs[wuJiangName];
            SingletonBehaviour<HUDTextManager>.instance.ClearText(obj);
            SingletonBehaviour<HUDTextManager>.instance.AddText(obj, new object[]
            {
                showName, content
            }, typeof(SayDialoghudText));
        }
    }
    
    /// <summary>
    /// Shows the localized "SayHello" bubble. If MainDialogManager returns a dubbing sound for the
    /// title, that asset is cached into this screen's group and played once loading finishes.
    /// </summary>
    void SayHello(string wuJiangName)
    {
        IResTable actorTable = ResTableContainer.Get("actor");
        string showName = actorTable.Get(wuJiangName, "title");
        Say(wuJiangName, showName, Localization.instance.Get("SayHello"));
        string sound = SingletonScriptable<MainDialogManager>.instance.CheckDubbing(showName);
        if(!string.IsNullOrEmpty(sound))
        {
            //LoadHelloSound
            SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, () =>
            {
                SingletonBehaviour<AudioManager>.instance.PlayUI(sound);
            }, sound);

        }
    }

    
    /// <summary>
    /// Attaches the name bubble prefab at the model's height, choosing the left or right variant.
    /// sayHello plays the Visit animation, but the hello text appears only when ShowHelloDialog is
    /// also true; DoLoadWuJiangs sets that for one random slot.
    /// </summary>
    void ShowWuJiangName(GameObject wuJiang, string name, bool isLeft, bool sayHello, float height, bool ShowHelloDialog)
    {

        if(isLeft)
        {
            SingletonBehaviour<HUDTextManager>.instance.CreateHudText(main3DCamera, wuJiang, "ui_item_maindialogleft", height, 0);
        }
        else
        {
            SingletonBehaviour<HUDTextManager>.instance.CreateHudText(main3DCamera, wuJiang, "ui_item_maindialogright", height, 0);
        }
        if(sayHello)
        {
            if(ShowHelloDialog)
            {
                SayHello(name);
            }
        }
        if(sayHello)
        {
            PlayAni(wuJiang, Visit);
        }
    }
    
    /// <summary>
    /// Stand requests are ignored because every model already loops Stand. The aniMap entry is set
    /// to true before DoPlay and reset in the completion callback, which also returns the model to
    /// Stand. A second request while Visit runs is dropped.
    /// </summary>
    void PlayAni(GameObject obj, int aniIndex)
    {
        if(aniIndex == Stand)
        {
            return;
        }
        if(aniMap.ContainsKey(obj) && aniMap[obj])
        {
            return;
        }
        if(aniMap.ContainsKey(obj))
        {
            aniMap[obj] = true;
        }
        else
        {
            aniMap.Add(obj, true);
        }
        AnimationBehaviour ab = obj.GetComponent<AnimationBehaviour>();
        ab.DoPlay(aniIndex, null, null, delegate
        {
            aniMap[obj] = false;
            ab.Play(Stand, false, true);
        }, false, 1f);
    }
    /// <summary>
    /// Handles a click picked on a formation model.
    /// </summary>
    void Listen(GameObject obj)
    {
        if(aniMap.ContainsKey(obj) && aniMap[obj])
        {
            return;
        }
  
        // Each condition blocks the click: a running Visit animation (checked above), another
        // active manager, selection disabled, a guide hint, an open dialog, loading, or the first
        // frame after enabling.
        if(SingletonBehaviour<UIController>.instance.uiManager != this || !canSelectWuJiang || (SingletonBehaviour<NewGuideController>.instance != null && SingletonBehaviour<NewGuideController>.instance.IsHinting) || SingletonBehaviour<UIDialog>.instance.isDialoging || SingletonBehaviour<Loading>.instance.isLoading() || SingletonBehaviour<UIController>.instance.uiManager != this || !enableListen)
        {
            return;
        }
        if(enabled && SingletonBehaviour<UIController>.instance.uiManager == this && !inShowWindow)
        {
            // obj.name equals the wuJiang name, because LoadWuJiang either names new models that
            // way or finds pooled ones by that name.
            ChangeWindow(this.gameObject, "ui_win_wujiangdetail", new object[]
            {
                obj.name
            }, true);
        }
    }
    
    /// <summary>
    /// Gives the model's root bone a trigger BoxCollider the size of the skinned mesh's local
    /// bounds, reusing one added on an earlier load. A model with no SkinnedMeshRenderer in its
    /// children makes smr null, and the next line throws.
    /// </summary>
    void AddCollider(GameObject obj)
    {
        UnityEngine.SkinnedMeshRenderer smr = obj.GetComponentInChildren<UnityEngine.SkinnedMeshRenderer>();
        UnityEngine.Transform root = smr.rootBone;
        UnityEngine.BoxCollider collider = root.gameObject.GetComponent<UnityEngine.BoxCollider>();
        if(collider == null)
        {
            collider = root.gameObject.AddComponent<UnityEngine.BoxCollider>();
        }
        collider.isTrigger = true;
        UnityEngine.Bounds bounds = smr.localBounds;
        collider.size = bounds.size;
    }
    
    /// <summary>
    /// Reads the stand, standsound, visit and visitsound columns of the model's "mainAni" row. Only
    /// the two action names at index 0 and 2 pass through AjustActionFullName; the sound names at 1
    /// and 3 are returned as stored.
    /// </summary>
    string[] LoadAni(string characterName)
    {
        IResTable mainAniTable = ResTableContainer.Get("mainAni");
        string[] result = mainAniTable.GetRow(characterName, new string[]
        {
            "stand",
            "standsound",
            "visit",
            "visitsound"
        });
        result[0] = ResTableFullNameWrapper.AjustActionFullName(result[0]);
        result[2] = ResTableFullNameWrapper.AjustActionFullName(result[2]);
        return result;
    }
    
    /// <summary>
    /// Puts one formation wuJiang on screen. A pooled model is taken out of the pool and
    /// re-registered with a collider and click listener; otherwise a new model is built with
    /// weapons, shadow, both animations and its star effects. Both paths add it to showWuJiangs and
    /// attach its name bubble.
    /// </summary>
    void LoadWuJiang(string wuj, UnityEngine.Vector3 pos, UnityEngine.Vector3 rotate, UnityEngine.Vector3 scale, bool isLeft, bool sayHello, bool ShowHelloDialog)
    {
        WuJiangBase wuJiang = SingletonBehaviour<HttpWrapper>.instance.GetWuJiang(wuj);
        GameObject obj = FindWuJiangObjFromCache(wuJiang.name);
        // InitObj first activates the model at x -100 with the target y and z; the real slot is
        // then set through localPosition.
        var newPos = new UnityEngine.Vector3(-100f, pos.y, pos.z);
        if(obj != null)
        {
            wuJiangObjs.Remove(obj);
            InitObj(obj, newPos, rotate, scale);
            AddCollider(obj);
            objPicker.Listen(obj, Listen);
            AnimationBehaviour ab = obj.GetComponent<AnimationBehaviour>();
            obj.transform.localPosition = pos;
            ab.Play(Stand, true, false, 1f);
            // Throws if this name was already added in the current pass, for example a formation
            // that lists the same wuJiang twice.
            showWuJiangs.Add(wuJiang.name, obj);
            ShowWuJiangName(obj, wuJiang.name, isLeft, sayHello, wuJiang.height, ShowHelloDialog);

        }
        else
        {
            GameObject zhangfei = ModelWrapper.CreateModel3D(wuJiang.name, Soldier.CampType.A);
            zhangfei.name = wuJiang.name;
            // The third argument is true unless weaponHandType is 1; hand type 2 also equips and
            // decorates assistWeapon.
            WeaponBinder wb = ModelWrapper.EquipWeapon(zhangfei, wuJiang.weapon,wuJiang.weaponHandType != 1);
            SingletonBehaviour<UI3DHelper>.instance.LoadWeaponFx(wb.gameObject, wuJiang.weapon, groupName, true);
            if(wuJiang.weaponHandType == 2)
            {
                wb = ModelWrapper.EquipWeapon(zhangfei, wuJiang.assistWeapon, false);
                SingletonBehaviour<UI3DHelper>.instance.LoadWeaponFx(wb.gameObject, wuJiang.assistWeapon, groupName, true);
            }
            PlaneShadow.Decorate(zhangfei, 0.03f);
            InitObj(zhangfei, newPos, rotate, scale);
            string[] aniInfo = LoadAni(wuJiang.name);
            // Binds the row's stand action to slot Stand and its visit action to slot Visit, both
            // with a 0.1 fade.
            AnimationBehaviour ab = ModelWrapper.BindAni(zhangfei, Stand, aniInfo[0], 0.1f);
            ModelWrapper.BindAni(zhangfei, Visit, aniInfo[2], 0.1f);
            zhangfei.transform.localPosition = pos;
            ab.Play(Stand, true, false, 1f);
            AddCollider(zhangfei);

            objPicker.Listen(zhangfei, Listen);
            showWuJiangs.Add(wuJiang.name, zhangfei);
            ShowWuJiangName(zhangfei, wuJiang.name, isLeft, sayHello, wuJiang.height, ShowHelloDialog);
            SingletonBehaviour<UI3DHelper>.instance.LoadWuJiangFx(zhangfei, wuJiang.name, wuJiang.star, groupName);
        }
    }
    /// <summary>
    /// Subscribed to message 134 in DoActive and unsubscribed in DeActive; it refreshes the header
    /// from HttpWrapper's current PlayerInfo.
    /// </summary>
    void PlayerInfoChanged(object obj)
    {
        UpdatePlayerInfo(SingletonBehaviour<HttpWrapper>.instance.PlayerInfo);
    }

    protected override void DoActive()
    {
        SingletonBehaviour<BattleCamera>.instance.Show();
        MsgCenterT<int>.instance.Subscribe(134, PlayerInfoChanged);
    }

    /// <summary>
    /// Adds an action and its effect and sound only when the action name is non-empty; each entry
    /// goes through the inherited two-argument AddAsset.
    /// </summary>
    void AddAsset(string actionName, string fxName, string soundName, List<string> assets)
    {
        if(!string.IsNullOrEmpty(actionName))
        {
            AddAsset(assets, actionName);
            AddAsset(assets, fxName);
            AddAsset(assets, soundName);
        }
    }
    /// <summary>
    /// Queues the stand and visit actions with their sounds; neither row has an effect, so null is
    /// passed.
    /// </summary>
    void AniAsset(string characterName, List<string> assets)
    {
        string[] aniInfo = LoadAni(characterName);
        AddAsset(aniInfo[0], null, aniInfo[1], assets);
        AddAsset(aniInfo[2], null, aniInfo[3], assets);
    }

    /// <summary>
    /// Gathers model, animation and weapon assets only for formation members not already pooled,
    /// caches them as one batch, then places the models in the cache callback. The layout depends
    /// on the count: one to five members each have fixed slots, and any other count places nothing.
    /// </summary>
    void DoLoadWuJiangs()
    {
        showWuJiangs.Clear();
        List<string> assets = new List<string>();
        List<string> wuJiangs = resp.formation.wuJiangs;
        foreach(string s in wuJiangs)
        {
            WuJiangBase wuJiang = SingletonBehaviour<HttpWrapper>.instance.GetWuJiang(s);
            GameObject obj = FindWuJiangObjFromCache(wuJiang.name);
            // Uses Unity's bool conversion, so a destroyed pooled object counts as missing too.
            if(!(bool)obj)
            {
                ModelWrapper.PrepareResOfModel(wuJiang.name, assets, false);
                AniAsset( wuJiang.name, assets);
                ModelWrapper.PrepareResOfEquip( wuJiang.weapon, assets);
                if(wuJiang.weaponHandType == 2)
                {
                    ModelWrapper.PrepareResOfEquip(wuJiang.assistWeapon, assets);
                }
            }
       
        }

        ObjectCache cache = SingletonBehaviour<ObjectCache>.instance;
        cache.CacheAssets(false, groupName, null, () =>
        {
            Pos zero = new Pos(0, 0, 0);
            UnityEngine.Vector3 rotate = zero.ConvertToUnityVec3();
            var one = UnityEngine.Vector3.one;
            // Random.Range with ints excludes the upper bound, so exactly one slot index in
            // 0..Count-1 gets the hello text. Example: with three members, randNum 1 gives it to
            // the middle model.
            int randNum = UnityEngine.Random.Range(0, wuJiangs.Count);
            if(wuJiangs.Count == 1)
            {
                LoadWuJiang(wuJiangs[0], UnityEngine.Vector3.zero, rotate, one, false, !SingletonScriptable<MainDialogManager>.instance.HasSayHello, randNum == 0);
            }
            else if(wuJiangs.Count == 2)
            {
                LoadWuJiang(wuJiangs[0], new UnityEngine.Vector3(-1f, 0, 0), new UnityEngine.Vector3(0, 5, 0), one, false, !SingletonScriptable<MainDialogManager>.instance.HasSayHello, randNum == 0);
                LoadWuJiang(wuJiangs[1], new UnityEngine.Vector3(1, 0, 0), new UnityEngine.Vector3(0, -5, 0), one, true, !SingletonScriptable<MainDialogManager>.instance.HasSayHello, randNum == 1);
            }
            else if(wuJiangs.Count == 3)
            {
                LoadWuJiang(wuJiangs[0], new UnityEngine.Vector3(-2, 0, 0), new UnityEngine.Vector3(0, 15, 0), one, false, !SingletonScriptable<MainDialogManager>.instance.HasSayHello, randNum == 0);
                LoadWuJiang(wuJiangs[1], new UnityEngine.Vector3(0, 0, 0), rotate, one, false, !SingletonScriptable<MainDialogManager>.instance.HasSayHello, randNum == 1);
                LoadWuJiang(wuJiangs[2], new UnityEngine.Vector3(2, 0, 0), new UnityEngine.Vector3(0, -15, 0), one, true, !SingletonScriptable<MainDialogManager>.instance.HasSayHello, randNum == 2);
            }
            else if(wuJiangs.Count == 4)
            {
                // With four members, the back pair at index 2 and 3 stands at z -1.85 and is
                // scaled by twice mainWuJiangScale; the front pair keeps unit scale.
                UnityEngine.Vector3 scale = new UnityEngine.Vector3(GameDefines.mainWuJiangScale * 2, GameDefines.mainWuJiangScale * 2, GameDefines.mainWuJiangScale * 2);
                LoadWuJiang(wuJiangs[0], new UnityEngine.Vector3(-2, 0, 0), new UnityEngine.Vector3(0, 15, 0), one, false, !SingletonScriptable<MainDialogManager>.instance.HasSayHello, randNum == 0);
                LoadWuJiang(wuJiangs[1], new UnityEngine.Vector3(2, 0, 0), new UnityEngine.Vector3(0, -15, 0), one, true, !SingletonScriptable<MainDialogManager>.instance.HasSayHello, randNum == 1);
                LoadWuJiang(wuJiangs[2], new UnityEngine.Vector3(-0.8f, 0, -1.85f), new UnityEngine.Vector3(0, 5, 0), scale, false, !SingletonScriptable<MainDialogManager>.instance.HasSayHello, randNum == 2);
                LoadWuJiang(wuJiangs[3], new UnityEngine.Vector3(0.8f, 0, -1.85f), new UnityEngine.Vector3(0, -5, 0), scale, true, !SingletonScriptable<MainDialogManager>.instance.HasSayHello, randNum == 3);
            }
            else if(wuJiangs.Count == 5)
            {

                LoadWuJiang(wuJiangs[0], new UnityEngine.Vector3(-2, 0, 0), new UnityEngine.Vector3(0, 20, 0), one, false, !SingletonScriptable<MainDialogManager>.instance.HasSayHello, randNum == 0);
                LoadWuJiang(wuJiangs[1], new UnityEngine.Vector3(-1.4f, 0, -2.5f), new UnityEngine.Vector3(0, 10, 0), one, true, !SingletonScriptable<MainDialogManager>.instance.HasSayHello, randNum == 1);
                LoadWuJiang(wuJiangs[2], new UnityEngine.Vector3(0, 0, -1), rotate, one, false, !SingletonScriptable<MainDialogManager>.instance.HasSayHello, randNum == 2);
                LoadWuJiang(wuJiangs[3], new UnityEngine.Vector3(1.2f, 0, -2.5f), new UnityEngine.Vector3(0, -10, 0), one, true, !SingletonScriptable<MainDialogManager>.instance.HasSayHello, randNum == 3);
                LoadWuJiang(wuJiangs[4], new UnityEngine.Vector3(2, 0, 0), new UnityEngine.Vector3(0, -20, 0), one, true, !SingletonScriptable<MainDialogManager>.instance.HasSayHello, randNum == 4);
            }
            // Every slot above received !HasSayHello as its sayHello argument, so greeting
            // animations play only on a pass where this is still false before the call.
            if(!SingletonScriptable<MainDialogManager>.instance.HasSayHello)
            {
                SingletonScriptable<MainDialogManager>.instance.SayHello();
            }
            // The zhangfei button and kneeling model appear only when that wuJiang is unowned or
            // at level 1, and the current level id is at or below zhangfeiId.
            WuJiangBase zhangfei = SingletonBehaviour<HttpWrapper>.instance.GetWuJiang(GameDefines.zhangfeiName);
            if(zhangfei == null || zhangfei.level == 1)
            {
                if(SingletonBehaviour<HttpWrapper>.instance.CurrentLevelId <= GameDefines.zhangfeiId)
                {
                    zhangfeiBtn.SetActive(true);
                    LoadZhangfei();
                }
                else
                {
                    zhangfeiBtn.SetActive(false);
                }

            }
            else
            {
                zhangfeiBtn.SetActive(false);
            }
        }, assets.ToArray());
    }

    /// <summary>
    /// Builds the kneeling model. The asset list is read by index: 0 and 1 are the stand and visit
    /// actions, 2 is the effect attached at once, and 3 is the effect ClickZhangfei creates.
    /// </summary>
    void LoadZhangfei()
    {
        List<string> assets = new List<string>
        {
        "@job17_kneel2",
        "@job17_kneel2_1",
        "fx_person_job17_liuxue",
        "fx_person_buff_cxhx2",
        };
        // The "wujiang_" prefix lets clear() find this model among the root's children.
        string wuJiangName = "wujiang_zhangfei";
        ModelWrapper.PrepareResOfModel(wuJiangName, assets, false);
        AnimationBehaviour ab = null;
        UnityEngine.Vector3 pos = new UnityEngine.Vector3(0f, 0f, 0.8f);
        UnityEngine.Vector3 rotate = UnityEngine.Vector3.zero;
        UnityEngine.Vector3 scale = UnityEngine.Vector3.one;

        ObjectCache cache = SingletonBehaviour<ObjectCache>.instance;
        cache.CacheAssets(false, groupName, null, () =>
        {
            // Placed at mainWuJiangHideX first, like the formation models, then moved to (0, 0,
            // 0.8) through localPosition.
            UnityEngine.Vector3 newPos = new UnityEngine.Vector3(GameDefines.mainWuJiangHideX, pos.y, pos.z);
            zhangfeiObj = ModelWrapper.CreateModel3D(wuJiangName, Soldier.CampType.A);
            zhangfeiObj.name = wuJiangName;
            PlaneShadow.Decorate(zhangfeiObj, GameDefines.wujiangPlaneShadowTiling);
            InitObj(zhangfeiObj, newPos, rotate, scale);

            ab = ModelWrapper.BindAni(zhangfeiObj, Stand, assets[0], GameDefines.defaultNormalFadeTime);
            ModelWrapper.BindAni(zhangfeiObj, Visit, assets[1], GameDefines.defaultNormalFadeTime);
            AddCollider(zhangfeiObj);
            // Clicks on this model go to OnZhangfeiClick instead of Listen, so they skip the
            // detail window gating in Listen.
            objPicker.Listen(zhangfeiObj, OnZhangfeiClick);


            // The effect is parented to the model; ClickZhangfei later looks for a child whose
            // name ends with "liuxue" to free it.
            GameObject stand = SingletonBehaviour<ObjectCache>.instance.CreateObject(assets[2], false) as GameObject;
            LocalUtils.Utils.MakeDirectRelation(stand.transform, zhangfeiObj.transform);
            LocalUtils.Utils.SetActive(stand, true);
            zhangfeiObj.transform.localPosition = pos;
            // Play(Stand, false, false) is used here, unlike the formation models, which call
            // Play(Stand, true, false, 1f).
            ab.Play(Stand, false, false);
        }, assets.ToArray());
    }

    /// <summary>
    /// Clicks are ignored unless a mainUIManager is current, selection is enabled and no dialog
    /// runs. An owned level-1 wuJiang plays the click sequence; an unowned one opens dialogObj,
    /// clears every bubble, stops RandomSay and disables selection until the dialog closes. An
    /// owned wuJiang above level 1 does nothing.
    /// </summary>
    void OnZhangfeiClick(GameObject sender)
    {
        if(! (SingletonBehaviour<UIController>.instance.uiManager is mainUIManager) || !canSelectWuJiang ||  SingletonBehaviour<UIDialog>.instance.isDialoging)
        {
            return;
        }
        WuJiangBase wuJiang = SingletonBehaviour<HttpWrapper>.instance.GetWuJiang("wujiang_zhangfei");

        if(zhangfeiObj != null && wuJiang != null && wuJiang.isWuJiang && wuJiang.level == 1)
        {
            StartCoroutine(ClickZhangfei());
        }
        else if(wuJiang == null)
        {
            canSelectWuJiang = false;
            dialogObj.SetActive(true);
            foreach(GameObject k in showWuJiangs.Values) {
                SingletonBehaviour<HUDTextManager>.instance.ClearText(k);
            }
            StopCoroutine("RandomSay");
        }
    }

    //点击到张飞执行卡动作之后打开武将详情
    IEnumerator ClickZhangfei()
    {
        // Shows the stretch object, plays the effect, waits one second, frees the blood effect,
        // then plays Visit and opens the detail window when it ends. Without an AnimationBehaviour
        // only the stretch object is shown.
        zhangfeiStretch.SetActive(true);
        AnimationBehaviour ab = zhangfeiObj.GetComponent<AnimationBehaviour>();
        if(ab != null)
        {
            GameObject fx = SingletonBehaviour<ObjectCache>.instance.CreateObject("fx_person_buff_cxhx2", false) as GameObject;
            LocalUtils.Utils.MakeDirectRelation(fx.transform, zhangfeiObj.transform);
            LocalUtils.Utils.SetActive(fx, true);
            yield return new UnityEngine.WaitForSeconds(1f);
            // If the effect created above became the last child, the effect from LoadZhangfei sits
            // second to last; the name check prevents freeing any other child.
            GameObject liuxue = zhangfeiObj.transform.GetChild(zhangfeiObj.transform.childCount - 2).gameObject;
            if(liuxue.name.EndsWith("liuxue"))
            {
                LocalUtils.Utils.Free(liuxue);
            }
            ab.DoPlay(Visit, null, null, delegate
            {
                ChangeWindow(this.gameObject, UIWindowNameDefines.wujiangDetail, new object[]
                {
                    GameDefines.zhangfeiName
                }, true);
            }, true, 1f);
        }
        yield return null;
    }

    /// <summary>
    /// Both dialog buttons close the dialog with the same 0.2 second delay.
    /// </summary>
    void OndialogsureClick(GameObject sender)
    {
        StartCoroutine(delayCloseDialog());
    }

    /// <summary>
    /// RandomSay is restarted by string name so that the StopCoroutine("RandomSay") calls can stop
    /// it later.
    /// </summary>
    IEnumerator delayCloseDialog()
    {

        yield return new UnityEngine.WaitForSeconds(0.2f);
        dialogObj.SetActive(false);
        StartCoroutine("RandomSay");
        canSelectWuJiang = true;

        yield break;
    }

    void OndialogstretchClick(GameObject sender)
    {
        OndialogsureClick(sender);
    }


    /// <summary>
    /// Wraps the value in an 8-character colour tag and the 3-character "[-]" close when power is
    /// above max. The parsers strip this with Substring(8, Length - 11): "[58E3FF]120[-]" has
    /// length 14, so Substring(8, 3) yields "120".
    /// </summary>
    void setPowerText()
    {
        var info = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo;
        if(info.power > info.maxPower)
        {
            power.text = "[58E3FF]" + info.power.ToString() + "[-]";
        }
        else
        {
            power.text = info.power.ToString();
        }
    }

    /// <summary>
    /// Writes every header field without animation; used on each DoInit. Experience fills as Exp /
    /// NextExp, for example 30 / 120 = 0.25, and is full at maxWuJiangLevel. A zero NextExp below
    /// the cap gives Infinity or NaN from float division, not an exception. An empty headTexture
    /// falls back to "ui_head_npc54".
    /// </summary>
    void InitPlayerInfo(PlayerInfo info)
    {
        level.text = string.Empty + info.Level;
        exp.value = (info.Level < SingletonBehaviour<HttpWrapper>.instance.SysInfo.maxWuJiangLevel) ? (float)info.Exp / (float)(info.NextExp) : 1f;
        nickName.text = info.nickName;
        BindVip(info);
        silver.text = info.silver.ToString();
        gold.text = info.gold.ToString();
        setPowerText();
        maxPower.text = info.maxPower.ToString();
        AtlasHelper.BindHeadCircle(head, string.IsNullOrEmpty(info.headTexture) ? "ui_head_npc54" : info.headTexture, true);
        BindUnlock(info);
        fight.text = SingletonBehaviour<HttpWrapper>.instance.TopFight.ToString();
    }

    /// <summary>
    /// Like InitPlayerInfo, but increases to silver, gold, power and max power count up through
    /// AddCount, while decreases are written at once. It parses the labels' current text, so they
    /// must hold plain numbers, or colour-wrapped power.
    /// </summary>
    void UpdatePlayerInfo(PlayerInfo info)
    {
        level.text = string.Empty + info.Level;
        exp.value = (info.Level < SingletonBehaviour<HttpWrapper>.instance.SysInfo.maxWuJiangLevel) ? (float)info.Exp / (float)info.NextExp : 1f;
        nickName.text = info.nickName;
        BindVip(info);

        if(info.silver > long.Parse(silver.text))
        {
            StartCoroutine(AddCount(silver, info.silver));
        }
        else
        {
            silver.text = info.silver.ToString();
        }
        if(info.gold > int.Parse(gold.text))
        {
            StartCoroutine(AddCount(gold, info.gold));
        }
        else
        {
            gold.text = info.gold.ToString();
        }
        string s = power.text;
        if(s.Contains("["))
        {
            // Strips the colour tag setPowerText adds, leaving only the digits.
            s = s.Substring(8, s.Length - 11);
        }

        if(info.power > int.Parse(s))
        {
            string prefix = null;
            // Keeps the colour during the count-up when the old value was already over max;
            // setPowerText then writes the final value in the right format.
            if(int.Parse(s) > info.maxPower)
            {
                prefix = "[58E3FF]";
            }
            StartCoroutine(AddCount(power, info.power, prefix, () =>
            {
                setPowerText();
            }));
        }
        else
        {
            power.text = info.power.ToString();
        }
        if(info.maxPower > int.Parse(maxPower.text))
        {
            StartCoroutine(AddCount(maxPower, info.maxPower));
        }
        else
        {
            maxPower.text = info.maxPower.ToString();
        }

        AtlasHelper.BindHeadCircle(head, string.IsNullOrEmpty(info.headTexture) ? "ui_head_npc54" : info.headTexture, true);
        BindUnlock(info);
        fight.text = SingletonBehaviour<HttpWrapper>.instance.TopFight.ToString();
    }

    /// <summary>
    /// The sprite name is the fixed prefix plus the VIP level number, so each VIP level needs a
    /// matching sprite in the atlas.
    /// </summary>
    void BindVip(PlayerInfo info)
    {
        vipLevel.spriteName = "ui_com_vip_wenzi" + info.VipLevel;
        vipLevel.MakePixelPerfect();
    }

    /// <summary>
    /// Finds the next entry of the "playerCourse" table and shows its icon and text, or hides the
    /// panel. Below player level 15 it matches the current level id against the levelId column;
    /// from 15 on it matches the player's level against the level column. The row is then read by
    /// the chosen level.
    /// </summary>
    void BindUnlock(PlayerInfo info)
    {
        IResTable playerCourseTable = ResTableContainer.Get("playerCourse");
        int[] levelIds = WPUtils.ConvertAll<string, int>(playerCourseTable.GetCol("levelId"), val => Convert.ToInt32(val));
        int[] levels = WPUtils.ConvertAll<string, int>(playerCourseTable.GetCol("level"), val => Convert.ToInt32(val));
        int nextLevel = -1;

        if(info.Level < 15)
        {
            int nextLevelId = SingletonBehaviour<HttpWrapper>.instance.CurrentLevelId;
            // Example: levelIds [10, 20, 30], levels [5, 8, 12], current level id 25. At i = 2, 25
            // > 20 and 25 <= 30, so nextLevel is 12. An id at or below the first entry picks
            // levels[0].
            for(int i = levelIds.Length - 1; i > 0; i--)
            {
                if(nextLevelId <= levelIds[0])
                {
                    nextLevel = levels[0];
                    break;
                }
                if(nextLevelId > levelIds[i - 1] && nextLevelId <= levelIds[i])
                {
                    nextLevel = levels[i];
                    break;
                }
            }
            // An id beyond every range, or a table with one row, falls back to 15.
            if(nextLevel == -1)
            {
                nextLevel = 15;
            }
        }
        else
        {
            // Example: levels [15, 20, 30] and player level 22. At i = 2, 22 >= 20 and 22 < 30, so
            // nextLevel is 30. At level 30 or above nothing matches and nextLevel stays -1, which
            // hides the panel.
            for(int i = levels.Length - 1; i >= 1; i--)
            {
                if(info.Level < levels[0])
                {
                    nextLevel = levels[0];
                    break;
                }
                if(info.Level >= levels[i - 1] && info.Level < levels[i])
                {
                    nextLevel = levels[i];
                    break;
                }
            }
        }
        
        if(nextLevel > -1)
        {
            nextUnlock.SetActive(true);
            // The top-right buttons shift left to -250 to make room while the panel shows, and
            // return to -50 when it hides.
            toprightbuttonsObj.transform.localPosition = new UnityEngine.Vector3(-250, -215, 0);
            // Read by index: 0 is a level id, 1 is text for the format string, 2 is the atlas name
            // and 3 is the sprite name.
            string[] infos = playerCourseTable.GetRowAll(nextLevel.ToString());
            SingletonBehaviour<AtlasManager>.instance.LoadAtlas(infos[2], (UIAtlas atlas) =>
            {
                nextUnlockIcon.atlas = atlas;
                nextUnlockIcon.spriteName = infos[3];
                nextUnlockIcon.MakePixelPerfect();
            });
            if(info.Level < 15 && ! string.IsNullOrEmpty(infos[0]))
            {
                int id = System.Convert.ToInt32(infos[0]);
                // The id encodes chapter and stage in tens and units, both 1-based. Example: id 23
                // gives chapter 3, stage 4. A title that merely reads "3-4" is blanked so it does
                // not repeat the numbers.
                int chapter = id / 10 + 1;
                int seq = id % 10 + 1;
                string guanqiaName = ResTableFullNameWrapper.GetItem("pve_xiaoguan", PVEHelper.GetXiaoGuanKey(chapter, seq), "title");
                if(guanqiaName.Equals(string.Format("{0}-{1}", chapter, seq)))
                {
                    guanqiaName = string.Empty;
                }
                nextUnlockLabel.text = string.Format(Localization.instance.Get("nextUnlockTitle1"), chapter, seq, guanqiaName, infos[1]);
                nextUnlockLabel.fontSize = 18;
                nextUnlockIcon.transform.localPosition = new UnityEngine.Vector3(-70f, 2f, 0);
            }
            else
            {
                nextUnlockLabel.text = string.Format(Localization.instance.Get("nextUnlockTitle"), nextLevel, infos[1]);
                nextUnlockLabel.fontSize = 20;
                nextUnlockIcon.transform.localPosition = new UnityEngine.Vector3(-60f, 2f, 0);
            }
        }
        else
        {
            nextUnlock.SetActive(false);
            toprightbuttonsObj.transform.localPosition = new UnityEngine.Vector3(-50, -215, 0);
        }

    }
    
    /// <summary>
    /// Counts a label from its current number to finalCount over one second of real time, one step
    /// per frame. The start value is parsed from the label, colour tag stripped. Values under the
    /// start are clamped, so a lower target jumps straight to finalCount at the end. The exact
    /// final value and optional colour are written last, then onFinished runs.
    /// </summary>
    IEnumerator AddCount(UILabel lb, long finalCount, string color = null, Action onFinished = null)
    {
        float startTime = UnityEngine.Time.realtimeSinceStartup;
        float duration = 1f;
        string count = lb.text;
        if(count.Contains("["))
        {
            count = count.Substring(8, count.Length - 11);
        }
        long start = long.Parse(count);
        while(UnityEngine.Time.realtimeSinceStartup - startTime < duration)
        {
            float deltaTime = UnityEngine.Time.realtimeSinceStartup - startTime;
            float percentage = deltaTime / duration;
            float currentCount = LocalUtils.Animations.MyTween.Linear(start, finalCount, UnityEngine.Mathf.Clamp01(percentage));
            if(currentCount < start)
            {
                currentCount = start;
            }
            if(string.IsNullOrEmpty(color))
            {
                lb.text = ((long)currentCount).ToString();
            }
            else
            {
                lb.text = color + ((long)currentCount).ToString() + "[-]";
            }
            yield return null;
        }
        if(string.IsNullOrEmpty(color))
        {
            lb.text = finalCount.ToString();
        }
        else
        {
            lb.text = color + finalCount.ToString() + "[-]";
        }

        if(onFinished != null)
        {
            onFinished();
        }


    }
    /// <summary>
    /// While power is below max, waits for the seconds component of NextPowerTime (0 to 59) and
    /// rewrites the power label from the PlayerInfo fetched at start. It ends at once if power is
    /// already at max.
    /// </summary>
    IEnumerator powerAdd()
    {
        PlayerInfo info = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo;

        while(info.power < info.maxPower)
        {
            long t = SingletonBehaviour<HttpWrapper>.instance.NextPowerTime;
            TimeSpan ts = System.TimeSpan.FromMilliseconds(t);
            yield return new UnityEngine.WaitForSeconds(ts.Seconds);
            power.text = info.power.ToString();
        }
    }

    /// <summary>
    /// Set by the ForeachEnable callbacks in DoUnlock; DoWhenUnlock and ShowHint read them.
    /// </summary>
    bool bottomEnable;
    bool rightEnable;
    bool topRightEnable;
    bool bottomLeftEnable;
    bool topRightBelowEnable;
    /// <summary>
    /// Holds back the base post-change step while either pending popup (huodong first, then the
    /// limited wuJiang) still has its flag set. Once both have been shown, it runs the base step
    /// and, if the guide can run while the lists are slid out, slides them back in and clears
    /// shrinked.
    /// </summary>
    void doChangeWindow()
    {
        //武将, 活动先后顺序
        if(SingletonBehaviour<HttpWrapper>.instance.ShowMainHuoDong && ShowHuoDongFlag)
        {
            return;
        }
        if(SingletonBehaviour<HttpWrapper>.instance.ShowMainWuJiang && ShowMainWuJiangFlag)
        {
            return;
        }

        base.DoAfterChangeWindow();

        if(SingletonBehaviour<NewGuideController>.instance != null && SingletonBehaviour<NewGuideController>.instance.canGuide() && shrinked)
        {
            bottomRightList.DirectSlideIn(null);
            bottomList.DirectSlideIn(() =>
            {
                shrinked = false;

            });
        }
    }
    bool fromDisable;
    /// <summary>
    /// After a disable and re-enable, once doInit has shown a window or finished, the base step
    /// runs directly. Otherwise it goes through doChangeWindow, but only after init has finished.
    /// </summary>
    protected override void DoAfterChangeWindow()
    {
        if(fromDisable && hasShowWindow)
        {
            base.DoAfterChangeWindow();
            if(SingletonBehaviour<NewGuideController>.instance != null && SingletonBehaviour<NewGuideController>.instance.canGuide() && shrinked)
            {
                bottomRightList.DirectSlideIn(null);
                bottomList.DirectSlideIn(() =>
                {
                    shrinked = false;

                });
            }
        }
        else if(!isIniting)
        {
            doChangeWindow();
        }

    }

    /// <summary>
    /// The result does not depend on obj: a hint shows only when all four button lists finished
    /// enabling and the lists are not slid out.
    /// </summary>
    bool ShowHint(GameObject obj)
    {
        return bottomEnable && rightEnable && topRightEnable && !shrinked && topRightBelowEnable;
    }
    /// <summary>
    /// Shows the Loading input-blocking collider and polls each frame until all four lists report
    /// done, then hides it.
    /// </summary>
    IEnumerator DoWhenUnlock()
    {
        SingletonBehaviour<Loading>.instance.ShowCollider();
        while(true)
        {
            if(bottomEnable && rightEnable && topRightEnable && topRightBelowEnable) break;
            yield return null;
        }
        SingletonBehaviour<Loading>.instance.HideCollider();
    }

    /// <summary>
    /// Snapshot taken in DoUnlock, which the enable callbacks read; calling them before the first
    /// DoUnlock hits null info.
    /// </summary>
    PlayerInfo info;
    SysInfo sysInfo;
    int levelId;

    /// <summary>
    /// Decides per button name whether a bottom button is unlocked: most need both the player level
    /// and the current level id to reach the SysInfo thresholds. Unknown names stay enabled.
    /// </summary>
    bool bottomEnableFunc(string btnName)
    {
        switch(btnName)
        {
            case "Chuzheng":
                return info.Level >= sysInfo.pveLevel && levelId >= sysInfo.pveLevelId;
            case "pvpLadder":
                return info.Level >= sysInfo.unlockPvpLadderLevel && levelId >= sysInfo.unlockPvpLadderLevelId;
            case "Liezhuan":
                return info.Level >= sysInfo.unlockLiezhuanLevel && levelId >= sysInfo.unlockLiezhuanLevelId;
            case "Package":
                return info.Level >= sysInfo.otherLevel && levelId >= sysInfo.otherLevelId;
            case "HuoDong":
                return info.Level >= sysInfo.huodongLevel && levelId >= sysInfo.huodongLevelId;
            case "WuJiang":
                return info.Level >= sysInfo.wujiangDetailLevel && levelId >= sysInfo.wujiangDetailLevelId;
            case "HuntSoul":
                return info.Level >= sysInfo.lookForLevel && levelId >= sysInfo.lookForLevelId;
        }
        return true;
    }

    /// <summary>
    /// Same rule for the bottom-right list; GoalTask depends only on the server flag.
    /// </summary>
    bool bottomRightEnableFunc(string btnName)
    {
        switch(btnName)
        {
            case "GoalTask": //成就
                return SingletonBehaviour<HttpWrapper>.instance.ShowGoalTask;
            case "Rank":
                return info.Level >= sysInfo.unlockRankLevel && levelId >= sysInfo.unlockRankLevelId;
            case "DailyTask":
                return info.Level >= sysInfo.dailyTaskLevel && levelId >= sysInfo.dailyTaskLevelId;
            case "friend":
                return info.Level >= sysInfo.otherLevel && levelId >= sysInfo.otherLevelId;
            case "legion":
                return info.Level >= sysInfo.unlockJTLevel && levelId >= sysInfo.unlockJTLevelId;
        }
        return true;
    }

    /// <summary>
    /// Top-right buttons mix level gates with server availability checks; "login" checks only the
    /// player level, not the level id.
    /// </summary>
    bool topRightEnableFunc(string btnName)
    {
        switch(btnName)
        {
            case "GoalTask":
                return SingletonBehaviour<HttpWrapper>.instance.ShowGoalTask;
            case "Rank":
                return info.Level >= sysInfo.unlockRankLevel && levelId >= sysInfo.unlockRankLevelId;
            case "Jiangli":
                return info.Level >= sysInfo.unlockJiangliLevel && levelId >= sysInfo.unlockJiangliLevelId;
            case "OnlineGift":
                return SingletonBehaviour<HttpWrapper>.instance.ShowOnlineGift();
            case "MonthCardGift":
                return SingletonBehaviour<HttpWrapper>.instance.ShowMonthCardGift();
            case "LifeTimeCardgift":
                return SingletonBehaviour<HttpWrapper>.instance.ShowLifeTimeCardGift();
            case "login":
                return info.Level >= sysInfo.otherLevel;
            case "buyGiftBtn":
                return SingletonBehaviour<HttpWrapper>.instance.ShowBuyGift;
        }
        return true;
    }

    /// <summary>
    /// The lower top-right list depends only on activity availability from HttpWrapper, not on
    /// level.
    /// </summary>
    bool topRightBelowEnableFunc(string btnName)
    {
        switch(btnName)
        {
            case "JuBaoPen":
                return SingletonBehaviour<HttpWrapper>.instance.ShowJuBaoPenActivity;
            case "BigMillionaire":
                return SingletonBehaviour<HttpWrapper>.instance.ShowDiceActivity;
            case "dailypayBtn":
                return SingletonBehaviour<HttpWrapper>.instance.ShowDailyPayGift();
            case "PaygiftBtn":
                return SingletonBehaviour<HttpWrapper>.instance.ShowPayGift();
            case "Roulette":
                return SingletonBehaviour<HttpWrapper>.instance.ShowRouletteActivity;
            case "LimitWuJiang":
                return SingletonBehaviour<HttpWrapper>.instance.ShowLimitWuJiangActivity;
        }
        return true;
    }

    /// <summary>
    /// Starts the effect only if it is not already running, so repeated unlock passes do not
    /// restart it.
    /// </summary>
    void ShowFx(bool show, UI3DFX fx)
    {
        if(show)
        {
            if(!fx.IsPlaying)
            {
                fx.Play();
            }
        }
        else
        {
            fx.Stop();
        }
    }

    /// <summary>
    /// Recomputes which buttons each list shows. It clears the four done flags, snapshots player
    /// data, blocks input until all lists finish, and enables the lower top-right list at once. The
    /// other lists run in doUnlockAction, either immediately or, when a bottom list has a new
    /// unlock, after both bottom lists slide back in.
    /// </summary>
    void DoUnlock()
    {
        bottomEnable = false;
        rightEnable = false;
        topRightEnable = false;
        topRightBelowEnable = false;
        info = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo;
        sysInfo = SingletonBehaviour<HttpWrapper>.instance.SysInfo;
        levelId = SingletonBehaviour<HttpWrapper>.instance.CurrentLevelId;
        StartCoroutine(DoWhenUnlock());
        Action doUnlockAction = delegate
        {
            bottomList.ForeachEnable(bottomEnableFunc, delegate
            {
                // If the lists were slid out, they are slid out again at once after enabling, so a
                // refresh keeps the collapsed state.
                if(shrinked)
                {
                    bottomList.DirectSlideOut(null);
                }
                bottomEnable = true;
            });
            bottomRightList.ForeachEnable(bottomRightEnableFunc, delegate
            {
                if(shrinked)
                {
                    bottomRightList.DirectSlideOut(null);
                }
                rightEnable = true;
            });

            // The free power entry shows only when that tier is unlocked and HttpWrapper offers
            // free power; its effect stops when the entry is hidden for that reason.
            if(info.Level >= sysInfo.otherLevel && levelId >= sysInfo.otherLevelId)
            {
                if(FreePowerHint())
                {
                    freePowerObj.SetActive(true);
                    if(!freePowerFx.IsPlaying)
                    {
                        freePowerFx.Play();
                    }
                }
                else
                {
                    freePowerObj.SetActive(false);
                    freePowerFx.Stop();
                }
            }
            else
            {
                freePowerObj.SetActive(false);
            }
            topRightList.ForeachEnable(topRightEnableFunc, () =>
            {
                topRightEnable = true;

                if(!goalTaskFx.IsPlaying)
                {
                    goalTaskFx.Play();
                }
                BindOnlineGift();

                if(monthCardGiftFx.gameObject.activeSelf && !monthCardGiftFx.IsPlaying)
                {
                    monthCardGiftFx.Play();
                }

                if(lifeTimeCardGiftFx.gameObject.activeSelf && !lifeTimeCardGiftFx.IsPlaying)
                {
                    lifeTimeCardGiftFx.Play();
                }

                ShowFx(SingletonBehaviour<HttpWrapper>.instance.ShowRouletteActivity, rouletteFx);
                ShowFx(SingletonBehaviour<HttpWrapper>.instance.ShowLimitWuJiangActivity, limitWuJiangFx);

            });

            // Requires a positive threshold, so an unlock level of 0 keeps the entry hidden.
            if(info.Level >= sysInfo.unlockExclusiveForgeLevel && sysInfo.unlockExclusiveForgeLevel >0)
            {
                exclusiveObj.SetActive(true);
            }
            else
            {
                exclusiveObj.SetActive(false);
            }
        };
        topRightListbelow.ForeachEnable(topRightBelowEnableFunc, () =>
        {
            topRightBelowEnable = true;
            ShowFx(SingletonBehaviour<HttpWrapper>.instance.ShowDiceActivity, diceFx);
            ShowFx(SingletonBehaviour<HttpWrapper>.instance.ShowJuBaoPenActivity, jubaopenFX);
            ShowFx(SingletonBehaviour<HttpWrapper>.instance.ShowBuyGift, buyGiftFx);
            ShowFx(SingletonBehaviour<HttpWrapper>.instance.ShowDailyPayGift(), dailyPayFx);
            ShowFx(SingletonBehaviour<HttpWrapper>.instance.ShowPayGift(), payGiftFx);
        }, false);
        
        // A newly unlocked bottom button forces the lists open so the player sees it; shrinked is
        // cleared before the enabling pass.
        if(bottomList.hasNewUnlock(bottomEnableFunc) || bottomRightList.hasNewUnlock(bottomRightEnableFunc))
        {
            bottomRightList.DirectSlideIn(null);
            bottomList.DirectSlideIn(() =>
            {
                shrinked = false;
                doUnlockAction();
            });
        }
        else
        {
            doUnlockAction();
        }

    }

    /// <summary>
    /// Updates the online gift label only while it is visible. With time left, the effect stops and
    /// the countdown coroutine runs; when ready, the label shows "onlinegift" and the effect plays;
    /// once all gifts are taken, the label resets and the effect stops.
    /// </summary>
    void BindOnlineGift()
    {
        OnlineGiftResp onlineGiftResp = SingletonBehaviour<HttpWrapper>.instance.GetOnlineGift();
        if(onlineGiftTime.gameObject.activeInHierarchy)
        {
            if(!onlineGiftResp.allRecieved)
            {
                if(onlineGiftResp.nextTime > 0)
                {
                    onlineGiftFx.Stop();
                    StartCoroutine("ShowOnlineGiftTime");
                }
                else
                {
                    onlineGiftTime.text = Localization.instance.Get("onlinegift");
                    if(!onlineGiftFx.IsPlaying)
                    {
                        onlineGiftFx.Play(null);
                    }
                }
            }
            else
            {
                onlineGiftTime.text = Localization.instance.Get("onlinegift");
                onlineGiftFx.Stop();
            }
        }
    }

    /// <summary>
    /// Shows at most one startup popup per call: the huodong window, or else the limited wuJiang
    /// window. Without either, it finishes init and runs doChangeWindow. Only that last branch
    /// clears isIniting, and every branch enables model selection.
    /// </summary>
    public void doInit()
    {
        Action onUpdate = UpdatePlayer;
        if(SingletonBehaviour<HttpWrapper>.instance.ShowMainHuoDong && ShowHuoDongFlag)
        {
            ShowWindow(this.gameObject, "ui_win_huodong", new object[] { onUpdate }, true);
            ShowHuoDongFlag = false;
            canSelectWuJiang = true;
        }
        else
        {
            if(SingletonBehaviour<HttpWrapper>.instance.ShowMainWuJiang && ShowMainWuJiangFlag)
            {
                hasShowWindow = true;
                ShowWindow(this.gameObject, "ui_win_showlimitwujiang", new object[] { SingletonBehaviour<HttpWrapper>.instance.ShowMainWuJiangName, SingletonBehaviour<HttpWrapper>.instance.ShowMainWuJiangType }, false);
                ShowMainWuJiangFlag = false;
                canSelectWuJiang = true;
            }
            else
            {
                hasShowWindow = true;
                isIniting = false;
                doChangeWindow();
                canSelectWuJiang = true;
            }
        }
    }

    /// <summary>
    /// Fills the header and hints, then finishes init. onFinished is null on reload paths, so the
    /// layer split between the UI and the background panel happens only on first show. If the
    /// player owns fewer than two wuJiangs, the FirstMainDialog debate runs first with formation
    /// member 0, which requires a non-empty formation.
    /// </summary>
    void DoInit(Action onFinished)
    {
        InitPlayerInfo(resp.playerInfo);
        LoadHint();
        if(onFinished != null)
        {
            onFinished();
            LocalUtils.Utils.SetLayer(this.gameObject, LayerManager.Before3DUILayer);
            LocalUtils.Utils.SetLayer(backgroundPanel.gameObject, LayerManager.After3DUILayer);
        }
        canSelectWuJiang = false;

        if(SingletonBehaviour<HttpWrapper>.instance.GetAllWuJiangs().Count >= 2)
        {
            doInit();
        }
        else
        {
            SingletonBehaviour<UIDialog>.instance.Debate(FirstMainDialogKey, null, () =>
            {
                doInit();
            }, resp.formation.wuJiangs[0], false);
        }
    }

    /// <summary>
    /// Polls every second for the limit boss response taken at start and shows the button and boss
    /// effect while TimesUp is true. It runs until stopped by name in DeActive.
    /// </summary>
    IEnumerator LimitBossTime()
    {
        LimitBossResp limitBossResp = SingletonBehaviour<HttpWrapper>.instance.GetLimitBossResp();
        while(true)
        {
            if(limitBossResp.TimesUp)
            {
                limitBossBtn.SetActive(true);
                if(!limitBossFx.IsPlaying)
                {
                    limitBossFx.Play(LimitBossTbl.getFxName(limitBossResp.bossName));
                }
            }
            else
            {
                limitBossBtn.SetActive(false);
                limitBossFx.Stop();
            }
            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// Polls every second and shows the secret store entry while SecretStoreTimesUp holds. It runs
    /// until DeActive.
    /// </summary>
    IEnumerator ShowSecretStore()
    {
        while(true)
        {
            if(SingletonBehaviour<HttpWrapper>.instance.SecretStoreTimesUp)
            {
                secretStoreObj.SetActive(true);
            }
            else
            {
                secretStoreObj.SetActive(false);
            }
            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// Refreshes the countdown every second as minutes and seconds from nextTime in milliseconds;
    /// for example 125000 ms gives "02:05". It ends when the label is hidden or the time runs out,
    /// showing the ready text and effect in the second case.
    /// </summary>
    IEnumerator ShowOnlineGiftTime()
    {
        OnlineGiftResp onlineGiftResp;
        TimeSpan nextTime;
        int minute;
        int second;
        while(true)
        {
            onlineGiftResp = SingletonBehaviour<HttpWrapper>.instance.GetOnlineGift();
            if(onlineGiftResp.nextTime > 0 && onlineGiftTime.gameObject.activeInHierarchy)
            {
                nextTime = TimeSpan.FromMilliseconds(onlineGiftResp.nextTime);
                minute = nextTime.Minutes;
                second = nextTime.Seconds;
                onlineGiftTime.text = string.Format("{0}:{1}", CompleteZero(minute), CompleteZero(second));
            }
            else
            {
                if(onlineGiftResp.nextTime <= 0)
                {
                    onlineGiftTime.text = Localization.instance.Get(Localization.onlinegift);
                    if(!onlineGiftFx.IsPlaying)
                    {
                        onlineGiftFx.Play(null);
                    }
                }
                break;
            }
            yield return new WaitForSeconds(1);
        }
    }
    /// <summary>
    /// Pads to two digits: 7 becomes "07" and 12 stays "12".
    /// </summary>
    string CompleteZero(int num)
    {
        if(num < 10)
        {
            return ("0" + num);
        }
        else
        {
            return string.Empty + num;
        }

    }
    string SceneName
    {
        get
        {
            return "dljm";
        }
    }
    /// <summary>
    /// Resets dialog and selection state, starts caching the left and right bubble prefabs with
    /// three warm instances each, and requests main data. On failure with no earlier resp, DoInit
    /// never runs and onFinished is never called.
    /// </summary>
    protected override void DoInitShow(object[] pars, Action onFinished)
    {
        dialogObj.SetActive(false);
        zhangfeiStretch.SetActive(false);
        canSelectWuJiang = false;
        isIniting = true;
        hasShowWindow = false;
        backgroundfx.Play();

        ObjectCache cache = SingletonBehaviour<ObjectCache>.instance;
        List<string> assets = new List<string>();
        AddAsset(assets, "ui_item_maindialogleft");
        AddAsset(assets, "ui_item_maindialogright");
        AddAsset(assets, "ui_item_mainchat");
        cache.CacheAssets(false, groupName, null, () =>
        {
            cache.WarmupGameObject("ui_item_maindialogleft", 3);
            cache.WarmupGameObject("ui_item_maindialogright", 3);
        }, assets.ToArray());
        SingletonBehaviour<HttpWrapper>.instance.LoadMain((MainPBResponse resp) =>
        {
            addBtn.gameObject.SetActive(false);
            if(!hasLogin)
            {
                var gen = SingletonBehaviour<GenSDKHelper>.instance;
                var http = SingletonBehaviour<HttpWrapper>.instance;
                // Reports entering the game and the current level to the SDK with the fresh
                // response's player fields.
                gen.enterGame(http.serverDbName, http.serverName, resp.playerInfo.playerId, resp.playerInfo.nickName, resp.playerInfo.Level, resp.playerInfo.VipLevel);
                gen.levelUp(http.serverDbName, http.serverName, resp.playerInfo.playerId, resp.playerInfo.nickName, resp.playerInfo.Level, resp.playerInfo.VipLevel);
            }

            this.resp = resp;
            DoInit(onFinished);

        }, () =>
        {
            if(this.resp != null)
            {
                DoInit(onFinished);
            }
        });
    }

    protected override void DoShowUI()
    {
        base.DoShowUI();
        chongzhiBackFx.Play();
    }

    protected override void DoShow3D()
    {
        ShowWuJiangs();
    }

    /// <summary>
    /// Turns off the 3D camera and moves every model under the root into the pool, or destroys them
    /// when memory saving is on.
    /// </summary>
    public override void doHide()
    {
        base.doHide();
        cfwCam.SetActive(false);
        Recycle();
    }

    /// <summary>
    /// The camera is re-enabled before the base unhide, and the models are rebuilt afterwards from
    /// the pool.
    /// </summary>
    public override void doUnhide()
    {
        cfwCam.SetActive(true);
        base.doUnhide();
        DoShow3D();
    }

    /// <summary>
    /// Destroys pooled models no longer in the formation first, so only current members can be
    /// reused.
    /// </summary>
    void ShowWuJiangs()
    {
        ClearUnbattledWuJiang();
        DoLoadWuJiangs();
    }

    GameObject cfwCam;
    /// <summary>
    /// Used as the projection camera for HUD name bubbles; it exists only between DoEnable and
    /// DeActive.
    /// </summary>
    UnityEngine.Camera main3DCamera;
    /// <summary>
    /// Empties the pool list, then detaches and hides every child of the shared 3D root, not only
    /// "wujiang_" models. With NeedSaveMem the children are destroyed; otherwise they become the
    /// new pool for the next DoLoadWuJiangs.
    /// </summary>
    void Recycle()
    {
        wuJiangObjs.Clear();
        Transform parent = SingletonBehaviour<UI3DHelper>.instance.Root.transform;
        for(int i = parent.childCount - 1; i >= 0; i--)
        {
            Transform child = parent.GetChild(i);
            child.parent = null;
            LocalUtils.Utils.SetActiveSelf(child.gameObject, false);
            if(SingletonBehaviour<InitBehaviour>.instance.NeedSaveMem)
            {
                UnityEngine.Object.Destroy(child.gameObject);
            }
            else
            {
                wuJiangObjs.Add(child.gameObject);
            }
        }

    }

    /// <summary>
    /// Refetches main data and reruns DoInit without onFinished, so layers and the 3D scene are
    /// left as they are.
    /// </summary>
    public override void AfterReloadValue()
    {
        SingletonBehaviour<HttpWrapper>.instance.LoadMain((MainPBResponse resp) =>
        {
            this.resp = resp;
            DoInit(null);
        }, () =>
        {
            if(this.resp != null)
            {
                DoInit(null);
            }
        });

    }

    /// <summary>
    /// Tears down the 3D side: bubbles, animation locks, camera and picker are removed, models are
    /// recycled, and the long-lived timers and the player-info subscription stop.
    /// </summary>
    protected override void DeActive()
    {
        SingletonBehaviour<HUDTextManager>.instance.Clear();
        
        aniMap.Clear();
        UnityEngine.Object.Destroy(cfwCam);
        cfwCam = null;
        UnityEngine.Object.Destroy(objPicker);
        objPicker = null;
        Recycle();
        StopCoroutine("powerAdd");
        StopCoroutine("LimitBossTime");
        StopCoroutine("ShowSecretStore");

        MsgCenterT<int>.instance.Unsubscribe(134, PlayerInfoChanged);
    }

    IEnumerator DoEnableListen()
    {
        yield return null;//一帧以后
        enableListen = true;
    }
    ObjectPicker objPicker;
    /// <summary>
    /// Coroutines are started by name so that the matching StopCoroutine(string) calls in DoDisable
    /// and DeActive can stop them.
    /// </summary>
    protected override void DoEnable()
    {
        StartCoroutine(DoEnableListen());
        //贴图与关卡解锁
        DoUnlock();
        StartCoroutine("RandomSay");
        StartCoroutine("powerAdd");
        StartCoroutine("LimitBossTime");
        StartCoroutine("syncChatDetail");
        StartCoroutine("ShowSecretStore");
        if(MoveSysNotice)
        {
            MoveSysNotice = false;
            SingletonBehaviour<SysNoticeView>.instance.StartMove();
            SingletonBehaviour<CenterView>.instance.Show();
        }

        // Created once per activation. It clears only depth, so it draws over the UI camera's
        // output, and renders the Default, Body and Weapon layers. It sits at (0, 2.2, 6.9),
        // turned 180 degrees to face the origin where the models stand, pitched 7.5 degrees down.
        if(cfwCam == null)
        {
            cfwCam = new GameObject("cfwMainCam");
            main3DCamera = cfwCam.AddComponent<UnityEngine.Camera>();
            main3DCamera.clearFlags = UnityEngine.CameraClearFlags.Depth;
            main3DCamera.depth = 1;
            main3DCamera.cullingMask = 1 << LayerManager.Default | 1 << LayerManager.Body | 1 << LayerManager.Weapon;
            main3DCamera.fieldOfView = 32f;
            main3DCamera.nearClipPlane = 0.01f;
            main3DCamera.farClipPlane = 500f;
            main3DCamera.transform.localPosition = new UnityEngine.Vector3(0, 2.2f, 6.9f);
            main3DCamera.transform.localRotation = UnityEngine.Quaternion.Euler(7.5f, 180, 0);
            main3DCamera.rect = new UnityEngine.Rect(0, 0, 1, 1);
            main3DCamera.orthographic = false;
        }

        if(objPicker == null)
        {
            // Needs cfwCam and main3DCamera from the block above; LoadWuJiang and LoadZhangfei
            // register models with this picker.
            objPicker = ObjectPicker.Create(cfwCam, main3DCamera);
        }
        
        SingletonBehaviour<AudioManager>.instance.PlayBg("music_main", true, 2f, 1f);
        SingletonBehaviour<TopWindowContent>.instance.Hide();

        if(!chuzhengFX.IsPlaying)
        {
            chuzhengFX.Play();
        }

        // Paired with the Unsubscribe in DoDisable, so a legion restart message only reopens the
        // legion flow while the screen is enabled.
        MsgCenterT<int>.instance.Subscribe(WorkMsg.Notify_RestartLegion, RestartLegion);
    }

    /// <summary>
    /// Stops speech and chat sync and clears bubbles; fromDisable tells DoAfterChangeWindow to take
    /// the direct path on return.
    /// </summary>
    protected override void DoDisable()
    {
        enableListen = false;
        base.DoDisable();
        foreach(var k in showWuJiangs.Values) {
            SingletonBehaviour<HUDTextManager>.instance.ClearText(k);
        }
        StopCoroutine("RandomSay");
        StopCoroutine("syncChatDetail");
        fromDisable = true;

        MsgCenterT<int>.instance.Unsubscribe(WorkMsg.Notify_RestartLegion, RestartLegion);
    }

    void RestartLegion(object obj)
    {
        OnLegionClick(this.gameObject);
    }

    /// <summary>
    /// Requests new chat every 30 seconds. A result arriving after the chat rows became unusable is
    /// dropped; otherwise it is merged, sorted by time ascending, and a fresh display pass replaces
    /// any running one.
    /// </summary>
    IEnumerator syncChatDetail()
    {
        while(true)
        {
            SingletonBehaviour<HttpWrapper>.instance.syncMainChatInfo(initChat, (List<MainChatDetail> list) =>
            {
                initChat = false;
                if(CheckChatItems())
                {
                    if(list.Count > 0)
                    {
                        chatList.AddRange(list);
                    }
                    chatList.Sort(delegate (MainChatDetail x,MainChatDetail y)
                    {
                        return x.time.CompareTo(y.time);
                    });
                    StopCoroutine("syncChatFinished");
                    StartCoroutine("syncChatFinished");
                }
            }, null);
            yield return new WaitForSeconds(30);
        }
    }
    /// <summary>
    /// Fills each chat row from the front of chatList and removes what it shows; extra rows are
    /// blanked. Example: three pending lines and two rows show the two oldest and keep the third
    /// for the next sync. Each row needs at least two UILabels.
    /// </summary>
    IEnumerator syncChatFinished()
    {
        UILabel[] labels;
        MainChatDetail mainChatDetail;
        for(int i = 0; i < chatItems.Count; i++){
            labels = chatItems[i].GetComponentsInChildren<UILabel>();
            if(i < chatList.Count)
            {
                // Always index 0, because the previous entry was removed from the front.
                mainChatDetail = chatList[0];
                labels[0].text = mainChatDetail.sender + GameDefines.colon;
                labels[1].text = mainChatDetail.context;
                chatList.Remove(mainChatDetail);
            }
            else
            {
                labels[0].text = string.Empty;
                labels[1].text = string.Empty;
            }

        }
        yield return new WaitForSeconds(GameDefines.mainChatTimeDelta);
    }
    /// <summary>
    /// Uses Unity's overloaded null checks, so a destroyed screen or destroyed row counts as
    /// unusable.
    /// </summary>
    bool CheckChatItems()
    {
        if(this != null && this.gameObject != null && this.gameObject.activeInHierarchy && chatItems != null && chatItems.Count > 0)
        {
            for(int i = 0; i < chatItems.Count; i++)
            {
                if(chatItems[i] == null)
                {
                    return false;
                }
            }
            return true;
        }
        return false;
    }
    /// <summary>
    /// Every mainPanelSayTimeDelta it checks whether SayDeltaTime has passed since the last line
    /// and lets MainDialogManager pick a speaker from the shown names. The name list is snapshotted
    /// once, and rebuilt only while it is still empty.
    /// </summary>
    IEnumerator RandomSay()
    {
        MainDialogManager manager = SingletonScriptable<MainDialogManager>.instance;
        lastSayTime = UnityEngine.Time.realtimeSinceStartup;
        string[] keys = new string[0];
        while(true)
        {
            if(this == null || this.gameObject == null)
            {
                break;
            }
            if(keys.Length == 0)
            {
                List<string> _keys = new List<string>();
                foreach(string k in showWuJiangs.Keys)
                {
                    _keys.Add(k);
                }
                keys = _keys.ToArray();
            }
            if(UnityEngine.Time.realtimeSinceStartup - lastSayTime > SayDeltaTime)
            {
                lastSayTime = UnityEngine.Time.realtimeSinceStartup;
                string saying = manager.CheckSayWuJiang(keys);
                if(!string.IsNullOrEmpty(saying))
                {
                    Say(saying);
                }
            }
            yield return new WaitForSeconds(GameDefines.mainPanelSayTimeDelta);
        }
    }

    /// <summary>
    /// Most windows opened here receive UpdatePlayer so they can refresh the header and hints after
    /// changing player data.
    /// </summary>
    void OnMailClick(GameObject sender)
    {
        Action onUpdate = UpdatePlayer;
        ShowWindow(sender, "ui_win_mailmain", new object[] { onUpdate }, true);
    }
    void OnhailiangyuanbaoClick(GameObject sender)
    {
        ShowWindow(sender, "ui_win_huodongguide", null, true);
    }
    void OnLiaotianClick(GameObject sender)
    {
        Action onUpdate = UpdatePlayer;
        ShowWindow(sender, "ui_win_chat", new object[] { onUpdate }, true);
    }

    //主界面相应功能

    bool TaskHint()
    {
        return SingletonBehaviour<HttpWrapper>.instance.HasTask();
    }

    bool LoginRewardHint()
    {
        return SingletonBehaviour<HttpWrapper>.instance.HasLoginReward();
    }
    bool FreePowerHint()
    {
        return SingletonBehaviour<HttpWrapper>.instance.ShowFreePower();
    }

    bool JiangLiHint()
    {
        return SingletonBehaviour<HttpWrapper>.instance.HasJiangLi();
    }

    bool hasVipReward()
    {
        return SingletonBehaviour<HttpWrapper>.instance.hasUnRewardVipLevelGiftItem();
    }

    /// <summary>
    /// Refreshes the inherited hints plus this screen's four, then schedules the customer-service
    /// hint check now and every 180 seconds.
    /// </summary>
    protected override void LoadHint()
    {
        base.LoadHint();
        LoadHintItem(taskHint, TaskHint);
        LoadHintItem(dailyRewardHint, LoginRewardHint);
        LoadHintItem(jiangLiHint, JiangLiHint);
        LoadHintItem(vipHint, hasVipReward);
        //每3分钟判断一次是否显示客服
        InvokeRepeating("CheckIsShowServiceHint",0,180);
    }
    void CheckIsShowServiceHint()
    {
        _customerServiceHint.SetActive(SingletonBehaviour<GenSDKHelper>.instance.isShowServiceHint);
    }

    protected void OnJuBaoPenClick(GameObject sender)
    {
        Action onUpdate = UpdatePlayer;
        ShowWindow(sender, "ui_win_jubaopen", new object[] { onUpdate }, true);
    }

    protected void OnJiangLiClick(GameObject sender)
    {
        ChangeWindow(sender, "ui_win_jiangli", null, true);
    }

    protected void OnFormationClick(GameObject sender)
    {
        Formation oldFormation = SingletonBehaviour<HttpWrapper>.instance.BattleFormation;
        Action<object[]> addAction = ChangeFormation;
        string comfirmContent = Localization.instance.Get("sure");
        ShowWindow(this.gameObject, "ui_win_pveformation", new object[] { oldFormation, addAction, comfirmContent, null }, true);
    }

    /// <summary>
    /// Refreshes the header with count-up animation, the shared top window values, and all hints.
    /// </summary>
    void UpdatePlayer()
    {
        UpdatePlayerInfo(SingletonBehaviour<HttpWrapper>.instance.PlayerInfo);
        SingletonBehaviour<TopWindowContent>.instance.UpdateValueWithOutOther();
        LoadHint();
    }

    public void OnDailyTaskClick(GameObject sender)
    {
        Action onUpdate = UpdatePlayer;
        ShowWindow(sender, "ui_win_dailyTask", new object[]{ onUpdate}, true);
    }
    public void OnLoginClick(GameObject sender)
    {
        Action onUpdate = UpdatePlayer;
        ShowWindow(sender, "ui_win_sign", new object[]{ onUpdate}, true);
    }

    /// <summary>
    /// names[0] must be the List&lt;string&gt; of the new formation. On success it returns to this
    /// screen, reloads main data, reruns DoInit, and rebuilds the 3D row from a fresh pool so
    /// removed members are destroyed. On failure it only returns.
    /// </summary>
    void ChangeFormation(object[] names)
    {
        SingletonBehaviour<HttpWrapper>.instance.ChangeFormation((List<string>)names[0], delegate
        {
            ReturnBack(SingletonBehaviour<UIController>.instance.uiManager.gameObject, delegate
            {
                SingletonBehaviour<HttpWrapper>.instance.LoadMain((MainPBResponse resp) =>
                {
                    this.resp = resp;

                    DoInit(null);
                    Recycle();
                    ClearUnbattledWuJiang();
                    DoLoadWuJiangs();

                }, () =>
                {
                    if(this.resp != null)
                    {
                        DoInit(null);
                    }
                });
            });
        }, delegate
        {
            ReturnBack(SingletonBehaviour<UIController>.instance.uiManager.gameObject, null);
        });
    }

    void OnstoreClick(GameObject sender)
    {
        TransTo(sender, "ui_win_store", new object[]
        {
            "yuanbao"
        }, true);
    }

    /// <summary>
    /// Plays the recharge effect, then follows the same payment path as the add-gold button.
    /// </summary>
    void OnvipClick(GameObject sender)
    {
        chongzhiFrontFx.Play();
        OnaddgoldClick(sender);
    }

    void OnvipRightClick(GameObject sender)
    {
        chongzhiFrontFx.Play();
        Action onUpdate = UpdatePlayer;
        ShowWindow(sender, "ui_win_pay", new object[] { onUpdate, true }, true);
    }

    void OnaddsilverClick(GameObject sender)
    {
        if(!CheckStatusHelper.CheckAddSilver())
        {
            return;
        }
        Action onUpdate = UpdatePlayer;
        ShowWindow(sender, "ui_win_buysilver", new object[] { onUpdate }, true);
    }

    void OnaddtiliClick(GameObject sender)
    {
        Action onUpdate = UpdatePlayer;
        ShowWindow(sender, "ui_win_buypower", new object[] { onUpdate }, true);
    }
    
    /// <summary>
    /// With third-party payment, the SDK pay call receives the server and player fields; otherwise
    /// the in-game pay window opens.
    /// </summary>
    public void OnaddgoldClick(GameObject sender)
    {
        if(SingletonBehaviour<GenSDKHelper>.instance.is3rdPay)
        {
            HttpWrapper http = SingletonBehaviour<HttpWrapper>.instance;
            SingletonBehaviour<GenSDKHelper>.instance.pay(
                http.serverDbName, 
                http.serverName, 
                http.PlayerInfo.playerId, 
                http.PlayerInfo.nickName, 
                http.PlayerInfo.Level, 
                http.PlayerInfo.VipLevel);
        }
        else
        {
            Action onUpdate = UpdatePlayer;
            ShowWindow(sender, "ui_win_pay", new object[] { onUpdate }, true);
        }
    }

    void OnFriendClick(GameObject sender)
    {
        ShowWindow(sender, "ui_win_friend", null, true);
    }

    void OnnicknameClick(GameObject sender)
    {
        Action onUpdate = UpdatePlayer;
        ShowWindow(sender, "ui_win_mainplayerinfo", new object[] { onUpdate }, true);
    }
    /// <summary>
    /// Opens one of two windows by freePowerType 1 or 2; other types do nothing, and a closed offer
    /// shows a floating message.
    /// </summary>
    void OnFreePowerClick(GameObject sender)
    {

        if(FreePowerHint())
        {
            int type = SingletonBehaviour<HttpWrapper>.instance.FreePowerInit.freePowerType;
            if(type == 1)
            {
                ChangeWindow(this.gameObject, "ui_win_eatwatermelon", null, true);
            }
            else if(type == 2)
            {
                ChangeWindow(this.gameObject, "ui_win_freepower", null, true);
            }
        }
        else
        {
            SingletonBehaviour<FloatView>.instance.Show(Localization.instance.Get("freepowernottimesup"), 2, 0.5f);
        }

    }

    /// <summary>
    /// Does nothing until the event time is up; below unlockMoWangLevel it only shows a message
    /// with the required level.
    /// </summary>
    void OnmowangClick(GameObject sender)
    {
        SysInfo sysInfo = SingletonBehaviour<HttpWrapper>.instance.SysInfo;
        MoWangResp mowangResp = SingletonBehaviour<HttpWrapper>.instance.GetMoWangResp();
        if(mowangResp.timesup)
        {
            if(SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.Level < sysInfo.unlockMoWangLevel)
            {
                SingletonBehaviour<FloatView>.instance.Show(string.Format(Localization.instance.Get("mowanghuodonglevel"), sysInfo.unlockMoWangLevel), 2, 0.5f);
            }
            else
            {
                ChangeWindow(this.gameObject, "ui_win_mowang", null, true);
            }
        }
    }

    void OnLimitBossClick(GameObject sender)
    {
        LimitBossResp limitBossResp = SingletonBehaviour<HttpWrapper>.instance.GetLimitBossResp();
        if(limitBossResp.TimesUp)
        {
            ChangeWindow(this.gameObject, "ui_win_limitboss", null, true);
        }
    }

    void OnRankClick(GameObject sender)
    {
        ShowWindow(sender, "ui_win_rank", new object[] { 5 }, true);
    }

    public void OngoaltaskClick(GameObject sender)
    {
        Action onUpdate = UpdatePlayer;
        ShowWindow(sender, "ui_win_goaltask", new object[] { onUpdate }, true);
    }

    /// <summary>
    /// ResetShow runs the callback once the loading view resets. Unity's overloaded null check
    /// detects a screen destroyed meanwhile, in which case the loading view is just hidden.
    /// </summary>
    void DoZhangFei(GameObject sender)
    {
        SingletonBehaviour<BattleLoading>.instance.ResetShow(delegate
        {
            //武将详情打开时间会较长，以至于战斗完成之后才再次打开武将详情，所以返回前做一次判断
            if(this != null && this.gameObject != null)
            {
                ChangeWindow(this.gameObject, "ui_win_pve", null, false, delegate
                {
                    TransTo(SingletonBehaviour<UIController>.instance.uiManager.gameObject, "ui_win_BattleTemp", new object[] { 3, false }, true);
                });
            }
            else
            {
                if(SingletonBehaviour<BattleLoading>.instance != null)
                    SingletonBehaviour<BattleLoading>.instance.Hide();
            }
        });
    }

    /// <summary>
    /// Toggles the bottom lists and starts the icon rotation. shrinked flips only in bottomList's
    /// completion callback, so ShrinkRotate still reads the old state when it starts.
    /// </summary>
    void OnShrinkClick(GameObject sender)
    {
        if(shrinked)
        {
            StartCoroutine(ShrinkRotate());
            bottomRightList.SlideIn(null);
            bottomList.SlideIn(() =>
            {
                shrinked = false;
                
            });
        }
        else
        {
            StartCoroutine(ShrinkRotate());
            bottomRightList.SlideOut(null);
            bottomList.SlideOut(() =>
            {
                shrinked = true;
            });
        }
    }

    /// <summary>
    /// Rotates the shrink icon over the list slide time, from 0 to 90 degrees when opening and from
    /// 90 to 0 when collapsing. Example: slideTime 0.3 turns at 300 degrees per second. The end
    /// angle is set exactly after the loop.
    /// </summary>
    IEnumerator ShrinkRotate()
    {
        float duration = bottomRightList.slideTime;
        float startTime = UnityEngine.Time.realtimeSinceStartup;
        float w = 0;
        float start = 0;
        float finish = 0;
        if(shrinked)
        {
            w = 90f / duration;
            start = 0;
            finish = 90f;
        }
        else
        {
            w = -90f / duration;
            start = 90f;
            finish = 0;
        }
        while(UnityEngine.Time.realtimeSinceStartup - startTime < duration)
        {
            float deltaTime = UnityEngine.Time.realtimeSinceStartup - startTime;
            shrinkObj.transform.localRotation = UnityEngine.Quaternion.Euler(0, 0, start + w * deltaTime);
            yield return null;
        }
        shrinkObj.transform.localRotation = UnityEngine.Quaternion.Euler(0, 0, finish);
    }

    void OnonlinegiftClick(GameObject sender)
    {
        Action onUpdate = UpdatePlayer;
        ShowWindow(sender, "ui_win_onlinegift", new object[] { onUpdate }, true);
    }

    /// <summary>
    /// Asks the server for legion state and opens either the legion window with its info or the
    /// join window with the join data, each with UpdatePlayer.
    /// </summary>
    void OnLegionClick(GameObject sender)
    {
        ServerAccept sa = new ServerAccept();
        Action onUpdate = UpdatePlayer;
        SingletonBehaviour<HttpWrapper>.instance.HttpRequest<ServerAccept, InitLegionResp>("InitLegion", sa, (InitLegionResp resp) =>
        {
            if(resp.isLegion)
            {
                ShowWindow(this.gameObject, UIWindowNameDefines.legion, new object[] { resp.legionInfo, onUpdate }, true);
            }
            else
            {
                ShowWindow(this.gameObject, UIWindowNameDefines.addLegion, new object[] { resp.addLegion, onUpdate }, true);
            }
        }, null, true, true, true, true);
    }

    public void OnmonthcardgiftClick(GameObject sender)
    {
        Action onUpdate = UpdatePlayer;
        ShowWindow(sender, "ui_win_monthcardgift", new object[] { onUpdate }, true);
    }

    public void OnlifetimecardgiftClick(GameObject sender)
    {
        Action onUpdate = UpdatePlayer;
        ShowWindow(sender, "ui_win_lifetimecardgift", new object[] { onUpdate }, true);
    }

    /// <summary>
    /// Activity buttons check availability again on click, since the list may have been built
    /// before the activity ended.
    /// </summary>
    public void OnRouletteClick(GameObject sender)
    {
        if(SingletonBehaviour<HttpWrapper>.instance.ShowRouletteActivity)
        {
            ShowWindow(sender, "ui_win_roulette", null, true);
        }
        else
        {
            SingletonBehaviour<FloatView>.instance.Show(Localization.instance.Get("huodongjieshu"), 2, 0.5f);
        }
    }

    public void OnLimitWuJiangClick(GameObject sender)
    {
        if(SingletonBehaviour<HttpWrapper>.instance.ShowLimitWuJiangActivity)
        {
            ChangeWindow(sender, "ui_win_limitwujiang", null, true);
        }
        else
        {
            SingletonBehaviour<FloatView>.instance.Show(Localization.instance.Get("huodongjieshu"), 2, 0.5f);
        }
    }

    void OnSecretStoreClick(GameObject sender)
    {
        TransTo(sender, "ui_win_store", new object[] { "shenmi" }, true);
    }

    void OnBigMillionaireClick(GameObject sender)
    {
        ShowWindow(sender, "ui_win_bigMillionaire", null, true);
    }

    /// <summary>
    /// Opens the limited wuJiang window directly, regardless of ShowMainWuJiangFlag.
    /// </summary>
    void OnFirstPayGiftClick(GameObject sender)
    {
        ShowWindow(this.gameObject, "ui_win_showlimitwujiang", new object[]
        {
            SingletonBehaviour<HttpWrapper>.instance.ShowMainWuJiangName,
            SingletonBehaviour<HttpWrapper>.instance.ShowMainWuJiangType,
        }, false);
    }

    void OnBuyGiftBtnClick(GameObject sender)
    {
        if(SingletonBehaviour<HttpWrapper>.instance.ShowBuyGift)
        {
            ShowWindow(sender, "ui_win_buygift", null, true);
        }
        else
        {
            SingletonBehaviour<FloatView>.instance.Show(Localization.instance.Get("todaynoGift"), 2, 0.5f);
        }
    }

    void OnDailyPayBtnClick(GameObject sender)
    {
        if(SingletonBehaviour<HttpWrapper>.instance.ShowDailyPayGift())
        {
            Action onUpdate = UpdatePlayer;
            ShowWindow(sender, "ui_win_dailypayjl", new object[] { onUpdate }, true);
        }
        else
        {
            SingletonBehaviour<FloatView>.instance.Show(Localization.instance.Get("dailypayend"), 2, 0.5f);
        }
    }

    void OnDailyConsumeBtnClick(GameObject sender)
    {
        if(SingletonBehaviour<HttpWrapper>.instance.ShowSpendGoldGift())
        {
            Action onUpdate = UpdatePlayer;
            ShowWindow(sender, "ui_win_dailyconsumejl", new object[] { onUpdate }, true);
        }
        else
        {
            SingletonBehaviour<FloatView>.instance.Show(Localization.instance.Get("dailyconsumeend"), 2, 0.5f);
        }
    }

    /// <summary>
    /// Unlike the other pay buttons, an unavailable gift shows no message.
    /// </summary>
    void OnPaygiftBtnClick(GameObject sender)
    {
        if(SingletonBehaviour<HttpWrapper>.instance.ShowPayGift())
        {
            Action onUpdate = UpdatePlayer;
            ShowWindow(sender, "ui_win_paygiftjl", new object[] { onUpdate }, true);
        }
    }
}
