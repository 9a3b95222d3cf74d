/*
 * Runs a timed tapping minigame in which a 3D model eats a melon: each tap on the eat button
 * raises a counter, and when the countdown ends the count is sent to the server and the returned
 * power gain is shown. DoInitShow fetches the free-power state and caches the scene assets before
 * the panel is reported ready. DoShow3D then loads the model, the table and the melon, and
 * DoEnable adds an extra 3D camera. The first tap starts StartEat, which drives the countdown and
 * the idle pause and launches EatWaterMelon for the bow, pick-up, chew and wipe chain. The shared
 * flags canStopEating, wipeMouth and stopEat coordinate these coroutines with the tap handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LocalUtils;
using Pathfinding.Serialization.JsonFx;
using UnityEngine;

public sealed class eatwatermelonUIManager : UIManager
{
    #region 属性
    /// <summary>
    /// Model key passed to DoLoad3DModel and also sent to GetFreePower together with the tap count.
    /// </summary>
    private const string wuJiangName = "wujiang_zhangfei";

    /// <summary>
    /// Group key under which DoInitShow caches the asset list.
    /// </summary>
    protected override string groupName { get { return "eatwatermelon"; } }

    /// <summary>
    /// 吃西瓜动作类型
    /// </summary>
    public enum EatWaterMelonStatus
    {
        /// <summary>
        /// 站立
        /// </summary>
        Stand = 1,

        /// <summary>
        /// 鞠躬
        /// </summary>
        Bow = 2,

        /// <summary>
        /// 捡起西瓜
        /// </summary>
        PickUp = 3,

        /// <summary>
        /// 吃
        /// </summary>
        Eat = 4,

        /// <summary>
        /// 擦嘴
        /// </summary>
        WipeMouth = 5,

        /// <summary>
        /// 扔掉
        /// </summary>
        Throw = 6,

        /// <summary>
        /// 结束
        /// </summary>
        End = 7,

        /// <summary>
        /// 停止吃
        /// </summary>
        StopEat = 8
    }
    /// <summary>
    /// 停止吃时间
    /// </summary>
    private const int TotalEatTime = 15;//吃瓜秒数
    public GameObject ruleObj;
    public GameObject timeObj;

    public UILabel time;

    public GameObject successPanel;
    public UILabel addPower;
    public UI3DFX screenFx, fx, xinFx;
    public GameObject eatBtn;
    public UILabel count;
    public GameObject hint;
    public GameObject comboObj;

    public GameObject backObj;
    
    private GameObject wuJiangObj;
    /// <summary>
    /// The model's PropR transform, found in LoadWaterMelon; the melon and each chew effect are
    /// attached here.
    /// </summary>
    private Transform wuJiangRightHandTrans;
    /// <summary>
    /// Animation player returned by the first BindAni call; all status playback goes through it.
    /// </summary>
    private AnimationBehaviour ab;
    /// <summary>
    /// Free-power state from InitFreePower; its id is sent back with the final tap count.
    /// </summary>
    private FreePowerResp myResp;
    /// <summary>
    /// Extra 3D camera object, built in DoEnable and destroyed in DeActive.
    /// </summary>
    private GameObject garratiaCam;
    private Camera main3DCamera;

    private GameObject xiguaObj;
    /// <summary>
    /// Current chew effect; it is freed on idle pause and before each wipe, then recreated by
    /// Eating.
    /// </summary>
    private GameObject xiguanFx;

    private int clickCount = 0;//记录玩家连续点击次数
    bool inShowCombo = false;//是否是出现连击状态
    private float startShowTime = 0;//第一次出现连击动画的时间
    private float lastClickTime = 0;

    private bool canStopEating = true;//判断是否还能暂停吃
    private bool wipeMouth = false;//判断是在吃动作还是擦嘴动作
    /// <summary>
    /// Set once the countdown ends; OnEatBtnClick then ignores every further tap.
    /// </summary>
    private bool stopEat = false;

    /// <summary>
    /// Indexed directly: assets[0] is placed by loadDesk, assets[1] by LoadWaterMelon and assets[2]
    /// is spawned by Eating; DoInitShow appends the clips after them so these indexes stay fixed.
    /// </summary>
    private List<string> assets = new List<string>()
    {
        "scene_dljm_zhuozi",

        "mod_dljm_xigua",

        "fx_sence_dljm_xigua1"
    };

    /// <summary>
    /// Clips in EatWaterMelonStatus order: actions[n-1] is bound to status value n in Load3D.
    /// </summary>
    private List<string> actions = new List<string>()
    {
        "@job17_stand1_1",
        "@job17_stand1_2",
        "@job17_stand1_3",
        "@job17_stand1_4",
        "@job17_stand1_5",
        "@job17_stand1_6",
        "@job17_stand1_7",
        "@job17_stand1_8"
    };
    #endregion

    #region 初始化
    protected override void InitOther()
    {
        // Widgets are taken from container components by fixed index, so these indexes must match
        // the order of each container's entries.
        List<UILabel> labels = GetComponent<UILabelContainer>().labels;
        List<GameObject> pars = GetComponent<GameObjectContainer>().pars;
        List<UI3DFX> fx3d = GetComponent<UI3DFxContainer>().ui3dFx;

        this.ruleObj = pars[0];
        this.timeObj = pars[1];
        this.time = labels[0];
        this.successPanel = pars[2];
        this.addPower = labels[1];
        this.screenFx = fx3d[0];
        this.fx = fx3d[1];
        this.xinFx = fx3d[2];
        this.count = labels[2];
        this.eatBtn = pars[3];
        this.hint = pars[4];
        this.comboObj = pars[5];
        this.backObj = pars[6];
    }

    protected override void DoInitShow(object[] pars, System.Action onFinished)
    {
        // Asset caching starts only after the server state arrives, and the panel is reported
        // ready only after both.
        SingletonBehaviour<HttpWrapper>.instance.InitFreePower((resp) =>
        {
            myResp = resp;

            // Adds the clips to the cache list after the three scene assets.
            assets.AddRange(actions);

            SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, () =>
            {
                timeObj.SetActive(false);
                successPanel.SetActive(false);
                eatBtn.SetActive(false);
                hint.SetActive(false);
                comboObj.SetActive(false);
                StartCoroutine(Refresh());

                // Reports the panel ready with the game widgets hidden; they appear once the rules
                // are confirmed in OnSureClick.
                onFinished.Invoke();

                Utils.SetLayer(backObj, LayerManager.After3DUILayer);
            }, assets.ToArray());
        }, null);
    }

    /// <summary>
    /// 刷新数据
    /// </summary>
    private IEnumerator Refresh()
    {
        // Waits frame by frame while myResp.timesup is true, then ends.
        while (myResp.timesup)
        {
            yield return null;
        }
    }

    public override void AfterReloadValue()
    {
        // Replaces only the stored response; the 3D scene and widgets are left as they are.
        SingletonBehaviour<HttpWrapper>.instance.InitFreePower((resp) =>
        {
            myResp = resp;
        }, null);
    }

    #endregion

    #region 3D效果
    protected override void DoShow3D()
    {
        // Model loading completes through a callback, so the table may be placed before the model
        // arrives.
        Load3D();
        loadDesk();
    }

    private void loadDesk()
    {
        GameObject table = SingletonBehaviour<ObjectCache>.instance.CreateObject(assets[0], true) as GameObject;
        table.transform.parent = SingletonBehaviour<UI3DManager>.instance.gameObject.transform;
        table.transform.localPosition = Vector3.zero;
        table.transform.localRotation = Quaternion.Euler(Vector3.zero);
        table.transform.localScale = Vector3.one;

        Utils.SetActive(table, true);
    }

    private void Load3D()
    {
        // The model is created at x = -100 and moved to the origin only after its clips are bound.
        SingletonBehaviour<UI3DHelper>.instance.DoLoad3DModel(SingletonBehaviour<UI3DHelper>.instance.UI3DGroup,
           wuJiangName, 0, string.Empty, string.Empty, new Vector3(-100, 0, 0), Vector3.zero, Vector3.one, false,
           actions.FindAll(s => s.StartsWith("&")).ToArray(),
           SingletonBehaviour<UI3DHelper>.instance.ActionAniAsset,
           (obj) =>
           {
               if (obj != null)
               {
                   wuJiangObj = obj;

                   // Binds each status value to its clip; the last argument is 0.1 for most clips
                   // and 0.2 for Eat, WipeMouth and StopEat.
                   ab = ModelWrapper.BindAni(wuJiangObj, (int)EatWaterMelonStatus.Stand, actions[0], 0.1f);
                   ModelWrapper.BindAni(wuJiangObj, (int)EatWaterMelonStatus.Bow, actions[1], 0.1f);
                   ModelWrapper.BindAni(wuJiangObj, (int)EatWaterMelonStatus.PickUp, actions[2], 0.1f);
                   ModelWrapper.BindAni(wuJiangObj, (int)EatWaterMelonStatus.Eat, actions[3], 0.2f);
                   ModelWrapper.BindAni(wuJiangObj, (int)EatWaterMelonStatus.WipeMouth, actions[4], 0.2f);
                   ModelWrapper.BindAni(wuJiangObj, (int)EatWaterMelonStatus.Throw, actions[5], 0.1f);
                   ModelWrapper.BindAni(wuJiangObj, (int)EatWaterMelonStatus.End, actions[6], 0.1f);
                   ModelWrapper.BindAni(wuJiangObj, (int)EatWaterMelonStatus.StopEat, actions[7], 0.2f);

                   ab.Play((int)EatWaterMelonStatus.Stand, false, false);

                   SingletonBehaviour<UI3DHelper>.instance.SetPosition(obj, Vector3.zero);

                   // The melon needs the model's hand transform, so it is loaded only once the
                   // model exists.
                   StartCoroutine(LoadWaterMelon());
               }
           });
    }

    /// <summary>
    /// 显示吃的瓜果
    /// </summary>
    /// <returns></returns>
    private IEnumerator LoadWaterMelon()
    {
        xiguaObj = SingletonBehaviour<ObjectCache>.instance.CreateObject(assets[1], true) as GameObject;
        // Searches the model's hierarchy for the transform named PropR.
        wuJiangRightHandTrans = LocalUtils.Utils.Find(wuJiangObj.transform, name => name.Equals("PropR"));

        xiguaObj.transform.parent = wuJiangRightHandTrans;
        xiguaObj.transform.localPosition = Vector3.zero;
        xiguaObj.transform.localRotation = Quaternion.Euler(new Vector3(0, -90, 90));
        xiguaObj.transform.localScale = Vector3.one;

        LocalUtils.Utils.SetActive(xiguaObj, true);

        // After one frame the melon is moved under the 3D root; Unity keeps its world position, so
        // it stays where the hand held it but no longer follows the hand until EatWaterMelon
        // attaches it again.
        yield return null;

        xiguaObj.transform.parent = SingletonBehaviour<UI3DManager>.instance.gameObject.transform;
    }

    protected override void DeActive()
    {
      
        // Pairs with DoEnable, which rebuilds the camera whenever garratiaCam is null.
        Destroy(garratiaCam);
        garratiaCam = null;

        SingletonBehaviour<UI3DHelper>.instance.RecycleAll();
    }

    protected override void DoEnable()
    {
        if (garratiaCam == null)
        {
            garratiaCam = new GameObject("garratiaMainCam");
            main3DCamera = garratiaCam.AddComponent<Camera>();
            // Clears only depth and uses depth 1, so it draws over lower-depth cameras without
            // wiping their image.
            main3DCamera.clearFlags = CameraClearFlags.Depth;
            main3DCamera.depth = 1;
            // Renders only the Default, Body and Weapon layers.
            main3DCamera.cullingMask = 1 << LayerManager.Default | 1 << LayerManager.Body | 1 << LayerManager.Weapon;
            main3DCamera.fieldOfView = 32.0f;
            main3DCamera.nearClipPlane = 0.01f;
            main3DCamera.farClipPlane = 500f;
            // Placed 2.1 up and 5 back, turned 180 degrees to face the origin and tilted 7.5
            // degrees down.
            main3DCamera.transform.localPosition = new Vector3(0, 2.1f, 5);
            main3DCamera.transform.localRotation = Quaternion.Euler(new Vector3(7.5f, 180, 0));
            main3DCamera.rect = new Rect(0, 0, 1, 1);
            main3DCamera.orthographic = false;
        }

        SingletonBehaviour<AudioManager>.instance.PlayBg("music_main", true, 2.0f, 1.0f);
    }
    #endregion 

    #region 事件监听

    private void OnCloseBtnClick(GameObject sender)
    {
        ReturnBack(sender, null);
    }

    /// <summary>
    /// 规则确定按钮事件
    /// </summary>
    /// <param name="sender"></param>
    private void OnSureClick(GameObject sender)
    {
        ruleObj.SetActive(false);
        eatBtn.SetActive(true);
        hint.SetActive(true);
        timeObj.SetActive(true);
        comboObj.SetActive(true);
        time.text = "00:20:00";
    }

    /// <summary>
    /// 规则按钮事件
    /// </summary>
    /// <param name="sender"></param>
    private void OnRuleStretchClick(GameObject sender)
    {
        // Behaves exactly like confirming the rules.
        OnSureClick(sender);
    }

    private void OnEatBtnClick(GameObject sender)
    {
        // Taps after the countdown has ended are ignored.
        if (stopEat)
        {
            return;
        }

        // Only the first tap of a session starts the countdown.
        if (clickCount == 0)
        {
            StartCoroutine(StartEat());
        }

        clickCount++;

        count.text = clickCount.ToString();

        // Feeds the idle check in StartEat.
        lastClickTime = Time.time;
        
        if (!canStopEating)//如果不能暂停表示已经在暂停状态，现在又点击，表示恢复连击
        {
            canStopEating = true;
            Eating();
        }

        // A tap while the combo animation runs restarts its 0.4 s clock instead of starting a
        // second coroutine.
        if (inShowCombo)
        {
            startShowTime = Time.time;
        }
        else
        {
            // Unity cannot start a coroutine on an inactive object.
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine("DoShowCombo");
            }
        }
    }

    /// <summary>
    /// 开始吃的处理
    /// </summary>
    /// <returns></returns>
    private IEnumerator StartEat()
    {
        // Counts down from TotalEatTime, 15 seconds.
        TimeSpan time = new TimeSpan(0, 0, 0, TotalEatTime, 0);//全职吃的时间
        TimeSpan endite = new TimeSpan(0, 0, 0, 0, 0);

        float time1 = Time.time;
        lastClickTime = time1;

        StartCoroutine("EatWaterMelon");

        // Ends when the remaining time reaches zero or the timer widget is hidden.
        while (time.CompareTo(endite) > 0 && timeObj.activeInHierarchy)
        {
            float time2 = Time.time;

            // Each frame's elapsed time is split into rounded seconds plus a signed millisecond
            // rest: 0.016 s gives 0 s and 16 ms, while 0.6 s gives 1 s and -400 ms, which TimeSpan
            // totals to 600 ms.
            float subTime = time2 - time1;
            int seconds = Mathf.RoundToInt(subTime);
            int milliseconds = Mathf.RoundToInt((subTime - Mathf.RoundToInt(subTime)) * 1000);
            TimeSpan temp = new TimeSpan(0, 0, 0, seconds, milliseconds);

            time = time.Subtract(temp);

            // Shows minutes, seconds, then tenths and hundredths digits: 12.345 s left gives
            // 00:12:34, and negative milliseconds on the last frame show as 0.
            this.time.text = string.Format("{0}{1}:{2}{3}:{4}{5}", time.Minutes / 10, time.Minutes % 10, time.Seconds / 10, time.Seconds % 10, time.Milliseconds <= 0 ? 0 : time.Milliseconds / 100, time.Milliseconds <= 0 ? 0 : time.Milliseconds % 100 / 10);

            time1 = time2;

            // Pauses after about 2 s without a tap (rounding makes it 1.5 s), unless already
            // paused or wiping; canStopEating = false marks the pause, and the next tap resumes
            // through Eating.
            if (Mathf.RoundToInt(time2 - lastClickTime) >= 2 && canStopEating && !wipeMouth)
            {
                canStopEating = false;

                Utils.Free(xiguanFx);

                StopScreenFx();

                ab.Play((int)EatWaterMelonStatus.StopEat, false, true);
            }
            yield return null;
        }

        // EatWaterMelon loops forever and was started by name, so it has to be stopped here by
        // that same name.
        StopCoroutine("EatWaterMelon");

        stopEat = true;

        StopScreenFx();

        // The server request is sent only after the Throw clip finishes, carrying the total tap
        // count.
        ab.DoPlay((int)EatWaterMelonStatus.Throw, null, null, () =>
        {
            ab.Play((int)EatWaterMelonStatus.End, false, true);

            SingletonBehaviour<HttpWrapper>.instance.GetFreePower(myResp.id, wuJiangName, clickCount, (resp) =>
            {
                StartCoroutine(Success(resp.addPower));
            }, null);
        });
    }

    private void StopScreenFx()
    {
        // Stops the effect, then destroys every child spawned under it.
        screenFx.Stop();

        for (int i = screenFx.transform.childCount - 1; i >= 0; i--)
        {
            Destroy(screenFx.transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// 吃瓜果
    /// </summary>
    /// <returns></returns>
    private IEnumerator EatWaterMelon()
    {
        // Puts the melon back into the hand before the bow and pick-up clips.
        xiguaObj.transform.parent = wuJiangRightHandTrans;

        bool isPlay = false;

        // Bow, then PickUp, then chewing run in sequence through completion callbacks; isPlay
        // flips at the end of that chain.
        ab.DoPlay((int)EatWaterMelonStatus.Bow, null, null, () =>
        {
            ab.DoPlay((int)EatWaterMelonStatus.PickUp, null, null, () =>
            {
                isPlay = true;
                Eating();
            });
        });

        while (!isPlay)
        {
            yield return null;
        }

        while (true)
        {
            // Every 3 to 6 s, unless paused, the chew effect is freed and the wipe clip plays;
            // wipeMouth blocks the idle pause in StartEat meanwhile, and chewing resumes when the
            // clip ends.
            float random = UnityEngine.Random.Range(3.0f, 6.0f);
            yield return new WaitForSeconds(random);

            if (canStopEating)
            {
                Utils.Free(xiguanFx);
                wipeMouth = true;

                ab.DoPlay((int)EatWaterMelonStatus.WipeMouth, null, null, () =>
                {
                    wipeMouth = false;
                    Eating();
                });
            }
        }
    }

    /// <summary>
    /// 具体的咀嚼动作
    /// </summary>
    private void Eating()
    {
        // Each call spawns a new chew effect at the hand; the pause and wipe paths free the
        // previous one before this runs again.
        ab.Play((int)EatWaterMelonStatus.Eat, false, true);

        xiguanFx = SingletonBehaviour<ObjectCache>.instance.CreateObject(assets[2], false) as GameObject;

        Utils.MakeDirectRelation(xiguanFx.transform, wuJiangRightHandTrans);

        Utils.SetActive(xiguanFx, true);

        screenFx.Play();
    }

    /// <summary>
    /// 显示连击动画
    /// </summary>
    /// <returns></returns>
    private IEnumerator DoShowCombo()
    {
        inShowCombo = true;
        Transform comboTrans = count.transform;

        startShowTime = Time.time;
        float currentTime2 = startShowTime;

        // Scales the counter over 0.4 s: up from 1 to 2.5 during the first two thirds, then down
        // toward 1.5.
        while (currentTime2 - startShowTime < 0.4f)
        {
            float value = 1;

            if (currentTime2 - startShowTime < 0.4f * 2 / 3)
            {
                // Both phases use the fraction of the whole 0.4 s, not of their own phase.
                value = LocalUtils.Animations.MyTween.Linear(1.0f, 2.5f, (currentTime2 - startShowTime) / 0.4f);
            }
            else
            {
                value = LocalUtils.Animations.MyTween.Linear(2.5f, 1.5f, (currentTime2 - startShowTime) / 0.4f);
            }

            comboTrans.localScale = new Vector3(value, value, value);

            yield return null;

            currentTime2 = Time.time;
        }

        // Settles at 1.5, the size the counter keeps between combos.
        comboTrans.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        inShowCombo = false;
    }

    /// <summary>
    /// 成功页面初始化
    /// </summary>
    /// <returns></returns>
    private IEnumerator Success(int power)
    {
        if (screenFx.IsPlaying)
            screenFx.Stop();

        // Hides the game widgets and shows the server's power gain through the localized format
        // string.
        comboObj.SetActive(false);
        hint.SetActive(false);
        eatBtn.SetActive(false);
        successPanel.SetActive(true);
        addPower.text = string.Format(Localization.instance.Get("freepower_addpower"), power);

        fx.Play();
        xinFx.Play();
        // Refreshes the top bar so it reflects the new power.
        SingletonBehaviour<TopWindowContent>.instance.UpdateValue();
        yield return null;
    }

    private void OnSuccessSureClick(GameObject sender)
    {
        successPanel.SetActive(false);

        // Clears any screen effect left over from the session.
        StopScreenFx();
    }
    #endregion
}
