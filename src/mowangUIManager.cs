/*
 * Runs a boss selection screen over ids read from the "boss" table, where ids 0 and 1 are each
 * gated by player level. DoInitShow caches assets and builds one grid item per visible id.
 * DoShowUI then clicks the first item through a coroutine, which leads into OnBossItemClick. That
 * method fetches the matching response into xianrenResp or mowangResp, starts a one-second polling
 * coroutine, reloads the data, repaints through LoadValue and loads the 3D boss through ShowBoss.
 * Every handler switches on the shared currentId. A private camera is created on enable or unhide
 * and destroyed on hide or deactivate, and fights leave through the PVE_StartFight message
 * subscribed in DoEnable.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using LocalUtils;

public sealed class mowangUIManager : UIManager
{
    /// <summary>
    /// These public references are overwritten in InitOther from the container lists, so the
    /// container order decides which label or button each field ends up holding.
    /// </summary>
    public UILabel leaveCount;
    public UIButton fightBtn;
    public UIButton rankBtn;

    public UIButton attackBtn;
    public UIButton lifeBtn;
    public UILabel attackMoney;
    public UILabel lifeMoney;
    public UILabel attackLimit;
    public UILabel lifeLimit;
    public UILabel currentAttack;
    public UILabel currentLife;
    public UILabel battleTime;

    public UILabel titleLabel;
    public UILabel fightbtnLabel;


    public GameObject buffLayout;
    public GameObject currentAttackObj;
    public GameObject currentLifeObj;
    public GameObject background;
    public GameObject buffObj;
    public GameObject rewardbtnObj;
    public GameObject rewardtimeHitObj;
    public GameObject activityObj;
    public RecommendWuJiangView recommendWuJiangView;

    /// <summary>
    /// The scroll view, grid and centering helper all come from the pars[5] scroll object; the
    /// grid's children are the boss items created in DoInitShow.
    /// </summary>
    UIScrollView scrollView;
    MyUIGrid grid;
    MyUICenterOnChild onCenter;
    /// <summary>
    /// The first boss item created; doShowCenter clicks it so the screen opens with a selection.
    /// </summary>
    private GameObject first;

    /// <summary>
    /// Boss ids that passed the level checks in DoInitShow, kept in table order; one grid item
    /// exists per entry.
    /// </summary>
    private List<int> tabIds = new List<int>();
    /// <summary>
    /// Selected boss id, -1 until the first selection. Only 0 and 1 are acted on by the switches;
    /// any other id only changes the checked marks in OnBossItemClick.
    /// </summary>
    private int currentId = -1;

    /// <summary>
    /// Set only inside the updateResp callbacks, one per boss id; the polling coroutines and
    /// LoadValue read them.
    /// </summary>
    private MoWangResp mowangResp;
    private XianRenResp xianrenResp;

    protected override string groupName
    {
        get
        {
            return "mowang";
        }
    }
    /// <summary>
    /// Extra camera created by DoEnable or doUnhide and destroyed by doHide and DeActive; the null
    /// checks keep a second one from being created.
    /// </summary>
    GameObject cfwCam;
    Camera main3DCamera;

    protected override void InitOther()
    {
        resetTopWindow = true;
        // Controls are taken by index, so each index must match the order of the prefab's
        // containers; labels[1] is skipped.
        List<UILabel> labels = GetComponent<UILabelContainer>().labels;
        List<GameObject> pars = GetComponent<GameObjectContainer>().pars;
        List<UIButton> buttons = GetComponent<UIButtonContainer>().buttons;

        this.leaveCount = labels[0];
        this.fightBtn = buttons[0];
        this.rankBtn = buttons[1];
        this.attackBtn = buttons[2];
        this.lifeBtn = buttons[3];
        this.attackMoney = labels[2];
        this.lifeMoney = labels[3];
        this.attackLimit = labels[4];
        this.lifeLimit = labels[5];
        this.currentAttack = labels[6];
        this.currentLife = labels[7];
        this.battleTime = labels[8];
        this.titleLabel = labels[9];
        this.fightbtnLabel = labels[10];

        buffLayout = pars[0];
        currentAttackObj = pars[1];
        currentLifeObj = pars[2];
        // The recommendation view is added to pars[3] at runtime; LoadValue binds it to "xianren"
        // or "mowang" to match the selected boss.
        recommendWuJiangView = pars[3].AddComponent<RecommendWuJiangView>();
        background = pars[4];
        GameObject scroll = pars[5];
        scrollView = scroll.GetComponent<UIScrollView>();
        grid = scroll.transform.FindChild("Grid").GetComponent<MyUIGrid>();
        onCenter = scroll.transform.FindChild("Grid").GetComponent<MyUICenterOnChild>();
        // Clicking the centered item routes into doBossItemClick, which reads the boss id stored
        // on that item.
        onCenter.onClickCenter = new Action<GameObject>(doBossItemClick);
        buffObj = pars[6];
        rewardbtnObj = pars[7];
        rewardtimeHitObj = pars[8];
        activityObj = pars[9];

        // First UI3DFX of the container; it is played on show, enable and unhide, and stopped on
        // hide and disable.
        fx = GetComponent<UI3DFxContainer>().ui3dFx[0];
    }


    /// <summary>
    /// Maps a clicked grid item to its boss id; the item needs the BossItemProp that DoInitShow
    /// adds.
    /// </summary>
    public void doBossItemClick(GameObject obj)
    {
        BossItemProp bi = obj.GetComponent<BossItemProp>();
        OnBossItemClick(bi.Value);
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
    /// Caches the group's assets plus the rule and boss-item resources, then builds the tab list
    /// and grid inside the callback. onFinished is called only from that callback, so it runs after
    /// the grid items exist.
    /// </summary>
    protected override void DoInitShow(object[] pars, Action onFinished)
    {
        List<string> resourceNames = new List<string> { "ui_win_rule", "ui_item_boss" };
        SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, () =>
        {
            PlayerInfo info = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo;
            SysInfo sysInfo = SingletonBehaviour<HttpWrapper>.instance.SysInfo;
            int bossId = SingletonBehaviour<HttpWrapper>.instance.CurrentLevelId;
            // Ids come from the "id" column of the boss table as strings; int.Parse throws on a
            // cell that is not a number.
            int[] data = WPUtils.ConvertAll<string, int>(
                ResTableContainer.Instance("boss").GetCol("id"), (id) => int.Parse(id));
            tabIds.Clear();
            foreach (int id in data)
            {
                bool show = true;
                // Id 0 needs unlockXianRenLevel and id 1 needs unlockMoWangLevel; any other id is
                // always shown. Example: at player level 20 with unlockXianRenLevel 15 and
                // unlockMoWangLevel 30, tabIds becomes [0].
                switch (id)
                {
                    case 0:
                        if (info.Level < sysInfo.unlockXianRenLevel)
                        {
                            show = false;
                        }
                        break;
                    case 1:
                        if (info.Level < sysInfo.unlockMoWangLevel)
                        {
                            show = false;
                        }
                        break;
                }
                if (show)
                {
                    tabIds.Add(id);
                }
            }
            for (int i = 0; i < tabIds.Count; i++)
            {
                // Each item is parented to the grid and given click-to-center, drag forwarding to
                // the scroll view, and its boss id.
                GameObject go = SingletonBehaviour<ObjectCache>.instance.CreateObject("ui_item_boss", false) as GameObject;
                go.MakeParent(grid.gameObject, true);
                MyUICenterOnClick onClick = go.AddComponent<MyUICenterOnClick>();
                UIDragScrollView drag = go.AddComponent<UIDragScrollView>();
                drag.scrollView = scrollView;
                BossItemProp bi = go.AddComponent<BossItemProp>();
                go.SetActive(true);
                bi.Value = tabIds[i];
                // Remembered so doShowCenter can select it once the UI is shown.
                if (i == 0)
                {
                    first = go;
                }
            }
            HuoDongBottomView.Show(gameObject.GetComponentInChildren<UIPanel>().gameObject, EHuoDongType.MoWang);
            onFinished();
            background.SetLayer(LayerManager.After3DUILayer);
        }, resourceNames.ToArray());
    }

    /// <summary>
    /// Handles a boss selection. UpdateValue runs first, so the labels refresh even when the same
    /// id is clicked again; the early return then skips the re-fetch, timer restart and model
    /// reload.
    /// </summary>
    public void OnBossItemClick(int id)
    {
        UpdateValue();
        if (currentId == id) return;

        // Marks only the grid item that has this id as checked and clears all the others.
        for (int i = 0; i < grid.transform.childCount; i++)
        {
            GameObject obj0 = grid.transform.GetChild(i).gameObject;
            BossItemProp bi0 = obj0.GetComponent<BossItemProp>();
            if (bi0.Value == id)
            {
                bi0.Checked = true;
            }
            else
            {
                bi0.Checked = false;
            }
        }

        // Both cases follow the same order. StopAllCoroutines ends the previous polling loop
        // before the new one starts, so only one timer runs. The rule dialog is then shown, the
        // data reloaded and the boss model redrawn.
        switch (id)
        {
            case 0:
                currentId = 0;
                updateResp(currentId);
                StopAllCoroutines();
                StartCoroutine(XianRenTime());
                RuleDialogView.ShowRuleDialogView(gameObject, ERuleDialogType.XianRen);
                ReloadValue();
                UpdateValue();
                ShowBoss();
                break;
            case 1:
                currentId = 1;
                updateResp(currentId);
                StopAllCoroutines();
                StartCoroutine(MoWangTime());
                RuleDialogView.ShowRuleDialogView(gameObject, ERuleDialogType.MoWang);
                ReloadValue();
                UpdateValue();
                ShowBoss();
                break;
        }
    }

    /// <summary>
    /// Requests the initial response for the id; the field is assigned only when the callback fires
    /// and keeps its previous value until then.
    /// </summary>
    private void updateResp(int id)
    {
        switch (id)
        {
            case 1:
                SingletonBehaviour<HttpWrapper>.instance.InitMoWangResp((resp) => { mowangResp = resp; }, null);
                break;
            case 0:
                SingletonBehaviour<HttpWrapper>.instance.InitXianRenResp((resp) => { xianrenResp = resp; }, null);
                break;
        }
    }

    public override void AfterReloadValue()
    {
        ReloadValue();
    }

    /// <summary>
    /// Reloads the selected boss's response and then repaints. The callback ignores resp, so
    /// LoadValue reads whatever xianrenResp or mowangResp currently hold.
    /// </summary>
    void ReloadValue()
    {
        switch (currentId)
        {
            case 0:
                SingletonBehaviour<HttpWrapper>.instance.LoadXianRenResp((resp) =>
                {
                    LoadValue();
                }, null);
                break;
            case 1:
                SingletonBehaviour<HttpWrapper>.instance.LoadMoWangResp((resp) =>
                {
                    LoadValue();
                }, null);
                break;
        }
    }

    /// <summary>
    /// Checks once per second: the fight button is enabled only while timesup is true and at least
    /// one attempt remains. It loops until StopAllCoroutines ends it.
    /// </summary>
    IEnumerator XianRenTime()
    {
        while (true)
        {
            if (xianrenResp.timesup && xianrenResp.leaveCount > 0)
            {
                ButtonHelper.SetButtonEnabledYellowExt(fightBtn, true);
            }
            else
            {
                ButtonHelper.SetButtonEnabledYellowExt(fightBtn, false);
            }
            yield return new WaitForSeconds(1);
        }

    }

    /// <summary>
    /// Calls LoadValue only when buffLayout's visibility no longer matches the fight state.
    /// Example: timesup turns true with leaveCount 2 while buffLayout is hidden, so one repaint
    /// runs and shows it; later ticks do nothing until the state flips again.
    /// </summary>
    IEnumerator MoWangTime()
    {
        while (true)
        {
            if (mowangResp.timesup && mowangResp.leaveCount > 0)
            {
                if (!buffLayout.activeSelf)
                {
                    LoadValue();
                }
            }
            else
            {
                if (buffLayout.activeSelf)
                {
                    LoadValue();
                }
            }
            yield return new WaitForSeconds(1);
        }

    }

    /// <summary>
    /// Tears down the extra camera, recycles the shown 3D models and stops the effect; doUnhide
    /// rebuilds each of these.
    /// </summary>
    public override void doHide()
    {
        base.doHide();
        Destroy(cfwCam);
        cfwCam = null;
        SingletonBehaviour<UI3DHelper>.instance.RecycleAll();
        fx.Stop();
    }

    public override void doUnhide()
    {
        base.doUnhide();
        // Because currentId already equals the argument, OnBossItemClick only refreshes values and
        // returns early, so ShowBoss is called here to reload the model.
        updateResp(currentId);
        OnBossItemClick(currentId);
        ShowBoss();
        // With depth 2 and a depth-only clear, this camera renders after cameras of lower depth
        // without wiping their colour; the mask limits it to the Default, Body and Weapon layers.
        if (cfwCam == null)
        {
            cfwCam = new GameObject("MoWangCam");
            main3DCamera = cfwCam.AddComponent<Camera>();
            main3DCamera.clearFlags = CameraClearFlags.Depth;
            main3DCamera.depth = 2;
            main3DCamera.cullingMask = 1 << LayerManager.Default | 1 << LayerManager.Body | 1 << LayerManager.Weapon;

            main3DCamera.fieldOfView = 30f;
            main3DCamera.nearClipPlane = 0.01f;
            main3DCamera.farClipPlane = 300;
            main3DCamera.transform.localPosition = new Vector3(-1.5f, 1.4f, 3);
            main3DCamera.transform.localRotation = Quaternion.Euler(355f, 13, 0);
            main3DCamera.orthographic = false;
        }
        for (int i = 0; i < grid.transform.childCount; i++)
        {
            GameObject obj0 = grid.transform.GetChild(i).gameObject;
            BossItemProp bi0 = obj0.GetComponent<BossItemProp>();
            if (bi0.Value == currentId)
            {
                bi0.Value = currentId;
            }
        }
        // Play is called only when the effect is not already playing.
        if (!fx.IsPlaying)
        {
            fx.Play();
        }
    }

    /// <summary>
    /// Waits one frame, then simulates a click on the first boss item. The yield break ends the
    /// loop after that single pass. If no boss was visible, first is null and nothing gets
    /// selected.
    /// </summary>
    IEnumerator doShowCenter()
    {
        while (true)
        {
            yield return null;
            if (first != null)
            {
                MyUICenterOnClick sc = first.GetComponent<MyUICenterOnClick>();
                sc.DoClick();
            }
            yield break;
        }

    }

    protected override void DoShowUI()
    {
        base.DoShowUI();
        StartCoroutine(doShowCenter());
        if (!fx.IsPlaying)
        {
            fx.Play();
        }

    }

    /// <summary>
    /// Clears earlier models and reads the currentId row of the boss table. The boss is loaded at z
    /// = positionz, rotated 180 degrees about Y, with uniform scale. InvariantCulture makes a cell
    /// such as "1.5" parse the same on any device locale.
    /// </summary>
    private void ShowBoss()
    {
        SingletonBehaviour<UI3DHelper>.instance.RecycleAll();
        IResTable tbl = ResTableContainer.Instance("boss");
        string weapon = tbl.Get(currentId.ToString(), "weapon");
        string assistWeapon = tbl.Get(currentId.ToString(), "assistWeapon");
        string bossname = tbl.Get(currentId.ToString(), "bossname");
        float positionz = float.Parse(tbl.Get(currentId.ToString(), "positionz"), System.Globalization.CultureInfo.InvariantCulture);
        float scale = float.Parse(tbl.Get(currentId.ToString(), "scale"), System.Globalization.CultureInfo.InvariantCulture);
        int weapontype = int.Parse(tbl.Get(currentId.ToString(), "weapontype"));
        SingletonBehaviour<UI3DHelper>.instance.Load3DAniModel(bossname, weapontype, weapon, assistWeapon, "stand",
                                                               new Vector3(0, 0, positionz),
                                                               new Vector3(0, 180, 0),
                                                               new Vector3(scale, scale, scale),
                                                               (obj) =>
                                                               {
                                                                   // The flag is read once the model has loaded; only
                                                                   // the value 1 attaches the boss's effect to it.
                                                                   int havefx = int.Parse(tbl.Get(currentId.ToString(), "havefx"));
                                                                   if (havefx == 1)
                                                                       SingletonBehaviour<UI3DHelper>.instance.LoadWuJiangFx(obj, bossname, 5);
                                                               }, false);
    }

    protected override void DoShow3D()
    {
    }

    protected override void DoActive()
    {

        SingletonBehaviour<BattleCamera>.instance.E();

    }

    /// <summary>
    /// Same teardown as doHide except the effect is not stopped; it also unbinds the top window
    /// update hook that DoEnable set.
    /// </summary>
    protected override void DeActive()
    {
        Destroy(cfwCam);
        cfwCam = null;
        SingletonBehaviour<UI3DHelper>.instance.RecycleAll();
        SingletonBehaviour<TopWindowContent>.instance.BindUpdateOther(null);
    }

    /// <summary>
    /// Creates the camera if it is missing, starts the background music, subscribes to the fight
    /// message and binds UpdateValue to the top window; DoDisable undoes the subscription.
    /// </summary>
    protected override void DoEnable()
    {
        base.DoEnable();
        if (cfwCam == null)
        {
            cfwCam = new GameObject("MoWangCam");
            main3DCamera = cfwCam.AddComponent<Camera>();
            main3DCamera.clearFlags = CameraClearFlags.Depth;
            main3DCamera.depth = 2;
            main3DCamera.cullingMask = 1 << LayerManager.Default | 1 << LayerManager.Body | 1 << LayerManager.Weapon;

            main3DCamera.fieldOfView = 30f;
            main3DCamera.nearClipPlane = 0.01f;
            main3DCamera.farClipPlane = 300;
            main3DCamera.transform.localPosition = new Vector3(-1.5f, 1.4f, 3);
            main3DCamera.transform.localRotation = Quaternion.Euler(355f, 13, 0);
            main3DCamera.orthographic = false;
        }

        SingletonBehaviour<AudioManager>.instance.PlayBg("music_main", true, 2f, 1f);

        MsgCenterT<int>.instance.Subscribe((int)UIEvents.PVE_StartFight, StartFightClick);
        SingletonBehaviour<TopWindowContent>.instance.BindUpdateOther(UpdateValue);
        if (!fx.IsPlaying)
        {
            fx.Play();
        }
    }

    /// <summary>
    /// Repaints every control from the cached response for currentId; it does nothing for other
    /// ids, including -1.
    /// </summary>
    void LoadValue()
    {
        switch (currentId)
        {
            // Id 0 hides the buff, reward and reward-time objects, and shows the activity object
            // only when ShowXianRenActivity is set.
            case 0:
                buffObj.SetActive(false);
                rewardbtnObj.SetActive(false);
                rewardtimeHitObj.SetActive(false);
                activityObj.SetActive(SingletonBehaviour<HttpWrapper>.instance.ShowXianRenActivity);
                titleLabel.text = Localization.instance.Get("xianrentitle");
                battleTime.text = string.Format(Localization.instance.Get("xianrentime"), xianrenResp.startTimeStr, xianrenResp.endTimeStr);
                recommendWuJiangView.BindValue("xianren");
                leaveCount.text = string.Format(Localization.instance.Get("leavecountformat"), xianrenResp.leaveCount, xianrenResp.totalCount);
                // The fight button is enabled with a dark label only while timesup is true and
                // attempts remain; otherwise it is disabled with a light green label.
                if (xianrenResp.timesup && xianrenResp.leaveCount > 0)
                {
                    ButtonHelper.SetButtonEnabledOrangeExt(fightBtn, true);
                    fightbtnLabel.color = new Color(50f / 255f, 50f / 255f, 50f / 255f);
                }
                else
                {
                    ButtonHelper.SetButtonEnabledOrangeExt(fightBtn, false);
                    fightbtnLabel.color = new Color(172f / 255f, 227f / 255f, 185f / 255f);
                }
                break;
            case 1:
                buffObj.SetActive(true);
                rewardbtnObj.SetActive(true);
                rewardtimeHitObj.SetActive(true);
                activityObj.SetActive(false);
                recommendWuJiangView.BindValue("mowang");
                titleLabel.text = Localization.instance.Get("mowangtitle");
                // Two time windows are shown, one per line, both formatted with the same localized
                // string.
                battleTime.text = string.Format(Localization.instance.Get("mowangtime"), mowangResp.startTimeStr, mowangResp.endTimeStr) + "\n" + string.Format(Localization.instance.Get("mowangtime"), mowangResp.secondStartTimeStr, mowangResp.secondEndTimeStr);
                leaveCount.text = string.Format(Localization.instance.Get("leavecountformat"), mowangResp.leaveCount, mowangResp.totalCount);
                if (mowangResp.timesup && mowangResp.leaveCount > 0)
                {
                    Localization lang = Localization.instance;
                    buffLayout.SetActive(true);
                    attackLimit.text = string.Format(lang.Get("addbuff"), mowangResp.attackLowerLimit, mowangResp.attackHigherLimit);
                    lifeLimit.text = string.Format(lang.Get("addbuff"), mowangResp.lifeLowerLimit, mowangResp.lifeHigherLimit);
                    attackMoney.text = "x" + mowangResp.attackMoney;
                    lifeMoney.text = "x" + mowangResp.lifeMoney;
                    // Buff values are rounded to one decimal and anything that rounds to zero
                    // prints as 0. Example: 0.04 shows 0, while 2.46 shows 2.5.
                    double roundAttack = Math.Round(mowangResp.buffValueAttack, 1);
                    double roundLife = Math.Round(mowangResp.buffValueLife, 1);
                    if (Math.Abs(roundAttack) < 0.001)
                    {
                        currentAttack.text = string.Format(lang.Get("currentaddbuff"), 0, lang.Get("addAttack"));
                    }
                    else
                    {
                        currentAttack.text = string.Format(lang.Get("currentaddbuff"), roundAttack, lang.Get("addAttack"));
                    }
                    if (Math.Abs(roundLife) < 0.001)
                    {
                        currentLife.text = string.Format(lang.Get("currentaddbuff"), 0, lang.Get("addLife"));
                    }
                    else
                    {
                        currentLife.text = string.Format(lang.Get("currentaddbuff"), roundLife, lang.Get("addLife"));
                    }

                    ButtonHelper.SetButtonEnabledOrangeExt(fightBtn, true);
                    fightbtnLabel.color = new Color(50f / 255f, 50f / 255f, 50f / 255f);
                }
                else
                {
                    ButtonHelper.SetButtonEnabledOrangeExt(fightBtn, false);
                    fightbtnLabel.color = new Color(172f / 255f, 227f / 255f, 185f / 255f);
                    // MoWangTime compares buffLayout's visibility against the fight state to
                    // detect a change.
                    buffLayout.SetActive(false);
                }
                break;
        }
    }

    /// <summary>
    /// Bound to the top window in DoEnable; it only forwards to LoadValue.
    /// </summary>
    private void UpdateValue()
    {
        LoadValue();
    }


    /// <summary>
    /// Stops the effect and removes the PVE_StartFight subscription added in DoEnable.
    /// </summary>
    protected override void DoDisable()
    {
        fx.Stop();
        MsgCenterT<int>.instance.Unsubscribe((int)UIEvents.PVE_StartFight, StartFightClick);
    }

    /// <summary>
    /// The broadcast payload must be an object[] whose element 0 is the List&lt;string&gt; of
    /// wuJiangs; any other shape throws on the casts.
    /// </summary>
    private void StartFightClick(object obj)
    {
        DoStartFightClick((object[])obj);
    }

    private void DoStartFightClick(object[] obj)
    {
        StartMoWangReq req = new StartMoWangReq();
        req.wuJiangs = (List<string>)obj [0];
        // Opens ui_win_BattleTemp from the root UI manager, passing the request.
        TransTo(SingletonBehaviour<UIController>.instance.uiManager.gameObject, "ui_win_BattleTemp", new object[] { req, true }, true);
    }

    /// <summary>
    /// Repaints first, then checks mowangResp.leaveCount through CheckStatusHelper.
    /// </summary>
    private bool CheckLeaveCount()
    {
        LoadValue();
        return CheckStatusHelper.CheckLeaveCount(mowangResp.leaveCount);
    }

    /// <summary>
    /// Fails outside the fight windows and shows both windows in a floating message.
    /// </summary>
    private bool InTheBattleTime()
    {
        if (!mowangResp.timesup)
        {
            SingletonBehaviour<FloatView>.instance.Show(string.Format(Localization.instance.Get("mowangbattletime"), mowangResp.startTimeStr, mowangResp.endTimeStr, mowangResp.secondStartTimeStr, mowangResp.secondEndTimeStr), 2, 0.5f);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Refuses when the event has started but checkOutTime is zero or below. Example: startTime 100
    /// with checkOutTime 0 shows the message and returns false, while startTime 0 always passes.
    /// </summary>
    private bool InTheCheckOutTime()
    {
        if ((mowangResp.startTime > 0 && mowangResp.checkOutTime <= 0))
        {
            SingletonBehaviour<FloatView>.instance.Show(Localization.instance.Get("mowangcheckouttime"), 2, 0.5f);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Id 0 opens ui_win_xianren directly. Id 1 must pass the time check and then the attempt
    /// check, which short-circuit in that order, before the formation window opens with
    /// OnFormationFight as its callback.
    /// </summary>
    private void OnFightClick(UnityEngine.GameObject sender)
    {
        if (currentId == 0)
        {
            ShowWindow(gameObject, "ui_win_xianren", new object[1], true);
        }
        if (currentId == 1 && InTheBattleTime() && CheckLeaveCount())
        {
            Action<object[]> callback = new Action<object[]>(OnFormationFight);
            string buttonText = Localization.instance.Get("fight");
            ShowWindow(gameObject, "ui_win_pveformation", new object[] { mowangResp.formation, callback, buttonText, null }, true);
        }
    }

    /// <summary>
    /// Passes 30 to the rank request for the selected boss and opens the rank window in the
    /// callback; both cases use the xianrenrankformat string. Id 1 also needs InTheCheckOutTime to
    /// pass.
    /// </summary>
    private void OnRankClick(UnityEngine.GameObject sender)
    {
        switch (currentId)
        {
            case 0:
                SingletonBehaviour<HttpWrapper>.instance.GetXianRenRank(30, (resp) =>
                {
                    ShowWindow(gameObject, "ui_win_singlerank", new object[]{ ERankDialogType.XIANREN, resp.players, Localization.instance.Get("xianrenrankformat")}, true);
                }, null);
                break;
            case 1:
                if (InTheCheckOutTime())
                {
                    SingletonBehaviour<HttpWrapper>.instance.GetMoWangRank(30, (resp) =>
                    {
                        ShowWindow(gameObject, "ui_win_singlerank", new object[]{ ERankDialogType.MOWANG, resp.players, Localization.instance.Get("xianrenrankformat")}, true);
                    }, null);
                }
                break;
        }
    }

    /// <summary>
    /// After the formation is validated, battle loading is shown. If this screen still exists, it
    /// returns to the root UI and broadcasts PVE_StartFight with the same payload for
    /// StartFightClick. If it was destroyed in the meantime, the loading view is hidden instead.
    /// </summary>
    private void OnFormationFight(object[] obj)
    {
        if (CheckStatusHelper.CheckFormationWuJiang((List<string>)obj [0]))
        {
            SingletonBehaviour<BattleLoading>.instance.ResetShow(() =>
            {
                if (this != null && this.gameObject != null)
                {
                    this.ReturnBack(SingletonBehaviour<UIController>.instance.uiManager.gameObject, 1, (Action)delegate()
                    {
                        MsgCenterT<int>.instance.Broadcast((int)UIEvents.PVE_StartFight, obj);
                    });
                }
                else
                {
                    if (SingletonBehaviour<BattleLoading>.instance != null)
                    {
                        SingletonBehaviour<BattleLoading>.instance.Hide();
                    }
                }
            });
        }
    }

    /// <summary>
    /// Buying the attack buff requires fight time, remaining attempts and enough gold for
    /// attackMoney. The prompt says buy when the attack buff is below 0.0001 and change otherwise.
    /// Confirming sends MoWangBuff type 1 and repaints only on success.
    /// </summary>
    private void OnAttackClick(UnityEngine.GameObject sender)
    {
        if (InTheBattleTime() && CheckLeaveCount() && SingletonBehaviour<TopWindowContent>.instance.CheckGold(mowangResp.attackMoney))
        {
            Localization lang = Localization.instance;
            string content = string.Empty;
            if (mowangResp.buffValueAttack < 0.0001f)
            {
                content = lang.Get("buybuff");
            }
            else
            {
                content = lang.Get("changebuff");
            }
            content = string.Format(content, lang.Get("addAttack"), mowangResp.attackLowerLimit, mowangResp.attackHigherLimit);
            ShowBuyCountAlertView(lang.Get("BuyTitle"), content, mowangResp.attackMoney, lang.Get("cancel"), null,
                                  lang.Get("sure"), () =>
                                  {
                                      SingletonBehaviour<HttpWrapper>.instance.MoWangBuff(1, (success) =>
                                        {
                                            if (success)
                                            {
                                                LoadValue();
                                                SingletonBehaviour<TopWindowContent>.instance.UpdateValue();
                                            }
                                        }, null);
                                  }, false, "ui_com_yuanbao1");
        }
    }

    /// <summary>
    /// Same flow as the attack buff, but it uses lifeMoney, the life limits and buff type 2.
    /// </summary>
    private void OnLifeClick(UnityEngine.GameObject sender)
    {
        if (InTheBattleTime() && CheckLeaveCount() && SingletonBehaviour<TopWindowContent>.instance.CheckGold(mowangResp.lifeMoney))
        {
            Localization lang = Localization.instance;
            string content = string.Empty;
            if (mowangResp.buffValueLife < 0.0001f)
            {
                content = lang.Get("buybuff");
            }
            else
            {
                content = lang.Get("changebuff");
            }
            content = string.Format(content, lang.Get("addLife"), mowangResp.lifeLowerLimit, mowangResp.lifeHigherLimit);
            ShowBuyCountAlertView(lang.Get("BuyTitle"), content, mowangResp.lifeMoney, lang.Get("cancel"), null,
                                  lang.Get("sure"), () =>
                                  {
                                      SingletonBehaviour<HttpWrapper>.instance.MoWangBuff(2, (success) =>
                                        {
                                            if (success)
                                            {
                                                LoadValue();
                                                SingletonBehaviour<TopWindowContent>.instance.UpdateValue();
                                            }
                                            
                                        }, null);
                                  }, false, "ui_com_yuanbao1");
        }
    }

    /// <summary>
    /// GetMoWangReward returns its result directly, and that result is shown in the rank reward
    /// window.
    /// </summary>
    private void OnRewardClick(UnityEngine.GameObject sender)
    {
        CheckRewardResp res = SingletonBehaviour<HttpWrapper>.instance.GetMoWangReward();
        ShowWindow(gameObject, "ui_win_rankreward", new object[] { res }, true);
    }

    /// <summary>
    /// One rule view per boss id; the callback stores the created object, which is passed back to
    /// ShowRuleView on the next click.
    /// </summary>
    GameObject ruleObj0;
    GameObject ruleObj1;
    private UI3DFX fx;

    private void OnRuleClick(UnityEngine.GameObject sender)
    {
        switch (currentId)
        {
            case 0:
                RuleView.ShowRuleView(gameObject, ruleObj0, ERuleType.XianRen, (o) => { ruleObj0 = o; });
                break;
            case 1:
                RuleView.ShowRuleView(gameObject, ruleObj1, ERuleType.MoWang, (o) => { ruleObj1 = o; });
                break;
        }
    }

    /// <summary>
    /// Leaves the screen through ReturnBack with the clicked sender.
    /// </summary>
    private void OnCloseBtnClick(UnityEngine.GameObject sender)
    {
        ReturnBack(sender, null);
    }
}
