/*
 * Runs a limited-time hero draw event screen. DoInitShow caches an asset, then InitValue asks the
 * server for event state, stores it in myResp and calls LoadValue to fill the labels, stars,
 * reward boxes, ranking list and progress bar. The featured hero is shown as a 3D model with an
 * idle animation cycle, seen through a camera that DoEnable creates and DeActive destroys. The
 * single and ten draw buttons snapshot the owned hero names first, then animate the results and
 * flag newly gained heroes against that snapshot. The Refresh and ShowFreeTime coroutines start in
 * DoShowUI and stop in DeActive.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using LocalUtils;
using UnityEngine;

public sealed class limitwujiangUIManager : UIManager
{
    #region properties
    /// <summary>
    /// The new modifier hides a base member of the same name. The six boxes come from gos[0] to
    /// gos[5]. LoadValue binds box i to myResp.rewards[i], so the response must hold at least six
    /// reward tiers.
    /// </summary>
    new public List<BoxRewardProp> rewards;	// rewards礼包对象
    public PointRankList rankList;				// 积分榜对象
    public GameObject freeObj;					// 免费抽取对象
    public GameObject nextFreeTimeObj;			// 下次免费时间
    public GameObject moneyObj;					// 消耗金币
    public List<GameObject> stars;				// star对象

    public UILabel wuJiangName;		// 武将名
    public UILabel point;			// 积分
    public UILabel startTime;		// 活动开始时间
    public UILabel endTime;			// 活动结束时间
    public UILabel nextFreeTime;	// 下次免费
    public UILabel money;			// 金币数
    public UILabel tenMoney;		// 10抽所用金币
    public UILabel myRank;			// 我的排名
    public UILabel myCount;			// 我的金币
    public UILabel orientation;			// 武将定位

    public GameObject resultPanel;	// 结果面板
    public List<RewardItemProp> tenProps;
    public RewardItemProp oneProp;
    public GameObject continueObj;	// 点击继续
    public GameObject stretch;		// 拉伸

    public GameObject background;	// 背景
    public UISprite progress;		// 进度条
    public UI3DFX fx;				// 底部特效
    #endregion

    #region fields
    /// <summary>
    /// Holds the latest event state. It is replaced only in InitValue. The constructor gives it an
    /// empty instance so the fields exist before the first response arrives.
    /// </summary>
    private LimitWuJiangResp myResp;
    private GameObject viewObj;
    private GameObject cfwCam;
    /// <summary>
    /// The loaded hero model, set in the Load3DWuJiang callback. The rotation coroutines turn this
    /// object.
    /// </summary>
    private GameObject obj;
    private bool canRefresh;

    /// <summary>
    /// Hero names owned before the latest draw. It is set by the draw button handlers, and
    /// ShowResult and showDestiny compare the rewards against it to find heroes that are new.
    /// </summary>
    private List<string> allWuJiangNames;	// 抽之前的武将名字

    private Action showwujiang;
    /// <summary>
    /// showDestiny waits while this is true, and ResetShowWuJiang clears it.
    /// </summary>
    private bool hadgetWujiang;

    // 进度条阈值
    private readonly List<float> progressVals = new List<float> { 0, 0.09f, 0.27f, 0.44f, 0.6f, 0.77f, 1 };
    #endregion

    public limitwujiangUIManager()
        : base()
    {
        myResp = new LimitWuJiangResp();
        canRefresh = true;
    }

    /// <summary>
    /// Binds widgets by fixed position in the attached containers, so the container order must
    /// match these indices. gos needs at least 30 entries, labels 10, and sprites and ui3dFx one
    /// each.
    /// </summary>
    protected override void InitOther()
    {
        var gos = GetComponent<GameObjectContainer>().pars;
        var labels = GetComponent<UILabelContainer>().labels;
        var sprites = GetComponent<UISpriteContainer>().sprites;
        var ui3dFx = GetComponent<UI3DFxContainer>().ui3dFx;

        rewards = new List<BoxRewardProp> {
            gos[0].AddComponent<BoxRewardProp>(), gos[1].AddComponent<BoxRewardProp>(), gos[2].AddComponent<BoxRewardProp>(),
            gos[3].AddComponent<BoxRewardProp>(), gos[4].AddComponent<BoxRewardProp>(), gos[5].AddComponent<BoxRewardProp>() };

        rankList = gos[6].AddComponent<PointRankList>();
        freeObj = gos[7];
        nextFreeTimeObj = gos[8];
        moneyObj = gos[9];
        // LoadValue turns on as many of these five stars as the hero's initialstar value.
        stars = new List<GameObject> { gos[10], gos[11], gos[12], gos[13], gos[14] };
        wuJiangName = labels[0];
        point = labels[1];
        startTime = labels[2];
        endTime = labels[3];
        nextFreeTime = labels[4];
        money = labels[5];
        tenMoney = labels[6];
        myRank = labels[7];
        myCount = labels[8];
        orientation = labels[9];

        resultPanel = gos[15];
        // ShowResult fills these ten slots from rewardItems[0] to rewardItems[9], so a ten draw
        // needs at least ten reward items.
        tenProps = new List<RewardItemProp> { gos[16].AddComponent<RewardItemProp>(), gos[17].AddComponent<RewardItemProp>(), gos[18].AddComponent<RewardItemProp>(), gos[19].AddComponent<RewardItemProp>(), gos[20].AddComponent<RewardItemProp>(), gos[21].AddComponent<RewardItemProp>(), gos[22].AddComponent<RewardItemProp>(), gos[23].AddComponent<RewardItemProp>(), gos[24].AddComponent<RewardItemProp>(), gos[25].AddComponent<RewardItemProp>() };
        oneProp = gos[26].AddComponent<RewardItemProp>();
        continueObj = gos[27];

        stretch = gos[28];

        background = gos[29];
        progress = sprites[0];
        fx = ui3dFx[0];
    }

    /// <summary>
    /// onFinished is handed through to InitValue, so it runs only after the first server response
    /// has been applied. The result panel is hidden before that happens.
    /// </summary>
    protected override void DoInitShow(object[] pars, Action onFinished)
    {
        var assets = new List<string> { "ui_item_pointrank" };
        SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, () =>
        {
            resultPanel.SetActive(false);
            InitValue(onFinished);
        },
            assets.ToArray());
    }

    /// <summary>
    /// Fetches the event state again with no completion callback.
    /// </summary>
    public override void AfterReloadValue()
    {
        InitValue(null);
    }

    private void InitValue(Action onFinished)
    {
        SingletonBehaviour<HttpWrapper>.instance.InitLimitWuJiang(resp =>
        {
            myResp = resp;
            LoadValue();

            if (onFinished != null)
            {
                onFinished();
            }

            // The background layer is set only after the data has been applied, on every fetch.
            Utils.SetLayer(background, LayerManager.After3DUILayer);
        }, null);
    }

    protected override void DoShowUI()
    {
        base.DoShowUI();

        rankList.Reposition();

        // These are started by name so DeActive can stop them with StopCoroutine by name.
        StartCoroutine("Refresh");
        StartCoroutine("ShowFreeTime");

        // The effect is started only when it is not already playing, so showing the UI again does
        // not restart it.
        if (!fx.IsPlaying)
        {
            fx.Play(null);
        }
    }

    protected override void DoActive()
    {
        SingletonBehaviour<BattleCamera>.instance.E();
    }

    protected override void DoEnable()
    {
        base.DoEnable();

        // The camera is built only once. While cfwCam exists, enabling the screen again reuses it.
        if (cfwCam == null)
        {
            cfwCam = new GameObject("cfwLimitWuJiangCam");
            Camera camera = cfwCam.AddComponent<Camera>();
            // A depth-only clear draws over lower-depth cameras and keeps their colour. The
            // culling mask limits this camera to the Default, Body and Weapon layers, which hold
            // the hero model.
            camera.clearFlags = CameraClearFlags.Depth;
            camera.depth = 2;
            camera.cullingMask = (1 << LayerManager.Default) | (1 << LayerManager.Body) | (1 << LayerManager.Weapon);
            camera.fieldOfView = 25;
            camera.nearClipPlane = 0.01f;
            camera.farClipPlane = 300;
            camera.transform.localPosition = new Vector3(-1.148f, 1.312f, 8.992f);
            camera.transform.localRotation = Quaternion.Euler(2.142f, 180, 0);

            camera.orthographic = false;
        }

        SingletonBehaviour<AudioManager>.instance.PlayBg("music_main", true);

        // Lets the top window trigger LoadValue. DeActive unbinds it by passing null.
        SingletonBehaviour<TopWindowContent>.instance.BindUpdateOther(LoadValue);
    }

    protected override void DeActive()
    {
        // Nulling cfwCam after Destroy makes the next DoEnable build a fresh camera.
        Destroy(cfwCam);
        cfwCam = null;

        SingletonBehaviour<FXManager>.instance.A();

        // The helper instance is checked for null here, unlike in doHide.
        if (SingletonBehaviour<UI3DHelper>.instance != null)
        {
            SingletonBehaviour<UI3DHelper>.instance.RecycleAll();
        }

        LightmapWrapper.Clear();

        StopCoroutine("Refresh");
        StopCoroutine("ShowFreeTime");

        // clear objectCache
        SingletonBehaviour<ObjectCache>.instance.ClearGroup(groupName, false);

        SingletonBehaviour<TopWindowContent>.instance.BindUpdateOther(null);
    }

    public override void doHide()
    {
        // Assumes cfwCam exists, that is, DoEnable has run and DeActive has not run since.
        cfwCam.SetActive(false);
        SingletonBehaviour<UI3DHelper>.instance.RecycleAll();
    }

    public override void doUnhide()
    {
        cfwCam.SetActive(true);

        // doHide recycled the 3D models, so the hero has to be loaded again.
        Load3DWuJiang();
    }

    protected override void DoShow3D()
    {
        Load3DWuJiang();
    }

    #region 3D
    /// <summary>
    /// Reads the hero's row from the startAni table. Column 1 is parsed as an int, columns 2 and 3
    /// are passed through, and columns 4 to 6 are optional animation names. Empty names are skipped
    /// and the others stay in order, so if column 5 is empty then actions is [col4, col6] and col6
    /// takes slot 1. The model loads at (-100,0,0) and moves to the origin once the callback gets
    /// it.
    /// </summary>
    private void Load3DWuJiang()
    {
        string wuJName = myResp.limitWuJiang;
        var resTable = ResTableContainer.GetResTable("startAni");
        var wuJStartAni = resTable.GetRowAll(wuJName);

        var positon = new Vector3(-100, 0, 0);
        var actions = new List<string>();
        if (!string.IsNullOrEmpty(wuJStartAni[4]))
        {
            actions.Add(wuJStartAni[4]);
        }

        if (!string.IsNullOrEmpty(wuJStartAni[5]))
        {
            actions.Add(wuJStartAni[5]);
        }

        if (!string.IsNullOrEmpty(wuJStartAni[6]))
        {
            actions.Add(wuJStartAni[6]);
        }

        SingletonBehaviour<UI3DHelper>.instance.DoLoad3DModel(SingletonBehaviour<UI3DHelper>.instance.UI3DGroup, wuJName, int.Parse(wuJStartAni[1]), wuJStartAni[2], wuJStartAni[3], positon, Vector3.zero, Vector3.one, false, actions.ToArray(),
            SingletonBehaviour<UI3DHelper>.instance.ActionAniAsset, (wuJinagObj) =>
            {
                if (wuJinagObj != null)
                {
                    obj = wuJinagObj;
                    // DoAni rewrites the array it gets in place. Passing a fresh ToArray keeps
                    // those rewrites out of the actions list.
                    StartCoroutine(DoAni(obj, actions.ToArray()));

                    SingletonBehaviour<UI3DHelper>.instance.LoadWuJiangFx(obj, wuJName, 5);
                    SingletonBehaviour<UI3DHelper>.instance.SetPosition(obj, Vector3.zero);
                }
            });
    }

    /// <summary>
    /// Binds each animation to slot i, with slot 0 as the looping idle. At idle with two or more
    /// actions, it waits 3 s and then Random.Range(0,2) picks 0 or 1. On 0 it plays slot 1 once.
    /// When that ends, two actions go back to the idle loop, while three actions move to slot 2,
    /// which loops for 6 s before idle returns. While slot 1 plays, idleI is 1 and the loop just
    /// yields each frame. The loop ends when the model is destroyed or inactive.
    /// </summary>
    private IEnumerator DoAni(GameObject obj, string[] actions)
    {
        for (int i = 0; i < actions.Length; i++)
        {
            actions[i] = ResTableFullNameWrapper.AjustActionFullName(actions[i]);
        }

        var ab = ModelWrapper.BindAni(obj, 0, actions[0], 0.1f);
        for (int i = 1; i < actions.Length; i++)
        {
            ModelWrapper.BindAni(obj, 0 + i, actions[i], 0.1f);
        }

        int idleI = 0;
        ab.PlayLoop(idleI, true, false);

        while (obj != null && obj.activeInHierarchy)
        {
            if (idleI == 0 && actions.Length > 1)
            {
                yield return new WaitForSeconds(3);

                int rand = UnityEngine.Random.Range(0, 2);
                if (rand == 0)
                {
                    if (obj != null && obj.activeInHierarchy)
                    {
                        idleI++;
                        ab.PlayOne(idleI, null, null, () =>
                        {
                            if (obj != null && obj.activeInHierarchy)
                            {
                                if (actions.Length == 2)
                                {
                                    idleI = 0;
                                    ab.PlayLoop(idleI, false, true);
                                }
                                else
                                {
                                    idleI++;
                                }
                            }
                        });
                    }
                }
            }
            else if (idleI == 2)
            {
                ab.PlayLoop(idleI, false, true);

                yield return new WaitForSeconds(6);

                idleI = 0;
                ab.PlayLoop(idleI, false, true);
            }
            else
            {
                yield return null;
            }
        }
    }
    #endregion

    private string SceneName
    {
        get { return "xrjm"; }
    }

    private void LoadValue()
    {
        rankList.UpdateList(myResp.singleRankResp.players, 0);
        rankList.Reposition();

        for (int i = 0; i < rewards.Count; i++)
        {
            rewards[i].BindValue(i, myResp.rewards[i], OnLimitWuJiangRewardClick);
        }

        // For example, an initialstar of 3 turns on stars 0 to 2 and hides stars 3 and 4.
        int iStar = ResTableFullNameWrapper.GetIntItem("actor", myResp.limitWuJiang, "initialstar");
        for (int i = 0; i < stars.Count; i++)
        {
            stars[i].SetActive(i < iStar);
        }

        wuJiangName.text = DropHelper.DropTitle(myResp.limitWuJiang);
        orientation.text = ResTableFullNameWrapper.GetItem("actor", myResp.limitWuJiang, "orientation");
        point.text = myResp.limitWuJiangCount.ToString();
        startTime.text = myResp.startTimeString;
        endTime.text = myResp.endTimeString;
        money.text = myResp.money.ToString();
        tenMoney.text = myResp.tenMoney.ToString();
        myCount.text = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.gold.ToString();
        // A rank of zero or below shows the localized unranked text instead of a number.
        myRank.text = myResp.myRank <= 0 ? Localization.instance.Get("limitwujiang_unrank") : myResp.myRank.ToString();

        BindFreeTime();
        BindProgress();
    }

    // 绑定进度条
    private void BindProgress()
    {
        // index counts the tiers up to and including the last one whose status is nonzero.
        // progressVals holds the bar position for 0 to 6 reached tiers. An index of 6 fills the
        // bar, and any larger value leaves it unchanged. Otherwise the bar starts at the reached
        // mark and adds the share of the gap to the next tier's count.
        var index = myResp.rewards.FindLastIndex(r => r.status != 0) + 1;
        if (index < progressVals.Count)
        {
            if (index == progressVals.Count - 1)
            {
                progress.fillAmount = 1;
            }
            else
            {
                var prefix = progressVals[index];
                if (index == 0)
                {
                    // With no tier reached, the bar scales toward the first mark. For example, a
                    // count of 5 with needCount 10 gives 0.09*5/10 = 0.045.
                    progress.fillAmount = prefix + progressVals[1] * myResp.limitWuJiangCount / myResp.rewards[0].needCount;
                }
                else
                {
                    // For example, with index 1, tier counts of 10 and 30 and a current count of
                    // 20, the fill is 0.09 + 0.18*(20-10)/(30-10) = 0.18.
                    progress.fillAmount = prefix + (progressVals[index + 1] - progressVals[index]) * (myResp.limitWuJiangCount - myResp.rewards[index - 1].needCount) / (myResp.rewards[index].needCount - myResp.rewards[index - 1].needCount);
                }
            }
        }
    }

    private void BindFreeTime()
    {
        // The free state shows when the response says free or no countdown remains. Otherwise it
        // shows the countdown and the gold cost.
        if (myResp.isFree || myResp.nextFreeTime <= 0)
        {
            nextFreeTimeObj.SetActive(false);
            moneyObj.SetActive(false);
            freeObj.SetActive(true);
        }
        else
        {
            nextFreeTimeObj.SetActive(true);
            moneyObj.SetActive(true);
            freeObj.SetActive(false);
        }
    }

    /// <summary>
    /// Polls the flag every frame and closes the window once it turns false. Only DeActive stops
    /// this coroutine.
    /// </summary>
    private IEnumerator Refresh()
    {
        while (SingletonBehaviour<HttpWrapper>.instance.ShowLimitWuJiangActivity)
        {
            yield return null;
        }

        OnCloseBtnClick(gameObject);
    }

    private IEnumerator ShowFreeTime()
    {
        // Updates the countdown once a second while nextFreeTime is positive, keeping the
        // countdown visible and the free marker hidden. When it exits, BindFreeTime restores the
        // matching state.
        while (myResp.nextFreeTime > 0)
        {
            if (nextFreeTimeObj.activeSelf != true)
            {
                nextFreeTimeObj.SetActive(true);
            }

            if (freeObj.activeSelf)
            {
                freeObj.SetActive(false);
            }

            // nextFreeTime is in milliseconds. For example, 3,723,000 shows as 01:02:03. Hours
            // excludes whole days, so 25 hours shows as 01.
            var ts = TimeSpan.FromMilliseconds(myResp.nextFreeTime);
            int hours = ts.Hours;
            int minutes = ts.Minutes;
            int seconds = ts.Seconds;

            nextFreeTime.text = string.Format("{0}:{1}:{2}", CompleteZero(hours), CompleteZero(minutes), CompleteZero(seconds));
            yield return new WaitForSeconds(1);
        }

        BindFreeTime();
    }

    /// <summary>
    /// Pads a single digit to two characters, so 7 becomes "07" and 12 stays "12".
    /// </summary>
    private string CompleteZero(int num)
    {
        if (num < 10)
        {
            return "0" + num;
        }
        else
        {
            return string.Empty + num;
        }
    }

    private void UpdateValue()
    {
        LoadValue();
    }

    /// <summary>
    /// Acts only on tiers with status 1. The local list shadows the field and is captured before
    /// the request. On success it reloads the widgets, refreshes the top window and shows the
    /// received items. The returned view is kept in viewObj and passed back on the next call.
    /// </summary>
    private void OnLimitWuJiangRewardClick(BoxRewardItem item)
    {
        if (item.status == 1)
        {
            var allWuJiangNames = SingletonBehaviour<HttpWrapper>.instance.GetAllWuJiangNames();

            SingletonBehaviour<HttpWrapper>.instance.RewardLimitWuJiang(item.needCount, resp =>
            {
                if (resp.success)
                {
                    LoadValue();

                    SingletonBehaviour<TopWindowContent>.instance.UpdateValue();

                    ReceivedItemView.ShowReceivedItemView(gameObject, viewObj, item.rewardItems, allWuJiangNames, obj =>
                    {
                        viewObj = obj;
                    });
                }
            }, null);
        }
    }

    private void OnLimitWuJiangBtnClick(GameObject sender)
    {
        // A single draw goes ahead when it is free or the gold check for myResp.money passes. The
        // consume report is sent before the server request.
        if (myResp.isFree || myResp.nextFreeTime <= 0 || SingletonBehaviour<TopWindowContent>.instance.CheckGold(myResp.money))
        {
            var http = SingletonBehaviour<HttpWrapper>.instance;
            SingletonBehaviour<GenSDKHelper>.instance.consume(http.serverDbName, http.serverName, http.PlayerInfo.playerId,
                http.PlayerInfo.nickName, myResp.money, string.Format("LimitWuJiang_{0}", 1), http.PlayerInfo.gold, 1);

            // 抽之前的武将列表
            allWuJiangNames = SingletonBehaviour<HttpWrapper>.instance.GetAllWuJiangNames();

            SingletonBehaviour<HttpWrapper>.instance.StartLimitWuJiang(true, (StartLimitWuJiangResp resp) =>
            {
                if (resp.success)
                {
                    LoadValue();

                    // Stopping and then starting again restarts the countdown loop even if it had
                    // already exited.
                    StopCoroutine("ShowFreeTime");
                    StartCoroutine("ShowFreeTime");

                    StartCoroutine(ShowResult(resp.rewardItems, true));
                }
            }, null);
        }
    }

    private void OnLimitWuJiangTenBtnClick(GameObject sender)
    {
        // The ten draw has no free path and always needs the gold check for tenMoney. It does not
        // restart the countdown.
        if (SingletonBehaviour<TopWindowContent>.instance.CheckGold(myResp.tenMoney))
        {
            var http = SingletonBehaviour<HttpWrapper>.instance;
            SingletonBehaviour<GenSDKHelper>.instance.consume(http.serverDbName, http.serverName, http.PlayerInfo.playerId,
                http.PlayerInfo.nickName, myResp.tenMoney, string.Format("LimitWuJiang_{0}", 10), http.PlayerInfo.gold, 1);

            // 抽之前的武将列表
            allWuJiangNames = SingletonBehaviour<HttpWrapper>.instance.GetAllWuJiangNames();

            SingletonBehaviour<HttpWrapper>.instance.StartLimitWuJiang(false, (StartLimitWuJiangResp resp) =>
            {
                if (resp.success)
                {
                    LoadValue();

                    StartCoroutine(ShowResult(resp.rewardItems, false));
                }
            }, null);
        }
    }

    /// <summary>
    /// Reveals results one at a time, 0.2 s apart, using rewardItems[0] for a single draw or the
    /// first ten items for a ten draw. Only then is the continue prompt enabled. Rewards whose
    /// names start with wujiang_ are then sent to the hero window, with count used as the star
    /// value.
    /// </summary>
    private IEnumerator ShowResult(List<RewardItem> rewardItems, bool isOne)
    {
        resultPanel.SetActive(true);
        stretch.SetActive(true);

        continueObj.SetActive(false);

        // hide all props
        oneProp.gameObject.SetActive(false);
        for (int i = 0; i < tenProps.Count; i++)
        {
            tenProps[i].gameObject.SetActive(false);
        }

        if (isOne)
        {
            oneProp.gameObject.SetActive(true);
            oneProp.BindValue(rewardItems[0], false);

            StartCoroutine(ShowItem(oneProp.gameObject));
            yield return new WaitForSeconds(0.2f);
        }
        else
        {
            oneProp.gameObject.SetActive(false);
            for (int i = 0; i < tenProps.Count; i++)
            {
                tenProps[i].gameObject.SetActive(true);
                tenProps[i].BindValue(rewardItems[i], false);

                StartCoroutine(ShowItem(tenProps[i].gameObject));
                yield return new WaitForSeconds(0.2f);
            }
        }

        continueObj.SetActive(true);

        //武将通知
        var shoWuJiangs = new List<ShowWuJiangItem>();
        foreach (var r in rewardItems)
        {
            if (r.itemName.StartsWith("wujiang_"))
            {
                // isNew is true only for the first occurrence in this draw of a hero that was not
                // owned before. For example, one new hero drawn twice gives true, then false.
                shoWuJiangs.Add(new ShowWuJiangItem
                {
                    itemName = r.itemName,
                    star = r.count,
                    isNew = !shoWuJiangs.Exists(w => w.itemName.Equals(r.itemName)) && !allWuJiangNames.Contains(r.itemName)
                });
            }
        }
        if (shoWuJiangs.Count > 0)
        {
            showwujiang = ResetShowWuJiang;
            SingletonBehaviour<UIController>.instance.ShowWindow(SingletonBehaviour<UIController>.instance.gameObject,
                "ui_win_showwujiang", new object[] { shoWuJiangs, showwujiang });
        }

        // Starts after the hero window has opened. showDestiny then waits on hadgetWujiang before
        // acting.
        StartCoroutine(showDestiny(rewardItems));
    }

    //显示完武将界面过后转到这儿
    private void ResetShowWuJiang()
    {
        // The hero window calls this through the showwujiang callback. It clears the wait flag and
        // loads the 3D hero again.
        hadgetWujiang = false;
        Load3DWuJiang();
    }

    //弹授印
    private IEnumerator showDestiny(List<RewardItem> rewardItems)
    {
        while (hadgetWujiang)
        {
            yield return null;
        }

        // Collects the names of heroes missing from the pre-draw snapshot. A hero drawn twice
        // appears twice here.
        var zoomInWujiangs = rewardItems.FindAll(r =>
        {
            return r.itemName.StartsWith("wujiang_") && !allWuJiangNames.Contains(r.itemName);
        }).ConvertAll(r => r.itemName);

        DestinyHelper.ShowUnlockedDestines(zoomInWujiangs);
        yield return null;
    }

    private IEnumerator ShowItem(GameObject itemObj)
    {
        // Starts at 0.0001 scale, not zero. While the loop runs to 0.2 s, the scale follows
        // allTime/0.3, so it reaches about two thirds (0.1 s gives 0.33). The final line then sets
        // full size.
        var tf = itemObj.transform;
        var allTime = 0f;
        tf.localScale = Vector3.one * 0.0001f;
        while (allTime < 0.2f)
        {
            allTime += Time.deltaTime;
            yield return null;

            tf.localScale = Mathf.Clamp01(allTime / 0.3f) * Vector3.one;
        }
        tf.localScale = Vector3.one;
    }

    private void OnContinueClick(GameObject sender)
    {
        // Hiding the panel is enough, because ShowResult resets every slot each time it runs.
        resultPanel.SetActive(false);
    }

    private void OnRewardClick(GameObject sender)
    {
        // Opens the rank reward window with the server's response.
        SingletonBehaviour<HttpWrapper>.instance.CheckRankReward(2, (CheckRewardResp resp) =>
        {
            ShowWindow(gameObject, "ui_win_rankreward", new object[] { resp });
        });
    }

    private void OnShowSkillBtnClick(GameObject sender)
    {
        // Passes the featured hero's name to the skill window and hides the other windows.
        ShowWindowWithOthersHide(gameObject, "ui_win_showskill", new object[] { myResp.limitWuJiang });
    }

    // 左转
    private void OnLeftArrowPress(GameObject sender)
    {
        // Started by name so the release handler can stop it by name.
        StartCoroutine("RotateLeft");
    }

    private void OnLeftArrowRelease(GameObject sender)
    {
        StopCoroutine("RotateLeft");
    }

    // 右转
    private void OnRightArrowPress(GameObject sender)
    {
        StartCoroutine("RotateRight");
    }

    private void OnRightArrowRelease(GameObject sender)
    {
        StopCoroutine("RotateRight");
    }

    /// <summary>
    /// Adds 2 degrees of yaw to the model every frame until it is stopped, so the speed depends on
    /// frame rate (at 60 fps that is 120 degrees per second).
    /// </summary>
    private IEnumerator RotateLeft()
    {
        while (true)
        {
            var rotation = obj.transform.localEulerAngles;
            obj.transform.localRotation = Quaternion.Euler(rotation.x, rotation.y + 2, rotation.z);
            yield return null;
        }
    }

    /// <summary>
    /// The mirror of RotateLeft, taking 2 degrees per frame off the yaw.
    /// </summary>
    private IEnumerator RotateRight()
    {
        while (true)
        {
            var rotation = obj.transform.localEulerAngles;
            obj.transform.localRotation = Quaternion.Euler(rotation.x, rotation.y - 2, rotation.z);
            yield return null;
        }
    }

    private void OnCloseBtnClick(GameObject sender)
    {
        // Returns from this window with no parameters.
        ReturnBack(gameObject, null);
    }

    /// <summary>
    /// The cache group used by CacheAssets in DoInitShow and cleared by ClearGroup in DeActive.
    /// </summary>
    protected override string groupName { get { return "limitWuJiang"; } }
}
