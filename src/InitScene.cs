/*
 * Builds the runtime scene in stages. Init wires global delegates, adds manager components and
 * creates the first UI cameras. afterUpdate destroys and recreates the nodes that depend on loaded
 * resources, then adds battle, HUD and notice objects. Each of these two methods ends with an
 * ObjectCache.CacheAssets call for the "first" group, whose callback instantiates cached UI
 * objects and points SysDelegate and GlobalDelegate hooks at the new singletons. ClearStatus
 * destroys named objects, most of them made by afterUpdate, so a later afterUpdate does not create
 * duplicates. Order within each method matters because later steps read singletons that earlier
 * steps create.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class InitScene
{
    /// <summary>
    /// The Depth clear flag keeps the colour buffer, so this camera draws over cameras of lower
    /// depth. Both fieldOfView and orthographicSize are set, but only the one matching orthographic
    /// takes effect, so callers pass 0 for the other.
    /// </summary>
    GameObject createCamera(string name, int depth, int cullingMask, float view, float size, float near, float far, Vector3 position, Vector3 rotation, bool orthographic)
    {
        GameObject camGo = new GameObject(name);
        Camera cam = camGo.AddComponent<Camera>();
        cam.clearFlags = CameraClearFlags.Depth;
        cam.depth = depth;
        cam.cullingMask = cullingMask;
        cam.fieldOfView = view;
        cam.orthographicSize = size;
        cam.nearClipPlane = near;
        cam.farClipPlane = far;
        cam.transform.localPosition = position;
        cam.transform.localRotation = Quaternion.Euler(rotation);
        cam.orthographic = orthographic;
        return camGo;
    }

    /// <summary>
    /// The event receiver mask equals the culling mask, so UI events reach objects on the layers
    /// this camera draws. Depths used in this class stack BattleCam (-1) under After3DUICamera (1),
    /// HudTextCamera (4), Before3DUICamera (5) and SysNoticeCam (8).
    /// </summary>
    void createUICamera( string name, int depth, int cullingMask, float size, float near, float far, int layer)
    {
        GameObject go = createCamera(name, depth, cullingMask, 0f,  size, near, far, Vector3.zero, Vector3.zero, true);
        go.layer = layer;

        UICamera uiCam = go.AddComponent<UICamera>();
        uiCam.eventType = UICamera.EventType.UI;

        uiCam.eventReceiverMask = cullingMask;
        go.AddComponent<InitCamera>();
    }

    /// <summary>
    /// The orthographic size of 0 is unused because the camera is perspective. E is called right
    /// after AddComponent, so the component must be attached before that call.
    /// </summary>
    void createBattleCamera(string name, int depth, int cullingMask, float view, float near, float far, Vector3 position, Vector3 rotation)
    {
        GameObject go = createCamera(name, depth, cullingMask, view, 0f, near, far, position, rotation, false);
        go.AddComponent<BattleCamera>();
        SingletonBehaviour<BattleCamera>.instance.E();
    }

    // 从缓存创建界面对象并挂上对应脚本
    static void createCachedUI<T>(ObjectCache cache, string name) where T : Component
    {
        // The cast throws InvalidCastException if CreateObject returns something other than a
        // GameObject. Every call sits inside a CacheAssets callback whose name list includes the
        // same name.
        GameObject go = (GameObject)cache.CreateObject(name, false);
        go.SetActive(true);
        go.AddComponent<MyUIRoot>();
        go.AddComponent<T>();
    }

    // 一些资源只依赖于 gameObject (System Global) ，可以马上加载
    // 这里可以装载第二阶段初始化数据
    public void Init(GameObject gameObject)
    {
        // 资源加载委托的实现
        SysDelegate.loadResRoot      = SingletonBehaviour<ResourceManager>.instance.LoadResTable<ResTableContainer.ResRoot>;
        SysDelegate.wwwPost          = WWWAdapter.WWWPost;
        SysDelegate.wwwGet           = WWWAdapter.WWWGet;

        // All eleven UIDelegate hooks go to the same-named static methods of MarkChangedHelper,
        // before any UI object below is created.
        UIDelegate.CalcDepthOffset   = MarkChangedHelper.CalcDepthOffset;
        UIDelegate.CreatePanel       = MarkChangedHelper.CreatePanel;
        UIDelegate.Invalidate        = MarkChangedHelper.Invalidate;
        UIDelegate.LateUpdate        = MarkChangedHelper.LateUpdate;
        UIDelegate.MarkChanged       = MarkChangedHelper.MarkChanged;
        UIDelegate.MarkPanelChanged  = MarkChangedHelper.MarkPanelChanged;
        UIDelegate.RebuildMesh       = MarkChangedHelper.RebuildMesh;
        UIDelegate.ResetAnchor       = MarkChangedHelper.ResetAnchor;
        UIDelegate.ResetPanelDepth   = MarkChangedHelper.ResetPanelDepth;
        UIDelegate.Reshow            = MarkChangedHelper.Reshow;
        UIDelegate.Update            = MarkChangedHelper.Update;

        // 函数（C#方法）委托的实现
        GameObject sdkGo = new GameObject("sdk");
        // GenSDKHelper has to exist here because its singleton is read further down for setConfig,
        // Platform, calcSign, doInstall and is3rdPay.
        sdkGo.AddComponent<GenSDKHelper>();

        gameObject.AddComponent<InitBehaviour>();
        // ObjectCache is attached now because its singleton runs the CacheAssets call at the end
        // of this method.
        gameObject.AddComponent<ObjectCache>();
        gameObject.AddComponent<MsgCenter>();
        gameObject.AddComponent<ViewManager>();

        SingletonScriptable<PathManager>.Init();
        gameObject.AddComponent<AudioManager>();
        gameObject.AddComponent<FXManager>();

        # region Init sdk
        // The config is indexed directly, so a missing "zoneTag" or "LoginURL" key throws
        // KeyNotFoundException, and a non-string value throws InvalidCastException.
        Dictionary<string, object> config = SingletonBehaviour<ResourceManager>.instance.LoadConfig();
        SingletonBehaviour<GenSDKHelper>.instance.setConfig(config);

        HttpBehaviour httpBehaviour = gameObject.AddComponent<HttpBehaviour>();
        // For example, zoneTag "s1" with Platform "IOS" gives G the value "s1,ios".
        httpBehaviour.G = (string)config["zoneTag"] + "," + SingletonBehaviour<GenSDKHelper>.instance.Platform.ToLower();
        httpBehaviour.F = (string)config["LoginURL"];

        SysDelegate.calcSign = SingletonBehaviour<GenSDKHelper>.instance.calcSign;
        #endregion

        // 屏幕修正策略 .
        // 通常的策略，是根据指定进行缩放，为了让显示更美观。
        GameObject scaleNode = new GameObject("ScaleManager");
        ScaleManager scaleManager = scaleNode.AddComponent<ScaleManager>();
        // The design size is set before Init runs; the resulting Scale is read later through
        // GlobalDelegate.getPixelScale.
        scaleManager.DesignWidth = 1280f;
        scaleManager.DesignHeight = 720f;
        scaleManager.Init();

        // NGUI 渲染 3D 世界中的 UI .
        createUICamera("Before3DUICamera", 
                       5, 
                       LayerMask.GetMask("BeforeUILayer"), 
                       320f, 
                       -200f, 
                       200f,
                       LayerMask.NameToLayer("BeforeUILayer"));

        // The camera above draws at depth 5, over this one at depth 1. Both use orthographic size
        // 320 with clip planes from -200 to 200, so objects in front of or behind the origin are
        // drawn.
        createUICamera("After3DUICamera", 
                       1, 
                       LayerMask.GetMask("UILayer"), 
                       320f, 
                       -200f, 
                       200f,
                       LayerMask.NameToLayer("UILayer"));

        GameObject ui3DNode = new GameObject("UI3DRoot");
        ui3DNode.AddComponent<UI3DManager>();

        GameObject ui3DSceneCache = new GameObject("ui3DSceneCache");
        ui3DSceneCache.AddComponent<UI3dSceneCache>();

        GameObject ui3DHelpers = new GameObject("UI3DHelper");
        ui3DHelpers.AddComponent<UI3DHelper>();

        // HTTP GameObject 包装.
        GameObject httpWrapperNode = new GameObject("httpWrapper");
        httpWrapperNode.AddComponent<HttpWrapper>();

        // 安装率统计 Hook .
        SysDelegate.ReportInstall = SingletonBehaviour<GenSDKHelper>.instance.doInstall;

        // 第三方 PAY SDK 才 Hook OnPayBack 到这里 .
        if (SingletonBehaviour<GenSDKHelper>.instance.is3rdPay)
        {
            // This needs the HttpWrapper made just above; afterUpdate repeats the assignment when
            // it rebuilds that node.
            SingletonBehaviour<GenSDKHelper>.instance.onPaybackAction = SingletonBehaviour<HttpWrapper>.instance.onPayBack;
        }

        GameObject downloadNode = new GameObject("DownloadManager");
        downloadNode.AddComponent<DownloadManager>();

        ////////////////////////////////////////////////////////////////////////////////////////////////////////////
        // UI主流程控制器.
        // 主逻辑
        GameObject obj = new GameObject("root");
        obj.AddComponent<MyUIRoot>();

        UIController controller = obj.AddComponent<UIController>();
        // InitManager's singleton must already exist; if it is null, this line throws
        // NullReferenceException.
        controller.MainWindow = SingletonBehaviour<InitManager>.instance.mainWindow;

        ObjectCache cache = SingletonBehaviour<ObjectCache>.instance;
        // The callback first instantiates alertview, Loading and shadow. Only after that does it
        // bind delegates, because each binding needs the singleton that createCachedUI has just
        // created.
        cache.CacheAssets(false, "first", null, () =>
        {
            createCachedUI<AlertView>(cache, "alertview");
            createCachedUI<Loading>(cache, "Loading");
            createCachedUI<Shadow>(cache, "shadow");

            // Method-group bindings fix their target instance at assignment, so they must follow
            // the createCachedUI calls. afterUpdate rebinds them after it recreates the objects.
            SysDelegate.showAlertView = SingletonBehaviour<AlertView>.instance.ShowAlertView;
            SysDelegate.showLoading = SingletonBehaviour<Loading>.instance.ShowLoading;
            SysDelegate.hideLoading = SingletonBehaviour<Loading>.instance.HideLoading;
            SysDelegate.hideLoadAll = SingletonBehaviour<Loading>.instance.HideAll;
            SysDelegate.showLoadCollider = SingletonBehaviour<Loading>.instance.ShowCollider;
            SysDelegate.hideLoadCollider = SingletonBehaviour<Loading>.instance.HideCollider;
            SysDelegate.showShadow = SingletonBehaviour<Shadow>.instance.Show;
            SysDelegate.hideShadow = SingletonBehaviour<Shadow>.instance.Hide;
            SysDelegate.isLoadShow = SingletonBehaviour<Loading>.instance.isLoading;
            // hasTopWindow and hasNewGuide are lambdas that look up the singleton on every call.
            // Their result therefore changes once afterUpdate creates TopWindowContent and
            // NewGuideController.
            SysDelegate.hasTopWindow = () => SingletonBehaviour<TopWindowContent>.instance != null;
            SysDelegate.showWarning = SingletonBehaviour<AlertView>.instance.ShowWarning;
            SysDelegate.showBuyCountAlertView = SingletonBehaviour<AlertView>.instance.ShowBuyCountAlertView;
            SysDelegate.hasNewGuide = () => SingletonBehaviour<NewGuideController>.instance != null;
            SysDelegate.OnClick = SingletonBehaviour<UIController>.instance.OnClick;
            SysDelegate.OnDoubleClick = SingletonBehaviour<UIController>.instance.OnDoubleClick;
            SysDelegate.OnHover = SingletonBehaviour<UIController>.instance.OnHover;
            SysDelegate.OnInput = SingletonBehaviour<UIController>.instance.OnInput;
            SysDelegate.OnKey = SingletonBehaviour<UIController>.instance.OnKey;
            SysDelegate.OnLeave = SingletonBehaviour<UIController>.instance.OnLeave;
            SysDelegate.OnPress = SingletonBehaviour<UIController>.instance.OnPress;
            SysDelegate.OnRelease = SingletonBehaviour<UIController>.instance.OnRelease;
            SysDelegate.OnSelect = SingletonBehaviour<UIController>.instance.OnSelect;
            SysDelegate.OnSubmit = SingletonBehaviour<UIController>.instance.OnSubmit;
            SysDelegate.getLocalStr = LocalizationWrapper.getLocalStr;
            SysDelegate.playUISound = SingletonBehaviour<AudioManager>.instance.PlayUI;
            SysDelegate.playLocalFx = SingletonBehaviour<FXManager>.instance.A;
            SysDelegate.clearAtlas = SingletonBehaviour<AtlasManager>.instance.clear;
            SysDelegate.clearStarResource = StarHelper.ClearResource;
            SysDelegate.clearStatus = SingletonBehaviour<InitManager>.instance.ClearStatus;

            // getPixelScale reads ScaleManager.Scale at call time rather than capturing it now.
            GlobalDelegate.getPixelScale = () =>SingletonBehaviour<ScaleManager>.instance.Scale;
            GlobalDelegate.returnHome = SingletonBehaviour<UIController>.instance.ReturnHome;
        }
        , "alertview", "Loading", "shadow" );
    }

    // 清理状态（重新回到游戏时使用）
    public void ClearStatus(GameObject gameObject)
    {
        // afterUpdate later adds a fresh LevelBehaviour. Destroy takes effect at the end of the
        // frame, not immediately.
        LevelBehaviour bhv = gameObject.GetComponent<LevelBehaviour>();
        if (bhv != null)
        {
            GameObject.Destroy(bhv);
        }

        // 切换程序时要克制，避免相同真名 GameObject 被重复创建 .
    	List<string> list = new List<string>();

    	list.Add ("BattleCam");
    	list.Add ("HudTextCamera");
    	list.Add ("SysNoticeCam");
    	list.Add ("levelup");
    	list.Add ("HudTextRoot");
    	list.Add ("FightHUDInfo");
    	list.Add ("Dialog");
    	list.Add ("BattleLoading");
    	list.Add ("topwindow");
    	list.Add ("floatView");
    	list.Add ("sysnoticeview");
    	list.Add ("guide");
    	list.Add ("MainCam");
        list.Add("centerview");

        // These resets run while SysNoticeView and HttpWrapper still exist, and both pve counters
        // return to 0.
        SingletonBehaviour<SysNoticeView>.instance.EndMove();

        SingletonBehaviour<HttpWrapper>.instance.Clear();
        mainUIManager.clear();
        pveUIManager.currentDaGuan = 0;
        pveUIManager.currentXiaoGuan = 0;

        // GameObject.Find returns at most one active object per name; names with no match are
        // skipped.
        for (int i = 0; i < list.Count; i++)
        {
            GameObject go = GameObject.Find(list[i]);
            if (go != null)
            {
                GameObject.Destroy(go);
            }
        }

        // floatView, which hideFloatHint pointed at, is destroyed above; afterUpdate binds the
        // hook again.
        SysDelegate.hideFloatHint = null;
        LocalPlayerData.CurrentZoneName = string.Empty;
    }

    // 一些资源依赖于 SysDelegate (System Globals procedural delegates)
    // 这里可以装载第三阶段初始化数据
    public void afterUpdate(GameObject gameObject, bool updated, bool updateCode)
    {
        Component level = gameObject.GetComponent("LevelBehaviour");
        if (level != null)
        {
            GameObject.Destroy(level);
        }

        # region  同步更新的对象销毁机制
        // With updateCode, the two Init UI cameras, httpWrapper and UI3DHelper are destroyed, and
        // all four are rebuilt below under the same flag. With updated, alertview, Loading and
        // shadow are destroyed and then recreated in the cache callback. With both flags false,
        // nothing is destroyed here.
        List<string> list = new List<string>();
        if (updateCode)	// 运行中使用代码更新功能.（需要销毁一些依赖本地资源的代码节点，为资源切换做准备）
        {
            list.Add("Before3DUICamera");
            list.Add("After3DUICamera");
            list.Add("httpWrapper");
            list.Add("UI3DHelper");
        }

        if (updated)    // 运行中使用覆盖更新功能.（资源变动需要销毁一些依赖本地资源的代码节点，为配置表切换重新加载做准备）
        {
            list.Add("alertview");
            list.Add("Loading");
            list.Add("shadow");
        }

        for (int i = 0; i < list.Count; i++)
        {
            GameObject go = GameObject.Find(list[i]);
            if (go != null)
                GameObject.Destroy(go);
        }
        # endregion

        ObjectCache cache = SingletonBehaviour<ObjectCache>.instance;
        // Clearing the group before the closing CacheAssets call means that call requests the
        // "first" group's assets again. B and C run under the same condition.
        if (updated)
        {
            cache.ClearGroup("first", false);
        }

        if (updated)
        {
            ResTableContainer.B();
            ResTableContainer.C();
        }

        // getLocalStr is reassigned to the same method Init used.
        GlobalDelegate.loadFirstBattle = SingletonBehaviour<ResourceManager>.instance.LoadResTable<PBLevelInfo>;
        GlobalDelegate.loadShowSkillLevel = SingletonBehaviour<ResourceManager>.instance.LoadResTable<LevelInfo>;
        GlobalDelegate.loadWarriorDataDict = SingletonBehaviour<ResourceManager>.instance.LoadResTable<WarriorDataDict>;
        SysDelegate.getLocalStr = LocalizationWrapper.getLocalStr;

        gameObject.AddComponent<LevelBehaviour>();

        // BattleCam is perspective with a 60-degree field of view, clip planes from 0.3 to 1000,
        // and sits at (0, 1, -10) without rotation. Depth -1 puts it under every UI camera made
        // here. The mask ORs the named layers with 1, the bit for layer 0.
        createBattleCamera("BattleCam", 
                           -1, 
                           LayerMask.GetMask("Default", "TransparentFX", "Ignore Raycast", "Water", "Body", "Weapon", "SBody", "Body1",
                                             "Weapon1", "SWeapon", "Dialog3D", "Ground", "SDefault", "UI3DFX", "MainScene", "Occlusion") | 1, 
                           60f, 
                           0.3f, 
                           1000f, 
                           new Vector3(0f, 1f, -10f), 
                           Vector3.zero);

        // 飘字 UI Camera .
        createUICamera("HudTextCamera", 
                       4, 
                       LayerMask.GetMask("HudText"), 
                       320f, 
                       -100f, 
                       20f, 
                       LayerMask.NameToLayer("HudText"));

        // After HudTextCamera (depth 4, clip -100 to 20, HudText layer), the two UI cameras
        // destroyed under updateCode are recreated with the settings Init used.
        if (updateCode)
        {
            createUICamera("Before3DUICamera", 
                           5, 
                           LayerMask.GetMask("BeforeUILayer"), 
                           320f, 
                           -200f, 
                           200f,
                           LayerMask.NameToLayer("BeforeUILayer"));

            createUICamera("After3DUICamera", 
                           1, 
                           LayerMask.GetMask("UILayer"), 
                           320f, 
                           -200f, 
                           200f,
                           LayerMask.NameToLayer("UILayer"));
        }
        // At depth 8, SysNoticeCam is the highest camera in this class, so notices draw over all
        // other UI. It is created on every call, and ClearStatus removes it by name.
        createUICamera("SysNoticeCam", 
                       8, 
                       LayerMask.GetMask("SysNotice"), 
                       320f, 
                       -200f, 
                       200f,
                       LayerMask.NameToLayer("SysNotice"));

        if (updateCode)
        {
            // The onPayBack hook is set again because the HttpWrapper it was bound to was
            // destroyed above.
            GameObject ui3DHelpers = new GameObject("UI3DHelper");
            ui3DHelpers.AddComponent<UI3DHelper>();

            GameObject httpWrapperNode = new GameObject("httpWrapper");
            httpWrapperNode.AddComponent<HttpWrapper>();

            if (SingletonBehaviour<GenSDKHelper>.instance.is3rdPay)
            {
                SingletonBehaviour<GenSDKHelper>.instance.onPaybackAction = SingletonBehaviour<HttpWrapper>.instance.onPayBack;
            }
        }

        GameObject levelUpGo = new GameObject("levelup");
        levelUpGo.AddComponent<PlayerLevelUpBehaviour>();

        // The outer object holds MyUIRoot. Its two children on the HudText layer hold panels:
        // damage text at depth 1 draws above titles at depth 0.
        GameObject hudtextRoot = new GameObject("HudTextRoot");
        hudtextRoot.layer = LayerMask.NameToLayer("HudText");
        hudtextRoot.AddComponent<MyUIRoot>();

        // 伤血飘字
        GameObject hudTextGo = new GameObject("HudTextRoot");
        hudTextGo.layer = LayerMask.NameToLayer("HudText");
        hudTextGo.transform.parent = hudtextRoot.transform;

        UIPanel hudTextPanel = hudTextGo.AddComponent<UIPanel>();
        hudTextPanel.depth = 1;

        HUDTextManager hudTextManager = hudTextGo.AddComponent<HUDTextManager>();
        hudTextManager.prefabName = "ui_item_hudtext";

        // 头顶HUD
        GameObject hudTitleGo = new GameObject("HudTitleRoot");
        hudTitleGo.layer = LayerMask.NameToLayer("HudText");
        hudTitleGo.transform.parent = hudtextRoot.transform;

        UIPanel hudTitlePanel = hudTitleGo.AddComponent<UIPanel>();
        hudTitlePanel.depth = 0;

        HudTitleManager hudTitleManager = hudTitleGo.AddComponent<HudTitleManager>();
        hudTitleManager.prefabName = "ui_item_hudtitle";

        GameObject fightHourGo = new GameObject("FightHUDInfo");
        fightHourGo.AddComponent<FightHUDInfo>();

        // 将GlobalDelegate修改为方法的某些委托
        GlobalDelegate.showFightHUDText = SingletonBehaviour<FightHUDInfo>.instance.ShowText;
        // clearHudText finds HUDTextManager at call time; InitHudInfo runs only after
        // showFightHUDText is bound.
        SysDelegate.clearHudText = () => SingletonBehaviour<HUDTextManager>.instance.ClearText();
        SingletonBehaviour<FightHUDInfo>.instance.InitHudInfo();	// FightHUDInfo是fightHourGo下的脚本 - Unity GameObject


        ////////////////////////////////////////////////////////////////////////////////////////////////////////////
        // 第三次加载.
        cache.CacheAssets(false, "first", null, () =>
        {
            // 将缓存的GO绑定到具体的脚本中.
            createCachedUI<UIDialog>(cache, "Dialog");
            createCachedUI<BattleLoading>(cache, "BattleLoading");
            // These three are recreated only when updated, because only then were they destroyed.
            // Otherwise the Init objects remain and the bindings below point at them again.
            if (updated)
            {
                createCachedUI<AlertView>(cache, "alertview");
                createCachedUI<Loading>(cache, "Loading");
            }
            createCachedUI<TopWindowContent>(cache, "topwindow");
            // The guide object, and with it the changeWindow binding below, exists only when
            // HasNewGuide is true.
            if (SingletonBehaviour<GenSDKHelper>.instance.HasNewGuide)
            {
                createCachedUI<NewGuideController>(cache, "guide");
            }
            createCachedUI<FloatView>(cache, "floatView");
            if (updated)
            {
                createCachedUI<Shadow>(cache, "shadow");
            }
            createCachedUI<SysNoticeView>(cache, "sysnoticeview");
            createCachedUI<CenterView>(cache, "centerview");

            // These rebind the hooks Init set, now to the current instances, and add hooks for
            // TopWindowContent, BattleLoading and the BattleCamera created above.
            SysDelegate.showAlertView = SingletonBehaviour<AlertView>.instance.ShowAlertView;
            SysDelegate.showLoading = SingletonBehaviour<Loading>.instance.ShowLoading;

            SysDelegate.hideLoading = SingletonBehaviour<Loading>.instance.HideLoading;
            SysDelegate.hideLoadAll = SingletonBehaviour<Loading>.instance.HideAll;
            SysDelegate.showLoadCollider = SingletonBehaviour<Loading>.instance.ShowCollider;
            SysDelegate.hideLoadCollider = SingletonBehaviour<Loading>.instance.HideCollider;
            SysDelegate.isLoadShow = SingletonBehaviour<Loading>.instance.isLoading;

            SysDelegate.ShowTopWindowContent = SingletonBehaviour<TopWindowContent>.instance.Show;
            SysDelegate.HideTopWindow = SingletonBehaviour<TopWindowContent>.instance.Hide;
            SysDelegate.hasTopWindow = () => SingletonBehaviour<TopWindowContent>.instance != null;

            SysDelegate.onBattleLoading = SingletonBehaviour<BattleLoading>.instance.OnLoading;
            SysDelegate.hideBattleLoading = SingletonBehaviour<BattleLoading>.instance.Hide;
            SysDelegate.closeBattleCam = SingletonBehaviour<BattleCamera>.instance.E;

            SysDelegate.showShadow = SingletonBehaviour<Shadow>.instance.Show;
            SysDelegate.hideShadow = SingletonBehaviour<Shadow>.instance.Hide;
            SysDelegate.showWarning = SingletonBehaviour<AlertView>.instance.ShowWarning;
            SysDelegate.showBuyCountAlertView = SingletonBehaviour<AlertView>.instance.ShowBuyCountAlertView;
            SysDelegate.BindValue = SingletonBehaviour<TopWindowContent>.instance.BindValue;
            SysDelegate.hasNewGuide = () => SingletonBehaviour<NewGuideController>.instance != null;
            // playerId and serverDbName read the HttpWrapper singleton at call time, including one
            // rebuilt under updateCode.
            SysDelegate.playerId = () => (SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.playerId);
            SysDelegate.serverDbName = () => SingletonBehaviour<HttpWrapper>.instance.serverDbName;

            // When this is skipped, changeWindow keeps whatever value it already had.
            if (SingletonBehaviour<GenSDKHelper>.instance.HasNewGuide)
            {
                SysDelegate.changeWindow = SingletonBehaviour<NewGuideController>.instance.ChangeWindow;
            }

            // HUD - Hide Msg 
            SysDelegate.hideFloatHint = SingletonBehaviour<FloatView>.instance.Hide;

            // UIDialog was instantiated at the start of this callback.
            GlobalDelegate.debate = SingletonBehaviour<UIDialog>.instance.Debate;

            // 场景士兵动画播放委托(场景中心角色动画播放) .
            CoreDelegate.playSceneSoldierAni = PlaySceneSoldierAni.Play;
        }

        // 有界面关联的数据称之为第三批资源
        , "alertview", "Dialog", "Loading", "topwindow", "guide", "BattleLoading", "floatView", "shadow", "sysnoticeview", "centerview");
    }
}
