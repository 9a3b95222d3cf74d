/*
 * Drives the explore screen, where up to three generals are sent out for a timed run and the
 * events they meet are played back over time. DoInitShow fetches the explore response into myResp,
 * caches the item prefabs, then calls LoadValue, which binds the panel for the idle (status 0) or
 * running/finished (status 1) state. While a run is in progress, the ShowEvent coroutine ticks
 * once a second, moving events whose time has passed from resultList into the event list, the
 * reward totals and the map. The same response also drives a paid or free "visit" draw with its
 * own countdown, and a level picker that sets which level the run uses.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public sealed class exploreUIManager : UIManager
{
    /// <summary>
    /// Rewards with these names are added to the experience and silver labels instead of becoming
    /// RewardItem rows.
    /// </summary>
    public const string WuJiangExp_Key = "exp_wujiang";
    public const string Silver_Key = "money_silver";

    public UILabel time;
    public UILabel exp;
    public UILabel silver;
    public ExploreWuJiangProp weekWuJiang;
    public List<ExploreWuJiangProp> dailyWuJiangs;
    public List<ExploreAddWuJiangProp> wuJiangProps;
    public ExploreEventList eventList;
    public ExploreRewardItemList rewardList;
    public UIButton exploreBtn;
    public UILabel exploreBtnLabel;
    public GameObject map;
    public UILabel startedLabel;

    public GameObject visitPanel;
    public List<RewardItemProp> visitRewardItemProps;
    public UILabel visitMoney;
    public GameObject visitCollider;
    public GameObject rewardObj;
    public GameObject addWuJiangObj;
    public GameObject guanqiaObj;
    public ExploreDaGuanList daguanList;
    public UISprite daguanIcon;
    public UILabel daguanName;
    public GameObject freeObj;
    public GameObject nextFreeTimeObj;
    public GameObject moneyObj;
    public UILabel nextFreeTime;
    public UILabel money;

    /// <summary>
    /// Server state for the screen; set in DoInitShow and read by nearly every method, so none of
    /// them may run before that callback.
    /// </summary>
    private InitExploreResp myResp;
    /// <summary>
    /// Events of the current run not yet reached, sorted by ascending seconds; ShowEvent only ever
    /// takes element 0.
    /// </summary>
    private List<EventResult> resultList = new List<EventResult>();
    /// <summary>
    /// Item rewards shown so far, merged by name; ShowEvent adds to it in place.
    /// </summary>
    private List<RewardItem> rewardItemList = new List<RewardItem>();
    /// <summary>
    /// Maps a general's name to the city of the latest event applied for them, used to place the
    /// map and the slot labels.
    /// </summary>
    private Dictionary<string, string> wuJiangDic = new Dictionary<string, string>();

    /// <summary>
    /// Built lazily in DoEnable and destroyed in DeActive.
    /// </summary>
    private GameObject cfwCam = null;
    private Camera main3DCamera;

    private GameObject viewObj;
    private GameObject ruleObj;

    /// <summary>
    /// Set true on the first OnDaGuanDetail call for a locked or current level; never set back to
    /// false in this class.
    /// </summary>
    private bool hideguanqia = false;

    protected override string groupName
    {
        get
        {
            return "explore";
        }
    }

    /// <summary>
    /// Fills the fields from the attached containers by fixed index, so the prefab must supply at
    /// least 9 labels, 25 objects, 1 button and 1 sprite in exactly this order.
    /// </summary>
    protected override void InitOther()
    {
        hideTopWindow = true;
        List<UILabel> labels = base.GetComponent<UILabelContainer>().labels;
        List<GameObject> pars = base.GetComponent<GameObjectContainer>().pars;
        List<UIButton> buttons = base.GetComponent<UIButtonContainer>().buttons;
        List<UISprite> sprites = base.GetComponent<UISpriteContainer>().sprites;

        time = labels[0];
        exp = labels[1];
        silver = labels[2];
        weekWuJiang = pars[0].AddComponent<ExploreWuJiangProp>();
        dailyWuJiangs = new List<ExploreWuJiangProp> { pars[1].AddComponent<ExploreWuJiangProp>(), pars[2].AddComponent<ExploreWuJiangProp>(), pars[3].AddComponent<ExploreWuJiangProp>() };
        wuJiangProps = new List<ExploreAddWuJiangProp> { pars[4].AddComponent<ExploreAddWuJiangProp>(), pars[5].AddComponent<ExploreAddWuJiangProp>(), pars[6].AddComponent<ExploreAddWuJiangProp>() };
        eventList = pars[7].AddComponent<ExploreEventList>();
        rewardList = pars[8].AddComponent<ExploreRewardItemList>();
        exploreBtn = buttons[0];
        exploreBtnLabel = labels[3];
        map = pars[9];
        startedLabel = labels[4];
        visitPanel = pars[10];
        visitRewardItemProps = new List<RewardItemProp> { pars[11].AddComponent<RewardItemProp>(), pars[12].AddComponent<RewardItemProp>(), pars[13].AddComponent<RewardItemProp>(), pars[14].AddComponent<RewardItemProp>(), pars[15].AddComponent<RewardItemProp>(), pars[16].AddComponent<RewardItemProp>() };
        visitMoney = labels[5];
        visitCollider = pars[17];
        rewardObj = pars[18];
        addWuJiangObj = pars[19];
        guanqiaObj = pars[20];
        daguanList = pars[21].AddComponent<ExploreDaGuanList>();
        daguanIcon = sprites[0];
        daguanName = labels[6];
        freeObj = pars[22];
        nextFreeTimeObj = pars[23];
        moneyObj = pars[24];
        nextFreeTime = labels[7];
        money = labels[8];

        // Picking a level in the list goes to OnDaGuanDetail.
        daguanList.OnDetailClick = OnDaGuanDetail;
    }

    protected override void DoInitShow(object[] pars, Action onFinished)
    {
        // onFinished is called only after both the server response and the asset caching are done.
        SingletonBehaviour<HttpWrapper>.instance.InitExplore(resp =>
        {
            myResp = resp;
            var assets = new List<string>();
            assets.Add("ui_item_explorereward");
            assets.Add("ui_item_exploreevent");
            assets.Add("ui_item_exploredaguan");
            SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, () =>
            {
                visitPanel.SetActive(false);
                // SetGuanQiaActive(false) always shows the explore button; LoadValue runs after it
                // so it can hide the button again while a run is in progress.
                SetGuanQiaActive(false);
                LoadValue();
                // Started here and again after each visit; it keeps updating the free-visit
                // countdown label for as long as nextFreeTime is above zero.
                StartCoroutine(ShowFreeTime());

                onFinished();

                RuleDialogView.ShowRuleDialogView(gameObject, ERuleDialogType.Explore);
                ReloadValue();
            }, assets.ToArray());
        }, null);
    }

    public override void AfterReloadValue()
    {
        ReloadValue();
    }

    private void ReloadValue()
    {
        SingletonBehaviour<HttpWrapper>.instance.LoadExploreResp(resp =>
        {
        }, null);
    }

    /// <summary>
    /// Undoes what DoEnable sets up: camera, top window binding and the ShowEvent coroutine.
    /// </summary>
    protected override void DeActive()
    {
        GameObject.Destroy(cfwCam);
        cfwCam = null;

        SingletonBehaviour<UI3DHelper>.instance.RecycleAll();

        SingletonBehaviour<TopWindowContent>.instance.BindUpdateOther(null);

        // Stopping by name only works because DoEnable starts ShowEvent with the string overload.
        StopCoroutine("ShowEvent");
    }

    protected override void DoEnable()
    {
        base.DoEnable();

        // The camera survives disable/enable cycles until DeActive destroys it, so it is only
        // built once per activation.
        if (cfwCam == null)
        {
            cfwCam = new GameObject("ExploreCam");
            main3DCamera = cfwCam.AddComponent<Camera>();
            // Clears only depth, so with depth 2 it draws the Default, Body and Weapon layers over
            // cameras with lower depth.
            main3DCamera.clearFlags = CameraClearFlags.Depth;
            main3DCamera.depth = 2;
            main3DCamera.cullingMask = 1 << LayerManager.Default | 1 << LayerManager.Body | 1 << LayerManager.Weapon;
            main3DCamera.fieldOfView = 30;
            main3DCamera.nearClipPlane = 0.01f;
            main3DCamera.farClipPlane = 300;
            main3DCamera.transform.localPosition = new Vector3(0.1f, 0.9f, 5.5f);
            main3DCamera.transform.localRotation = Quaternion.Euler(-2, 180, 0);
            main3DCamera.orthographic = false;
        }

        SingletonBehaviour<AudioManager>.instance.PlayBg("music_main", true, 2, 1f);

        // Any top window refresh will rebind the whole panel through LoadValue.
        SingletonBehaviour<TopWindowContent>.instance.BindUpdateOther(LoadValue);
        StartCoroutine("ShowEvent");
    }

    protected override void DoActive()
    {
        SingletonBehaviour<BattleCamera>.instance.E();
    }

    /// <summary>
    /// Redraws the free-visit countdown once a second from nextFreeTime in milliseconds; e.g.
    /// 3723000 ms shows "01:02:03". Hours are not wrapped at 24, so 90000000 ms shows "25:00:00".
    /// BindFreeTime runs before and after the loop so the free/paid widgets are right even when the
    /// loop body never runs.
    /// </summary>
    IEnumerator ShowFreeTime()
    {
        BindFreeTime();
        // The this != null check uses Unity's overloaded equality, so the loop stops once the
        // component is destroyed.
        while (this != null && myResp.resp.nextFreeTime > 0)
        {
            if (!nextFreeTimeObj.activeSelf)
                nextFreeTimeObj.SetActive(true);
            if (freeObj.activeSelf)
                freeObj.SetActive(false);
            TimeSpan now = TimeSpan.FromMilliseconds(myResp.resp.nextFreeTime);
            int hour = (int)now.TotalHours;
            int minute = now.Minutes;
            int seconds = now.Seconds;
            nextFreeTime.text = string.Format("{0}:{1}:{2}",CompleteZero(hour), CompleteZero(minute), CompleteZero(seconds));
            yield return new WaitForSeconds(1);
        }
        BindFreeTime();
    }

    private void BindFreeTime()
    {
        // Zero or less means the next visit is free: show the free marker and hide the timer and
        // the price.
        if (myResp.resp.nextFreeTime <= 0)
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
            money.text = myResp.exploreVisitMoney.ToString();
        }
    }

    /// <summary>
    /// Pads to two digits: 5 becomes "05", 12 stays "12", 100 stays "100".
    /// </summary>
    private string CompleteZero(int num)
    {
        return num < 10 ? ("0" + num) : (string.Empty + num);
    }

    /// <summary>
    /// Plays a run back in real time. The elapsed seconds are the grade's total hours times 3600,
    /// minus leaveTime converted from ms; e.g. 4 hours gives 14400, and leaveTime 10800000 ms
    /// leaves 10800 s, so 3600 s have passed and the label shows 1 h 0 min. Each tick applies at
    /// most one pending event, the first of resultList, once its seconds are exceeded.
    /// </summary>
    IEnumerator ShowEvent()
    {
        // Starts from the totals already on the labels (set by getAllRewards via LoadValue), so
        // events added here stack on what was shown before.
        int exp_val = string.IsNullOrEmpty(exp.text) ? 0 : int.Parse(exp.text);
        int silver_val = string.IsNullOrEmpty(silver.text) ? 0 : int.Parse(silver.text);
        int leaveTimeTotalSeconds = myResp.resp.status == 0 ? 0 : ExploreGradeTbl.getHour(myResp.resp.grade) * 3600;
        string eventStarted = Localization.instance.Get("explorestarted");
        while (myResp.resp.status != 0 && myResp.resp.leaveTime > 0)
        {
            TimeSpan leaveT = TimeSpan.FromSeconds(leaveTimeTotalSeconds - myResp.resp.leaveTime / 1000);
            int hour = Mathf.FloorToInt((float)leaveT.TotalHours);
            int minute = leaveT.Minutes;
            
            time.text = string.Format(Localization.instance.Get("exploretime"), hour, minute);
            int seconds = (int)leaveT.TotalSeconds;
            // Cycles zero to three trailing dots on the "started" text, one step per elapsed
            // second.
            int mod = seconds % 4;
            switch (mod)
            {
                case 0: startedLabel.text = eventStarted; break;
                case 1: startedLabel.text = eventStarted + "."; break;
                case 2: startedLabel.text = eventStarted + ".."; break;
                case 3: startedLabel.text = eventStarted + "..."; break;
            }

            if (resultList.Count > 0 && seconds > resultList[0].seconds)
            {
                EventResult result = resultList[0];
                eventList.Add(result, eventList.Data.Length - 1);
                AddResult(result, rewardItemList, ref exp_val, ref silver_val);
                exp.text = exp_val.ToString();
                silver.text = silver_val.ToString();
                SortRewardList(rewardItemList);
                rewardList.UpdateList(rewardItemList);
                rewardList.Reposition();

                // Record the general's newest city, then move that general's slot and the map to
                // it.
                if (wuJiangDic.ContainsKey(result.wuJiang))
                {
                    wuJiangDic[result.wuJiang] = result.city;
                }
                else
                {
                    wuJiangDic.Add(result.wuJiang, result.city);
                }
                for (int i = 0; i < wuJiangProps.Count; i++)
                {
                    if (result.wuJiang.Equals(wuJiangProps[i].wuJiangName))
                    {
                        wuJiangProps[i].UpdateCity(result.city);
                        UpdateMap(result.city);
                    }
                }
                UpdateWuJiangPos();

                // Remove only after applying, so the next tick looks at the following event.
                resultList.RemoveAt(0);
            }

            yield return new WaitForSeconds(1);
        }

        // Reached when a run's leaveTime is zero or less, including when the coroutine starts
        // after the run has ended.
        if (myResp.resp.status != 0 && myResp.resp.leaveTime <= 0)
        {
            ShowExploreDone();
        }
    }

    /// <summary>
    /// Returns the map markers of the slots that hold a general, in slot order; UpdateWuJiangPos
    /// uses this to spread overlapping markers.
    /// </summary>
    private List<UnityEngine.Transform> GetOtherWuJiangsTrans()
    {
        var ret = new List<UnityEngine.Transform>();
        for (int i = 0; i < wuJiangProps.Count; i++)
        {
            var p = wuJiangProps[i];
            if (!String.IsNullOrEmpty(p.wuJiangName))
            {
                ret.Add(p.mapWuJiangObj.transform);
            }
        }
        return ret;
    }
    /// <summary>
    /// Switches the panel to the "collect reward" state: every event of every general is listed,
    /// the reward totals cover the whole run, and each occupied slot gets the "done" city.
    /// </summary>
    private void ShowExploreDone()
    {
        var loc = Localization.instance;
        time.text = loc.Get("exploredone");
        exploreBtn.gameObject.SetActive(true);
        exploreBtnLabel.text = loc.Get("explorereward");

        startedLabel.text = string.Empty;

        List<EventResult> results = getResults(true);
        eventList.UpdateList(results, results.Count - 1);
        eventList.Reposition();
        // getAllRewards also overwrites the experience and silver labels with the full-run totals.
        rewardList.UpdateList(getAllRewards());
        rewardList.Reposition();

        for (int i = 0; i < wuJiangProps.Count; i++)
        {
            if (!String.IsNullOrEmpty(wuJiangProps[i].wuJiangName)) 
            {
                wuJiangProps[i].UpdateCity("done");
            }
        }
    }

    /// <summary>
    /// Rebinds the whole panel from myResp. Status 0 means idle: empty slots, zero totals and a
    /// start button. Status 1 is a run, in progress while leaveTime is above zero and finished
    /// otherwise. Any other status only rebinds the current level and the weekly and daily
    /// generals.
    /// </summary>
    private void LoadValue()
    {
        BindCurrenDaguan();

        if (myResp.resp.status == 0)
        {
            for (int i = 0; i < wuJiangProps.Count; i++)
            {
                // Slots get a 1-based index, which OnAddWuJiangClick receives back and uses after
                // subtracting one.
                wuJiangProps[i].BindValue(string.Empty, i + 1, myResp.resp.status, OnAddWuJiangClick);
            }

            Localization loc = Localization.instance;
            time.text = string.Empty;
            exploreBtn.gameObject.SetActive(true);
            exploreBtnLabel.text = loc.Get("explorestart");
            startedLabel.text = string.Empty;

            exp.text = "0";
            silver.text = "0";
            eventList.UpdateList(new List<EventResult>(), 0);
            rewardList.UpdateList(new List<RewardItem>());
        }
        else if (myResp.resp.status == 1)
        {
            if (myResp.resp.leaveTime > 0)
            {
                // Only events that have already happened are listed; the rest go into resultList
                // for ShowEvent.
                List<EventResult> results = getResults(false);
                eventList.UpdateList(results, results.Count - 1);
                eventList.Reposition();
                // Replaces the shared reward list that ShowEvent later adds to.
                rewardItemList = getAllRewards(false);
                rewardList.UpdateList(rewardItemList);
                rewardList.Reposition();
                exploreBtn.gameObject.SetActive(false);
                startedLabel.text = Localization.instance.Get("explorestarted");
            }
            else
            {
                exploreBtn.gameObject.SetActive(true);
                startedLabel.text = string.Empty;
            }

            for (int i = 0; i < wuJiangProps.Count; i++)
            {
                // Slots beyond the number of items sent on the run stay empty.
                string wuJiang = i >= myResp.resp.items.Count ? string.Empty : myResp.resp.items[i].wuJiang;
                // The third BindValue argument is 2 for a finished run, 1 for one in progress, and
                // the status (0) when idle.
                int unlock = myResp.resp.leaveTime <= 0 ? 2 : 1;
                wuJiangProps[i].BindValue(wuJiang, i + 1, unlock, OnAddWuJiangClick);
                if (myResp.resp.status == 1 && myResp.resp.leaveTime > 0 && !string.IsNullOrEmpty(wuJiang))
                {
                    if (wuJiangDic.ContainsKey(wuJiang))
                    {
                        wuJiangProps[i].UpdateCity(wuJiangDic[wuJiang]);
                        // The map is one transform, so when several generals are placed the last
                        // slot bound here decides where it ends up.
                        UpdateMap(wuJiangDic[wuJiang]);
                    }
                    else
                    {
                        wuJiangProps[i].UpdateCity(string.Empty);
                        UpdateMap(string.Empty);
                    }
                }
            }

            UpdateWuJiangPos();
        }
    }

    /// <summary>
    /// Rebinds the level header and plays each slot's effect, passing the same 1-based index as
    /// BindValue.
    /// </summary>
    private void UpdateCurrentDaguan()
    {
        BindCurrenDaguan();

        for (int i = 0; i < wuJiangProps.Count; i++)
        {
            wuJiangProps[i].PlayFx(i+1);
        }
    }

    private void BindCurrenDaguan()
    {
        // levelId is zero-based; the key is built from levelId + 1, matching the 1-based daguan
        // ids that OnDaGuanDetail compares against.
        string daguanKey = PVEHelper.GetDaGuanKey(myResp.levelId + 1);
        daguanIcon.spriteName = ResTableFullNameWrapper.GetItem("pve_daguan", daguanKey, "icon");
        daguanIcon.MakePixelPerfect();
        daguanName.text = ResTableFullNameWrapper.GetItem("pve_daguan", daguanKey, "name");

        weekWuJiang.BindValue(myResp.weeklyWuJiang);
        // Three daily slots are filled from dailyWuJiangs by index, so the response must hold at
        // least three entries.
        for (int i = 0; i < dailyWuJiangs.Count; i++)
        {
            dailyWuJiangs[i].BindValue(myResp.dailyWuJiangs[i]);
        }
    }

    /// <summary>
    /// An empty city falls back to the localized name of the start city, so the map shows the start
    /// before any event.
    /// </summary>
    private void UpdateMap(string city)
    {
        if (!string.IsNullOrEmpty(city))
        {
            map.transform.localPosition = ExploreCityTbl.getMapPos(city);
        }
        else
        {
            map.transform.localPosition = ExploreCityTbl.getMapPos(Localization.instance.Get("explorestartcity"));
        }
    }

    /// <summary>
    /// Markers whose x and y match within 0.01 are spread apart horizontally. For three markers all
    /// at (100, 40), they end at (150, 40), (100, 40) and (50, 40); a matching pair is moved 25
    /// each way. Positions are only compared, not cities, and the two-argument Vector3 sets z to 0.
    /// </summary>
    private void UpdateWuJiangPos()
    {
        var wujss = GetOtherWuJiangsTrans();
        if (wujss.Count == 2)
        {
            Vector3 pos1 = wujss[0].localPosition;
            Vector3 pos2 = wujss[1].localPosition;
            if (Math.Abs(pos1.x - pos2.x) < 0.01 && Math.Abs(pos1.y - pos2.y) < 0.01)
            {
                wujss[0].localPosition = new Vector3(pos1.x + 25, pos1.y);
                wujss[1].localPosition = new Vector3(pos2.x - 25, pos2.y);
            }
        }
        else if (wujss.Count == 3)
        {
            Vector3 pos1 = wujss[0].localPosition;
            Vector3 pos2 = wujss[1].localPosition;
            Vector3 pos3 = wujss[2].localPosition;
            if (Math.Abs(pos1.x - pos2.x) < 0.01 && Math.Abs(pos1.y - pos2.y) < 0.01 && Math.Abs(pos1.x - pos3.x) < 0.01 && Math.Abs(pos1.y - pos3.y) < 0.01)
            {
                wujss[0].localPosition = new Vector3(pos1.x + 50, pos1.y);
                wujss[2].localPosition = new Vector3(pos3.x - 50, pos3.y);
            }
            else if (Math.Abs(pos1.x - pos2.x) < 0.01 && Math.Abs(pos1.y - pos2.y) < 0.01)
            {
                wujss[0].localPosition = new Vector3(pos1.x + 25, pos1.y);
                wujss[1].localPosition = new Vector3(pos2.x - 25, pos2.y);
            }
            else if (Math.Abs(pos1.x - pos3.x) < 0.01 && Math.Abs(pos1.y - pos3.y) < 0.01)
            {
                wujss[0].localPosition = new Vector3(pos1.x + 25, pos1.y);
                wujss[2].localPosition = new Vector3(pos3.x - 25, pos3.y);
            }
            else if (Math.Abs(pos2.x - pos3.x) < 0.01 && Math.Abs(pos2.y - pos3.y) < 0.01)
            {
                wujss[1].localPosition = new Vector3(pos2.x + 25, pos2.y);
                wujss[2].localPosition = new Vector3(pos3.x - 25, pos3.y);
            }
        }
    }

    /// <summary>
    /// Splits the run's events by elapsed time. Events already passed, or all events when getAll is
    /// true, are returned sorted by seconds and update wuJiangDic; the others go into resultList,
    /// also sorted. With getAll true, resultList ends up empty.
    /// </summary>
    private List<EventResult> getResults(bool getAll = true)
    {
        resultList.Clear();
        int seconds = getSeconds();
        List<EventResult> results = new List<EventResult>();
        foreach (var item in myResp.resp.items)
        {
            foreach (var result in item.results)
            {
                if (getAll || seconds > result.seconds)
                {
                    // Events don't carry their general, so it is copied from the item before the
                    // event is used elsewhere.
                    result.wuJiang = item.wuJiang;
                    results.Add(result);
                    if (seconds > result.seconds)
                    {
                        // Events are visited item by item rather than in time order, so for one
                        // general the city of the last event visited here is kept.
                        if (wuJiangDic.ContainsKey(result.wuJiang))
                        {
                            wuJiangDic[result.wuJiang] = result.city;
                        }
                        else
                        {
                            wuJiangDic.Add(result.wuJiang, result.city);
                        }
                    }
                }
                else
                {
                    result.wuJiang = item.wuJiang;
                    resultList.Add(result);
                }
            }
        }
        results.Sort((x, y) =>
        {
            return x.seconds.CompareTo(y.seconds);
        });
        resultList.Sort((x, y) =>
        {
            return x.seconds.CompareTo(y.seconds);
        });
        return results;
    }

    /// <summary>
    /// Adds up rewards under the same time filter as getResults. Experience and silver go straight
    /// onto the labels, and other rewards come back merged by name and sorted.
    /// </summary>
    private List<RewardItem> getAllRewards(bool getAll = true)
    {
        int seconds = getSeconds();
        List<RewardItem> rewards = new List<RewardItem>();
        int exp = 0;
        int silver = 0;
        foreach (var item in myResp.resp.items)
        {
            foreach (var result in item.results)
            {
                if (getAll || seconds > result.seconds)
                {
                    AddResult(result, rewards, ref exp, ref silver);
                }
            }
        }
        // The locals shadow the label fields, so this. is needed to reach the labels.
        this.exp.text = exp.ToString();
        this.silver.text = silver.ToString();
        SortRewardList(rewards);
        return rewards;
    }

    /// <summary>
    /// Elapsed seconds of the run: total duration from the grade's hour count minus the remaining
    /// time. For 8 hours (28800 s) and leaveTime 7200000 ms (7200 s) it returns 21600.
    /// </summary>
    private int getSeconds()
    {
        int total = ExploreGradeTbl.getHour(myResp.resp.grade) * 3600;
        TimeSpan leave = TimeSpan.FromMilliseconds(myResp.resp.leaveTime);
        int leaveTimeSeconds = (int)leave.TotalSeconds;
        int seconds = total - leaveTimeSeconds;
        return seconds;
    }

    /// <summary>
    /// Adds one event to the running totals. Events with eventId -1 give nothing. Experience and
    /// silver go into the ref counters, and any other reward is added to the count of the existing
    /// row with that name, or to a newly created row.
    /// </summary>
    private void AddResult(EventResult result, List<RewardItem> rewards, ref int expVal, ref int silverVal)
    {
        if (result.eventId == -1)
            return;
        if (result.rewardName.Equals(WuJiangExp_Key))
        {
            expVal += result.rewardCount;
        }
        else if (result.rewardName.Equals(Silver_Key))
        {
            silverVal += result.rewardCount;
        }
        else
        {
            RewardItem r;
            var tempR = rewards.Find(rr => rr.itemName.Equals(result.rewardName));
            if (tempR == null)
            {
                r = new RewardItem();
                r.itemName = result.rewardName;
                rewards.Add(r);
            }
            else
            {
                r = tempR;
            }
            r.count += result.rewardCount;
        }
    }

    /// <summary>
    /// Both comparers put larger values first: higher DropColor before lower, then higher count
    /// before lower; Sort&lt;RewardItem&gt;.By combines them into one comparison.
    /// </summary>
    private void SortRewardList(List<RewardItem> rewards)
    {
        Func<RewardItem, RewardItem, int> sortCountHandle = (x, y) =>
            {
                return y.count.CompareTo(x.count);
            };
        Func<RewardItem, RewardItem, int> sortColorHandle = (x, y) =>
            {
                string xName = x.itemName;
                int xNameColor = DropHelper.DropColor(xName);
                string yName = y.itemName;
                return DropHelper.DropColor(yName).CompareTo(xNameColor);
            };

        rewards.Sort(Sort<RewardItem>.By(sortColorHandle, sortCountHandle));
    }

    /// <summary>
    /// index is the 1-based slot number from BindValue. When the VIP level is enough, idle mode
    /// opens the formation window; otherwise the map is recentred on that slot's general's last
    /// known city.
    /// </summary>
    private void OnAddWuJiangClick(int index)
    {
        int myVip = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.VipLevel;
        int needVip = ExploreWuJiangCountTbl.getUnlockVip(index);
        if (myVip >= needVip)
        {
            if (myResp.resp.status == 0)
            {
                Action<object[]> func = AddWuJiang;
                // The formation window gets the callback and the number of unlocked slots.
                int count = wuJiangProps.FindAll(wuJ => wuJ.isUnlock).Count;
                ShowWindow(gameObject, "ui_win_exploreformation", new object[] { func, count }, true, null);
            }
            else
            {
                string wujiangName = wuJiangProps[index - 1].wuJiangName;
                if (!string.IsNullOrEmpty(wujiangName))
                {
                    UpdateMap(wuJiangDic.ContainsKey(wujiangName) ? wuJiangDic[wujiangName] : string.Empty);
                }
            }
        }
        else
        {
            // LoadValue is passed in so the panel can be rebound from that helper.
            CheckStatusHelper.CheckExploreVIP(LoadValue, needVip);
            SingletonBehaviour<FloatView>.instance.Show(Localization.instance.Get("explorevipnotenough"), 2, 0.5f);
        }
    }

    /// <summary>
    /// Callback given to the formation window from OnAddWuJiangClick and OnExploreBtnClick; its
    /// argument is not read.
    /// </summary>
    private void AddWuJiang(object[] obj)
    {
        resultList = getResults(false);
        LoadValue();
    }

    /// <summary>
    /// The same button starts a run when idle and collects the reward once a run has ended; while a
    /// run is in progress neither branch applies.
    /// </summary>
    private void OnExploreBtnClick(GameObject sender)
    {
        if (myResp.resp.status == 0)
        {
            Action<object[]> func = AddWuJiang;
            int count = wuJiangProps.FindAll(wuJ => wuJ.isUnlock).Count;
            ShowWindow(gameObject, "ui_win_exploreformation", new object[] { func, count }, true, null);
        }
        else if (myResp.resp.status == 1 && myResp.resp.leaveTime <= 0)
        {
            // The owned generals are read before the request so ReceivedItemView gets the list
            // from before the reward.
            var namelist = SingletonBehaviour<HttpWrapper>.instance.GetAllWuJiangNames();
            SingletonBehaviour<HttpWrapper>.instance.GetExploreReward(resp =>
            {
                if (resp.success)
                {
                    // Clear the per-run caches before LoadValue rebinds, so no leftover cities or
                    // events carry into the next run.
                    wuJiangDic.Clear();
                    resultList.Clear();
                    rewardItemList.Clear();
                    SortRewardList(resp.rewardItems);
                    ReceivedItemView.ShowReceivedItemView(gameObject, viewObj, resp.rewardItems, namelist, o => viewObj = o, true);
                    LoadValue();
                    SingletonBehaviour<TopWindowContent>.instance.UpdateValue();
                }
            }, null);
        }
    }

    /// <summary>
    /// A visit needs the VIP level from the response. A free visit runs at once; a paid one first
    /// checks gold and then asks for confirmation with the price.
    /// </summary>
    private void OnVisitBtnClick(GameObject sender)
    {
        var loc = Localization.instance;
        if (CheckStatusHelper.CheckExploreVisitVIP(myResp.exploreVisitVIP))
        {
            if (myResp.resp.nextFreeTime > 0 && !SingletonBehaviour<TopWindowContent>.instance.CheckGold(myResp.exploreVisitMoney))
            {
                return;
            }
            if (myResp.resp.nextFreeTime <= 0)
            {
                Visit();
            }
            else
            {
                ShowBuyCountAlertView(loc.Get("BuyTitle"), loc.Get("explorevisithint"), myResp.exploreVisitMoney, loc.Get("cancel"), null, loc.Get("sure"), () =>
                {
                    Visit();
                }, false, "ui_com_yuanbao1");
            }
        }
    }

    /// <summary>
    /// Repeats a visit from the visit panel, with only the gold check: no VIP check and no
    /// confirmation.
    /// </summary>
    private void OnVisitAgainBtnClick(GameObject sender)
    {
        if (myResp.resp.nextFreeTime > 0 && !SingletonBehaviour<TopWindowContent>.instance.CheckGold(myResp.exploreVisitMoney))
        {
            return;
        }
        Visit();
    }

    /// <summary>
    /// Requests a visit draw and shows it. The owned generals are read first so the drops can be
    /// split into generals already owned, reported in a floating message, and new ones, which are
    /// passed to DestinyHelper.
    /// </summary>
    private void Visit()
    {
        var namelist = SingletonBehaviour<HttpWrapper>.instance.GetAllWuJiangNames();
        SingletonBehaviour<HttpWrapper>.instance.ExploreVisit(resp =>
        {
            if (resp.success)
            {
                visitPanel.SetActive(true);
                // The collider stays active while ShowReward runs; ShowReward turns it off at the
                // end.
                visitCollider.SetActive(true);
                visitMoney.text = myResp.exploreVisitMoney.ToString();
                int rewardIndex = 0;
                // Binds one reward per prop by index, so the response must have at least as many
                // rewards as there are props (six); each is hidden until ShowReward reveals it.
                for (; rewardIndex < visitRewardItemProps.Count; rewardIndex++)
                {
                    visitRewardItemProps[rewardIndex].BindValue(resp.rewardItems[rewardIndex], false);
                    visitRewardItemProps[rewardIndex].gameObject.SetActive(false);
                }
                StartCoroutine(ShowReward());
                SingletonBehaviour<TopWindowContent>.instance.UpdateValue();

                var drops = resp.rewardItems.FindAll(r => r.itemName.StartsWith("wujiang_"));
                if (drops.Count > 0)
                {
                    var dropsName = resp.rewardItems.FindAll(r => r.itemName.StartsWith("wujiang_") && namelist.Contains(r.itemName)).ConvertAll(r => DropHelper.DropTitle(r.itemName));
                    if (dropsName.Count > 0)
                    {
                        string temp = string.Join(",", dropsName.ToArray());
                        SingletonBehaviour<FloatView>.instance.Show(string.Format(Localization.instance.Get("lookforexistwujiang"), temp), 2, 0.5f);
                    }
                    var drops_all_temp = resp.rewardItems.FindAll(r => r.itemName.StartsWith("wujiang_") && !namelist.Contains(r.itemName)).ConvertAll(r => r.itemName);
                    DestinyHelper.ShowUnlockedDestines(drops_all_temp);
                }
                // The paid/free state may have changed with this visit, so the countdown is
                // restarted.
                StartCoroutine(ShowFreeTime());
            }
        }, null);
    }

    /// <summary>
    /// Pops the visit rewards in one at a time. The scale grows as t / 0.3 while t stays under 0.2,
    /// so it reaches about two thirds (e.g. 0.5 at t = 0.15) and is then snapped to 1, followed by
    /// a 0.1 s pause before the next item.
    /// </summary>
    IEnumerator ShowReward()
    {
        for (int i = 0; i < visitRewardItemProps.Count; i++)
        {
            visitRewardItemProps[i].gameObject.SetActive(true);
            var item = visitRewardItemProps[i].transform;
            float t = 0f;
            item.localScale = Vector3.one * 0.0001f;
            while (t < 0.2f)
            {
                t += Time.deltaTime;
                yield return null;
                item.localScale = Mathf.Clamp01(t / 0.3f) * Vector3.one;
            }
            item.localScale = Vector3.one;

            yield return new WaitForSeconds(0.1f);
        }
        visitCollider.SetActive(false);
    }

    private void OnVisitCloseClick(GameObject sender)
    {
        OnVisitStretchClick(sender);
    }

    private void OnVisitStretchClick(GameObject sender)
    {
        visitPanel.SetActive(false);
    }

    private void OnRuleClick(GameObject sender)
    {
        RuleView.ShowRuleView(gameObject, ruleObj, ERuleType.Explore, o => ruleObj = o);
    }

    private void OnRuleCloseClick(GameObject sender)
    {
        ruleObj.SetActive(false);
    }

    private void OnCloseBtnClick(GameObject sender)
    {
        ReturnBack(sender);
    }

    private void OnExploreStretchClick(GameObject sender)
    {
        OnCloseBtnClick(sender);
    }

    /// <summary>
    /// Toggles the level picker: if it is open, close it and refresh the header; it can only be
    /// opened when idle, since the level cannot change during a run.
    /// </summary>
    private void OnCurrentDaguanClick(GameObject sender)
    {
        if (guanqiaObj.activeSelf)
        {
            SetGuanQiaActive(false);
            UpdateCurrentDaguan();
        }
        else if (myResp.resp.status == 0)
        {
            SetGuanQiaActive(true);
            List<DaGuanIndex> daguans = SingletonBehaviour<HttpWrapper>.instance.getPVEDaGuans();
            daguanList.UpdateList(daguans);
            // Here levelId indexes the daguan list directly (zero-based).
            daguanList.CheckedValue = daguans[myResp.levelId];
        }
        else
        {
            SingletonBehaviour<FloatView>.instance.Show(Localization.instance.Get("exploredaguantip"), 2, 0.5f);
        }
    }

    /// <summary>
    /// Locked levels, or the level already chosen, cause no server call: the first such pick only
    /// sets hideguanqia, and later ones refresh the header. Any other level is sent to the server
    /// as the zero-based id - 1, and the header is refreshed in the callback.
    /// </summary>
    private void OnDaGuanDetail(DaGuanIndex daguan)
    {
        if (daguan.locked || myResp.levelId == daguan.id - 1)
        {
            if (hideguanqia)
            {
                UpdateCurrentDaguan();
            }
            else
            {
                hideguanqia = true;
            }
        }
        else
        {
            SingletonBehaviour<HttpWrapper>.instance.ChangeExploreLevelId(daguan.id - 1, ret =>
            {
                UpdateCurrentDaguan();
            }, null);
        }
    }

    private void OnGuanQiaCloseBtnClick(GameObject sender)
    {
        SetGuanQiaActive(false);
        UpdateCurrentDaguan();
    }

    /// <summary>
    /// The picker and the reward/formation panels take turns; hiding the picker always shows the
    /// explore button again, so callers that care about its state must set it afterwards.
    /// </summary>
    private void SetGuanQiaActive(bool showGuanQia)
    {
        if (showGuanQia)
        {
            guanqiaObj.SetActive(true);
            rewardObj.SetActive(false);
            addWuJiangObj.SetActive(false);
            
            exploreBtn.gameObject.SetActive(false);
        }
        else
        {
            guanqiaObj.SetActive(false);
            rewardObj.SetActive(true);
            addWuJiangObj.SetActive(true);
            
            exploreBtn.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Returns false while a child named "ui_win_ruledialog" exists and is active, and true
    /// otherwise.
    /// </summary>
    private bool ShowHint(GameObject obj)
    {
        var ruleDialog = gameObject.transform.Find("ui_win_ruledialog");
        return !(ruleDialog != null && ruleDialog.gameObject.activeSelf);
    }
}
