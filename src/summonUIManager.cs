/*
 * Runs a screen for recruiting characters with collected souls. It merges the server's summon list
 * with table rows flagged for display, sorts the result, and shows the selected entry's stars,
 * country, skills and soul progress beside a 3D model drawn by a dedicated camera. A bird model
 * loops fly and stand animations in the background. A summon request plays a kneel animation, then
 * a scaled-in result popup. The methods share `wujiangs`, `checkIndex`, `currentWuJiang` and
 * `currentObj`. `DoEnable` must create `cfwCam` before `doHide` or `doUnhide` touch it.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Pathfinding.Serialization.JsonFx;
using ProtoBuf;
using LocalUtils;

using UnityEngine;
public sealed class summonUIManager : UIManager
{
    /// <summary>
    /// Used as the animation slot for the kneel action in `DoAni` and `OnSummonBtnClick`, and also
    /// as the `pars` index of `stretch` in `InitOther`.
    /// </summary>
    private const int Kneel = 10;
    public UILabel wuJiangName;
    public List<GameObject> backStars;
    public List<GameObject> stars;
    public UISprite talent;
    public UISprite country;
    public List<SummonSkillProp> skills;
    public UISlider slider;
    public UILabel soulCount;
    public UIButton summonBtn;
    public SummonWuJiangList wuJiangList;
    public FingerMove fingerMove;
    public GameObject goDetail;
    public GameObject goHint;
    public UISprite icon, frame;
    public GameObject result, goContinue, goContinueHint;
    public UI3DFX uiFx;
    public GameObject stretch;
    public UI3DFX leftFX, rightFX;
    public UILabel btnLabel;
//============================
    private List<WuJiangBase> wujiangs = new List<WuJiangBase>();
    private GameObject currentObj;
    private GameObject cfwCam;
    private Camera main3DCamera;
    private WuJiangBase currentWuJiang;
    /// <summary>
    /// Position of the checked entry in `wujiangs`; the swipe handlers keep it within 0..Count-1.
    /// </summary>
    private int checkIndex;
    private IResTable actorTbl;
    private bool showRandomAction;
    /// <summary>
    /// `reload3d` is cleared only while `DoUpdateValue` runs, so `LoadWuJiangDetail` skips
    /// rebuilding the model; `groupName` names the cache group every `CacheAssets` call here uses.
    /// </summary>
    private bool reload3d = true;    protected override string groupName
    {
        get
        {
            return "summon";
        }
    }

    /// <summary>
    /// Wires fields from the container components by fixed position, so the prefab's list order
    /// must match: `pars` needs at least 25 entries (0–10 singles, 11–17 back stars, 18–24 stars).
    /// </summary>
    protected override void InitOther()
    {
        resetTopWindow = true;
        List<UILabel> uiLabels = GetComponent<UILabelContainer>().labels;
        List<UISprite> uiSprites = GetComponent<UISpriteContainer>().sprites;
        List<UISlider> uiSliders = GetComponent<UISliderContainer>().sliders;
        List<GameObject> pars = GetComponent<GameObjectContainer>().pars;
        List<UI3DFX> uiFxes = GetComponent<UI3DFxContainer>().ui3dFx;
        List<UIButton> uiButtons = GetComponent<UIButtonContainer>().buttons;
        wuJiangName = uiLabels[0];
        talent = uiSprites[0];
        country = uiSprites[1];
        // `AddComponent` adds new components each time this runs, one skill view per slot 0–2.
        this.skills = new List<SummonSkillProp> {
            pars[0].AddComponent<SummonSkillProp>(),
            pars[1].AddComponent<SummonSkillProp>(),
            pars[2].AddComponent<SummonSkillProp>() };
        slider = uiSliders[0];
        soulCount = uiLabels[1];
        summonBtn = uiButtons[0];
        wuJiangList = pars[3].AddComponent<SummonWuJiangList>();
        fingerMove = pars[4].AddComponent<FingerMove>();
        goDetail = pars[5];
        goHint = pars[6];
        icon = uiSprites[2];
        frame = uiSprites[3];
        result=pars[7];
        goContinue = pars[8];
        goContinueHint = pars[9];
        uiFx = uiFxes[0];
        stretch = pars[Kneel];
        leftFX = uiFxes[1];
        rightFX = uiFxes[2];
        btnLabel = uiLabels[2];
        backStars = pars.GetRange( 11, 7);
        stars = pars.GetRange(18, 7);
        // Clicking a list entry and swiping both flow into the selection; a left swipe moves
        // forward through `wujiangs`, a right swipe backward.
        wuJiangList.OnDetailClick = LoadWuJiangDetail;
        fingerMove.onSlideLeft = MoveNext;
        fingerMove.onSlideRight = MoveBefore;
    }

    private string SceneName { get{ return "dl";} }
    private LightmapTime LightTime { get { return LightmapTime.Day; } }

    private void MoveBefore()
    {
        // At the first entry a right swipe does nothing; the index never goes negative.
        if (checkIndex <= 0)
           return;
        checkIndex--;
        wuJiangList.CheckedValue = wujiangs[checkIndex];
    }

    private void MoveNext()
    {
        // At the last entry (or with an empty list, Count - 1 = -1) a left swipe does nothing.
        if (checkIndex >= wujiangs.Count - 1)
            return;
        checkIndex++;
        wuJiangList.CheckedValue = wujiangs[checkIndex];
    }
    #region UI加载和刷新

    //Destroy element wuJiang
    public override void doHide()
    {
        // The 3D model is destroyed on hide and rebuilt by `Reload3DWuJiang` in `doUnhide`.
        if (currentObj != null)
        {
            Destroy(currentObj);
            currentObj = null;
        }
        cfwCam.SetActive(false);
        SingletonBehaviour<UI3DHelper>.instance.RecycleAll();
    }

    public override void doUnhide()
    {
        // Restores the scene, restarts the bird coroutine, refreshes data with the model reload
        // suppressed, then reloads the model once explicitly. `currentWuJiang` must already be set
        // because `DoUpdateValue` reads its name.
        cfwCam.SetActive(true);
        SingletonBehaviour<UI3DHelper>.instance.ShowScene(SceneName, Vector3.zero, Vector3.zero, LightTime);
        DoShow3D();
        DoUpdateValue();
        Reload3DWuJiang();
    }

    #endregion


    //当前武将
    private void LoadWuJiangDetail(WuJiangBase wuJ)
    {
        // `FindIndex` also assigns `currentWuJiang`, which is then set to `wuJ` anyway; an unknown
        // name yields index 0.
        checkIndex = FindIndex(wuJ.name);
        currentWuJiang = wuJ;

        if (reload3d)
            Reload3DWuJiang();

        // `arr[0]` is the display title and `arr[1]` a numeric country code.
        string[] arr = actorTbl.GetRow(wuJ.name, "title", "country");

        wuJiangName.text = arr[0];
        talent.spriteName = AssetHelper.TalentIcon(wuJ.name);
        // Back stars show the star ceiling and front stars the entry's star level: with a ceiling
        // of 5 and star 3, five of the seven back slots and three of the seven front slots are
        // active.
        int maxStar = SingletonBehaviour<HttpWrapper>.instance.SysInfo.maxWuJiangStar;
        for (int i = 0; i < backStars.Count; i++)
            backStars[i].SetActive(i < maxStar);
        for (int i = 0; i < stars.Count; i++)
            stars[i].SetActive(i < wuJ.star);
        // Codes 0–3 each pick a sprite; any other code leaves the previously shown sprite in
        // place.
        int c = Convert.ToInt32(arr[1]);
        if (c == 0)
        {
            country.spriteName = "ui_com_wei1";
        }
        else if (c == 1)
        {
            country.spriteName = "ui_com_shu1";
        }
        else if (c == 2)
        {
            country.spriteName = "ui_com_wu1";
        }
        else if (c == 3)
        {
            country.spriteName = "ui_com_qun1";
        }
        country.MakePixelPerfect();
        // Drops the first 8 characters of the name, so names must be at least 8 characters long.
        // The remainder plus 0, 1 and 2 forms the three skill ids.
        string name = wuJ.name.Substring(8);
        for (int i = 0; i < 3; i++)
        {
            skills[i].BindValue(name + i, 77);
        }
        //progress
        if (wuJ.isWuJiang)
        {
            // An owned entry at the star ceiling shows a full bar and no count. Otherwise the bar
            // tracks souls toward the next star-up: 30 of 50 gives "30/50" and 0.6.
            if (wuJ.star == SingletonBehaviour<HttpWrapper>.instance.SysInfo.maxWuJiangStar)
            {
                soulCount.text = string.Empty;
                slider.value = 1;
            }
            else
            {
                soulCount.text = wuJ.soulCount + "/" + wuJ.nextStarupSoul;
                slider.value = 1f * wuJ.soulCount / wuJ.nextStarupSoul;
            }
            btnLabel.text = Localization.instance.Get("summon_haswujiang");
            // Owned entries cannot be summoned again, so the button is shown disabled with the
            // "already owned" label.
            ButtonHelper.SetButtonEnabledOrange(summonBtn, false, false);
        }
        else
        {
            // Unowned entries track souls toward the recruit cost; the button enables only once
            // souls reach it: 80/80 enables, 79/80 does not.
            int soulRescruit = wuJ.soulRescruit;
            soulCount.text = wuJ.soulCount + "/" + soulRescruit;
            slider.value = 1f * wuJ.soulCount / soulRescruit;
            btnLabel.text = Localization.instance.Get("summon");
            ButtonHelper.SetButtonEnabledOrange(summonBtn, wuJ.soulCount >= soulRescruit, true);
        }
    }

    private void LoadValue()
    {
        // An empty list shows the hint panel instead of details.
        if (wujiangs.Count == 0)
        {
            goDetail.SetActive(false);
            goHint.SetActive(true);
            wuJiangList.UpdateList(wujiangs, 0);
        }
        else
        {
            goDetail.SetActive(true);
            goHint.SetActive(false);
            // Always selects the first sorted entry; `FindIndex` returns 0 here and points
            // `currentWuJiang` at that entry.
            checkIndex = FindIndex(wujiangs[0].name);
            wuJiangList.UpdateList(wujiangs, checkIndex);
        }
    }

    protected override void DoInitShow(object[] pars, Action onFinished)
    {
        // The server response arrives asynchronously. The actor table, merged list and cached
        // assets must all be ready before `LoadValue` fills the UI, and `onFinished` is signalled
        // only after that.
        SingletonBehaviour<HttpWrapper>.instance.InitSummon(resp =>
        {
            actorTbl = ResTableContainer.Get("actor");
            wujiangs = GetAllWuJiang(resp);
            SortList();
            List<string> assets = new List<string>();
            AddAsset(assets, "ui_item_summonwujiang");
            SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, () =>
              {
                  // Result and overlay layers start hidden; only a successful summon shows them.
                  result.SetActive(false);
                  goContinue.SetActive(false);
                  goContinueHint.SetActive(false);
                  stretch.SetActive(false);
                  SingletonBehaviour<UI3DHelper>.instance.Load3DSence(SceneName);
                  LoadValue();
                  onFinished();
              }, assets.ToArray());
        }, null);
    }

    /// <summary>
    /// Mutates and returns the list it receives. Each `startAni` row whose `startShow` column is
    /// "1" and whose name is not already present gets a new entry, with recruit cost and initial
    /// star read from the actor table; soul count and ownership are not set here. The two columns
    /// are read in parallel, so row i of each refers to the same actor.
    /// </summary>
    private List<WuJiangBase> GetAllWuJiang(List<WuJiangBase> wuJs)
    {
        IResTable startAni = ResTableContainer.Get("startAni");
        string[] actorAr = startAni.GetCol("actorName");
        string[] startShowAr = startAni.GetCol("startShow");
        for (int i = 0; i < actorAr.Length; i++)
        {
            string wuJName = actorAr[i];
            if ("1".Equals(startShowAr[i]) && !wuJs.Exists(w => w.name.Equals(wuJName)))
            {
                wuJs.Add(new WuJiangBase
                {
                    name = wuJName,
                    soulRescruit = ResTableFullNameWrapper.GetIntItem("actor", wuJName, "soulRescruit"),
                    star = ResTableFullNameWrapper.GetIntItem("actor", wuJName, "initialstar")
                });
            }
        }
        return wuJs;
    }

    private void SortList()
    {
        // Comparers are handed to `Sort.By` in this order: unowned before owned (false sorts
        // before true), any souls before none, then soul deficit, then higher star first.
        var byIsWuJiang = new Func<WuJiangBase, WuJiangBase, int>((x, y) => x.isWuJiang.CompareTo(y.isWuJiang)); //false first
        var byIsSummon = new Func<WuJiangBase, WuJiangBase, int>((x, y) => (y.soulCount > 0).CompareTo(x.soulCount > 0)); //true first
        var byStar = new Func<WuJiangBase, WuJiangBase, int>((x, y) => y.star.CompareTo(x.star)); //high first
        var bySoul = new Func<WuJiangBase, WuJiangBase, int>((x, y) =>
        {
            // The deficit is souls minus cost. If both entries can afford recruitment they tie;
            // otherwise `d1y - d1x` favours the larger value. For example, x at 30/50 (-20) and y
            // at 10/50 (-40) give -20, so x comes first. An affordable x (+5) against y at -10
            // gives -15, so x also comes first.
            int d1x = x.soulCount - x.soulRescruit;
            int d1y = y.soulCount - y.soulRescruit;
            if (d1x >= 0 && d1y >= 0) //如果都够
                return 0;
            else
                return d1y - d1x;
        });
        wujiangs.Sort(Sort<WuJiangBase>.By(byIsWuJiang, byIsSummon, bySoul, byStar));
    }

    public override void AfterReloadValue()
    {
        // Repeats the data part of `DoInitShow` without asset caching or re-reading the actor
        // table, then resets the selection to the first entry.
        SingletonBehaviour<HttpWrapper>.instance.InitSummon(resp =>
        {
            wujiangs = GetAllWuJiang(resp);
            SortList();
            LoadValue();
        }, null);
    }

    protected override void DoShow3D()
    {
        // Started by name, so it can be addressed through the string overloads of
        // `StartCoroutine`/`StopCoroutine`; `LoadBird` runs until stopped.
        StartCoroutine("LoadBird");
    }

    //show UI
    protected override void DoShowUI()
    {
        base.DoShowUI();
        // Re-applies the stored selection after layout. With more than 7 entries, both side
        // effects start.
        if (wujiangs.Count > 0)
        {
            wuJiangList.Reposition();
            wuJiangList.CheckedValue = wujiangs[checkIndex];
            if (wujiangs.Count > 7)
            {
                leftFX.Play();
                rightFX.Play();
            }
        }
    }

    /// <summary>
    /// Linear search by name. It sets `currentWuJiang` as a side effect when found; when not found
    /// it returns 0 and leaves `currentWuJiang` unchanged.
    /// </summary>
    private int FindIndex(string wuJiangName)
    {
        for (int i = 0; i < wujiangs.Count; i++)
        {
            if (wujiangs[i].name.Equals(wuJiangName))
            {
                currentWuJiang = wujiangs[i];
                return i;
            }
        }
        return 0;
    }

    //The operations below will be done once, don't repeated
    protected override void DeActive()
    {
        // Unlike `doHide`, this also destroys the camera; `DoEnable` recreates it because it
        // checks for null.
        if (currentObj != null)
        {
            Destroy(currentObj);
            currentObj = null;
        }
        Destroy(cfwCam);
        cfwCam = null;
        SingletonBehaviour<UI3DHelper>.instance.RecycleAll();
    }

    protected override void DoEnable()
    {
        // Built once and kept until `DeActive`. Depth-only clearing at depth 2 draws the model
        // over lower-depth cameras, and the culling mask limits it to the Default, Body and Weapon
        // layers.
        if (cfwCam == null)
        {
            cfwCam = new GameObject("summonWuJiangCam");
            Camera cam = cfwCam.AddComponent<Camera>();
            cam.clearFlags = CameraClearFlags.Depth;
            cam.depth = 2;
            cam.cullingMask = 1 << LayerManager.Default | 1 << LayerManager.Body | 1 << LayerManager.Weapon;
            cam.fieldOfView = 25;
            cam.nearClipPlane = 0.01f;
            cam.farClipPlane = 300;
            cam.transform.localPosition = new Vector3(-1.148f, 1.312f, 8.992f);
            cam.transform.localRotation = Quaternion.Euler(2.142f, 180, 0);
            cam.orthographic = false;
        }
        SingletonBehaviour<AudioManager>.instance.PlayBg("music_main", true, 2f, 1f);
    }

    protected override void DoActive()
    {
        // Turns off the battle camera so it does not render over this screen.
        SingletonBehaviour<BattleCamera>.instance.Disable();
    }

    private void OnCloseBtnClick(GameObject sender)
    {
        ReturnBack(sender);
    }

    private bool CheckSoul()
    {
        Localization instance = Localization.instance;
        // Uses the same threshold as the button enabling in `LoadWuJiangDetail`: summoning needs
        // soul count at least equal to the recruit cost.
        if (currentWuJiang.soulCount < currentWuJiang.soulRescruit)
        {
            SingletonBehaviour<FloatView>.instance.Show(instance.Get("summonsoulnotenough"), 2f, 0.5f);
            return false;
        }
        return true;
    }

    private void OnShowSkillBtnClick(GameObject sender)
    {
        ShowWindowWithOthersHide(gameObject, "ui_win_showskill", new object[] { currentWuJiang.name }, true, null);
    }

    private void OnSummonBtnClick(GameObject sender)
    {
        // Reports the soul usage before sending the request, so the report is made even if the
        // summon later fails.
        if (CheckSoul())
        {
            HttpWrapper wrapper = SingletonBehaviour<HttpWrapper>.instance;
            //埋点
            SingletonBehaviour<GenSDKHelper>.instance.useItem
                (wrapper.serverDbName, wrapper.serverName, wrapper.PlayerInfo.playerId, wrapper.PlayerInfo.nickName, string.Empty, "Soul_" + currentWuJiang.name, string.Empty, currentWuJiang.soulRescruit);
            //发送数据
            SingletonBehaviour<HttpWrapper>.instance.SummonWuJiang(currentWuJiang.name, success =>
            {
                if (success)
                {
                    // Clearing this flag ends `DoAni`'s random-idle loop so the kneel animation is
                    // not overridden.
                    showRandomAction = false;
                    stretch.SetActive(true);
                    IResTable actor = ResTableContainer.Get("actor");
                    string title = actor.Get(currentWuJiang.name, "title");
                    string sound = SingletonScriptable<MainDialogManager>.instance.CheckDubbing(title);
                    // The dubbing sound is cached asynchronously and played once it loads,
                    // independently of the kneel animation.
                    SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, () =>
                    {
                        SingletonBehaviour<AudioManager>.instance.PlayUI(sound);
                    }, sound);

                    // `currentObj` must already hold the loaded model; once the kneel slot
                    // finishes, slot 0 is rebound and the result popup starts.
                    AnimationBehaviour ab = currentObj.GetComponent<AnimationBehaviour>();
                    ab.DoPlay(Kneel, null, null, () =>
                    {
                        ab.BindAni(0, false, true);
                        StartCoroutine(ShowResult());
                    }, true);
                }
            }, null);
        }
    }

    private IEnumerator ShowResult()
    {
        goContinue.SetActive(true);
        yield return new WaitForSeconds(0.2f);
        result.SetActive(true);
        //头像
        AtlasHelper.BindDropSprite(icon, currentWuJiang.name, true);
        StarHelper.BindHeadFrame(frame, currentWuJiang.breakLevel, true);
        Transform t = result.transform;
        float time = 0.0f;
        t.localScale = Vector3.one * 0.0001f;
        while (time < 0.2f)
        {
            time += Time.deltaTime;
            yield return null;
            t.localScale = Mathf.Clamp01(time / 0.3f) * Vector3.one;
        }
        t.localScale = Vector3.one;

        // Starts the effect only if it is not already running, then swaps the stretch layer for
        // the continue hint.
        if (!uiFx.IsPlaying)
            uiFx.Play(null);
        goContinueHint.SetActive(true);
        stretch.SetActive(false);

        var unlockWuJiang = new List<string>();
        unlockWuJiang.Add(currentWuJiang.name);
        // Reports only the summoned name to the destiny unlock display.
        DestinyHelper.ShowUnlockedDestines(unlockWuJiang);
    }

    private void OnBackgroundClick(GameObject sender)
    {
        // Rebuilds from the wrapper's current summon list rather than a new request. `LoadValue`
        // then selects the first entry, and the summoned one is re-checked afterwards.
        result.SetActive(false);
        goContinue.SetActive(false);
        goContinueHint.SetActive(false);
        wujiangs = GetAllWuJiang(SingletonBehaviour<HttpWrapper>.instance.GetSummonWuJiangs());
        SortList();
        LoadValue();
        wuJiangList.CheckedValue = currentWuJiang;
    }

    private void OnAddClick(GameObject sender)
    {
        string name = currentWuJiang.name;
        Action d = DoUpdateValue;
        
        // Passes `DoUpdateValue` to the drop guide window as a callback, along with the soul item
        // id and the recruit cost as target, so this screen can refresh after the user gathers
        // souls.
        ShowWindow(gameObject, "ui_win_dropguide", new object[] { "soul_" + name, currentWuJiang.soulRescruit, d, name }, true, null);
    }

    private void DoUpdateValue()
    {
        // Suppresses the model reload inside `LoadWuJiangDetail` and restores it afterwards. The
        // current entry is found again by name because re-sorting may move it.
        reload3d = false;
        wujiangs = GetAllWuJiang(SingletonBehaviour<HttpWrapper>.instance.GetSummonWuJiangs());
        SortList();
        checkIndex = FindIndex(currentWuJiang.name);
        wuJiangList.UpdateList(wujiangs, checkIndex);
        wuJiangList.CheckedValue = currentWuJiang;
        LoadWuJiangDetail(currentWuJiang);
        reload3d = true;
    }

    //Play Action
    private IEnumerator DoAni(string[] actions)
    {
        //start action
        for (int i = 0; i < actions.Length; i++)
            actions[i] = ResTableFullNameWrapper.AjustActionFullName(actions[i]);

        // Layout of `actions`: the first is the idle in slot 0, the last is the kneel in slot
        // `Kneel`, and any middle ones fill slots 1..n-2. `Load3DWuJiang` supplies up to three
        // table actions plus the kneel.
        AnimationBehaviour ab = ModelWrapper.BindAni(currentObj, 0, actions[0]);
        ModelWrapper.BindAni(currentObj, Kneel, actions[actions.Length - 1]);
        //idle, fly, attack actions
        for (int i = 1; i < actions.Length - 1; i++)
            ModelWrapper.BindAni(currentObj, 0 + i, actions[i]);

        int index = 0;
        ab.BindAni(index, true, false);
        // Runs until a summon clears `showRandomAction` or the model is gone or inactive.
        while (showRandomAction && currentObj != null && currentObj.activeInHierarchy)
        {
            // Every 3 s in idle a coin flip (`Range(0, 2)` yields 0 or 1) may play slot 1. With
            // three actions, completion returns to idle; with four it advances to slot 2. While
            // slot 1 plays, index is 1 and the loop just waits frames.
            if (index == 0 && actions.Length > 1)
            {
                yield return new WaitForSeconds(3);
                int random = UnityEngine.Random.Range(0, 2);
                if (random == 0 && showRandomAction && currentObj != null && currentObj.activeInHierarchy)
                {
                    index++;
                    ab.DoPlay(index, null, null, () =>
                    {
                        if (showRandomAction && currentObj != null && currentObj.activeInHierarchy)
                        {
                            if (actions.Length == 3)
                            {
                                index = 0;
                                ab.BindAni(index, false, true);
                            }
                            else
                                index++;
                        }
                    }, true);
                }
            }
            else if (index == 2)
            {
                // Slot 2 is held for 6 s, then the model returns to idle.
                ab.BindAni(index, false, true);
                yield return new WaitForSeconds(6);
                index = 0;
                ab.BindAni(index, false, true);
            }
            else
                yield return null;
        }
    }

    private void Load3DWuJiang()
    {
        IResTable partAni = ResTableContainer.Get("startAni");
        // Row layout used: `values[1]` is parsed as an int, `[2]`/`[3]` go to the loader, and
        // `[4]`–`[6]` are optional action names. The kneel from `mainAni` is appended last, so
        // `DoAni` finds it at the end.
        string[] values = partAni.GetRowAll(currentWuJiang.name);
        Vector3 pos = new Vector3(-100, 0, 0);
        List<string> actions = new List<string>();
        if (!string.IsNullOrEmpty(values[4]))
            actions.Add(values[4]);
        if (!string.IsNullOrEmpty(values[5]))
            actions.Add(values[5]);
        if (!string.IsNullOrEmpty(values[6]))
            actions.Add(values[6]);
        actions.Add(ResTableFullNameWrapper.GetItem("mainAni", currentWuJiang.name, "kneel"));
        SingletonBehaviour<UI3DHelper>.instance.DoLoad3DModel(SingletonBehaviour<UI3DHelper>.instance.UI3DGroup, currentWuJiang.name, Int32.Parse(values[1]), values[2], values[3], pos, new Vector3(0, -15, 0), Vector3.one, false, actions.ToArray(), SingletonBehaviour<UI3DHelper>.instance.ActionAniAsset, obj =>
        {
            // Only a loaded model restarts `DoAni`; stopping by name first keeps a single idle
            // loop per model. The model is created at (-100, 0, 0) and moved to the origin here.
            if (obj != null)
            {
                currentObj = obj;
                showRandomAction = true;
                StopCoroutine("DoAni");
                StartCoroutine("DoAni", actions.ToArray());
                SingletonBehaviour<UI3DHelper>.instance.LoadWuJiangFx(obj, currentWuJiang.name, 5);
                SingletonBehaviour<UI3DHelper>.instance.SetPosition(obj, Vector3.zero);
            }
        });
    }

    private void Reload3DWuJiang()
    {
        // Always clears the old model before loading, so only one character model stays under the
        // 3D root.
        Recycle3DModel();
        Load3DWuJiang();
    }

    private void Recycle3DModel()
    {
        Transform from = SingletonBehaviour<UI3DManager>.instance.gameObject.transform;
        // Walks downward so freeing a child cannot shift indices still to be visited. Cached
        // scenes and the bird model are kept.
        for (int i = from.childCount - 1; i >= 0; i--)
        {
            Transform child = from.GetChild(i);
            if (!SingletonBehaviour<UI3dSceneCache>.instance.scenes.ContainsKey(child.gameObject.name) && child.gameObject.name!= "mod_job102_npc300")
                Utils.Free(child.gameObject);
        }
        SingletonBehaviour<ObjectCache>.instance.ClearGroup("UI3DGroup");
    }

    private IEnumerator LoadBird()
    {
        // Entries 0–4 are the model, its material and three clips, and the whole list is cached
        // before the callback builds the bird.
        List<string> l = new List<string>();
        l.Add("mod_job102_npc300");
        l.Add("mat_job102_npc300_all");
        l.Add("@job102_fly1");
        l.Add("@job102_stand1");
        l.Add("@job102_fly2");
        string modelName = l[0];
        string matName = l[1];
        string fly = l[2];//行进动作
        string stand = l[3];//降落之后的停留动作
        string fly2 = l[4];//离开运镜动作
        AnimationBehaviour mb = null;
        SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, () =>
        {
            GameObject go = SingletonBehaviour<ObjectCache>.instance.CreateObject(modelName, true) as GameObject;
            Transform body = Utils.Find(go.transform, t => t.Contains("_all"));
            body.gameObject.layer = LayerManager.Body;
            MatBinder.Decorate(body.gameObject, matName, true);
            go.transform.parent = SingletonBehaviour<UI3DManager>.instance.gameObject.transform;
            go.transform.position = Vector3.zero;
            go.transform.localRotation = Quaternion.Euler(Vector3.zero);
            go.transform.localScale = Vector3.one;
            Utils.SetActive(go, true);

            mb = ModelWrapper.BindAni(go, 0, fly);
            ModelWrapper.BindAni(go, 1, stand);
            ModelWrapper.BindAni(go, 2, fly2);
            // `AlwaysAnimate` keeps the bird animating even when off-screen.
            Unity45Updater.GetAnimation(go).cullingType = AnimationCullingType.AlwaysAnimate;
        }, l.ToArray());
        // Waits for the cache callback, which is the only place `mb` is assigned.
        while (mb == null)
            yield return null;

        bool playFinish = false;
        // Loops until the coroutine is stopped: fly in (slot 0), switch to stand on finish, wait 5
        // s, play the leave clip (slot 2), wait 10 s.
        while (true)
        {
            playFinish = false;
            mb.DoPlay(0, null, null, () =>
            {
                playFinish = true; 
                mb.BindAni(1, true, true);
            }, true);
            while (!playFinish)
                yield return null;
            yield return new WaitForSeconds(5);

            playFinish = false;
            mb.DoPlay(2, null, null, () =>
            {
                playFinish = true;
            }, true);
            while (!playFinish)
                yield return null;
            yield return new WaitForSeconds(10);
        }
    }
}
