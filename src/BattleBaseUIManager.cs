/*
 * Drives the in-battle HUD: hero portrait widgets in one row or two columns, a 90-second countdown
 * label, an animated start banner, and floating damage text and health bars over soldiers.
 * DoInitShow keeps only heroes in battle, restarts the countdown and may play the banner. Once the
 * asset group is cached, it grows or shrinks the portrait list to match those heroes, lays the
 * portraits out and then calls onFinished. While active, message-center subscriptions route spawn,
 * death, vanish and damage events to the portraits and HUD managers; while enabled, battle-end and
 * level-reload messages are handled as well. LevelLoaded reruns DoInitShow with the new soldiers
 * followed by LevelLoadedObj.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using LocalUtils.Animations;
using LocalUtils;

public class BattleBaseUIManager : UIManager
{
    public GameObject wuJiangParent;
    public GameObject wuJiangParent1;
    public UILabel time;
    public UISprite startIcon1;
    public UISprite startIcon2;
    public UI3DFX startFx;

    /// <summary>
    /// Portrait widgets in display order; after each DoInitShow, portrait i is bound to the i-th
    /// kept hero, and lookups by soldier scan this list from the start.
    /// </summary>
    protected List<FightWuJiang> fightWuJiangs = new List<FightWuJiang>();
    protected List<HurtRecord> hurtRecords = new List<HurtRecord>();
    private Camera battleCamera;

    /// <summary>
    /// Whole seconds since the current countdown began, rounded, refreshed on each ShowTime tick.
    /// </summary>
    protected int duaration;
    /// <summary>
    /// When true, the countdown also shows tenths and hundredths and refreshes every frame instead
    /// of about once per second.
    /// </summary>
    protected bool showms;

    protected override string groupName
    {
        get { return "FightWuJiang"; }
    }

    /// <summary>
    /// Widget references are taken from the container components by fixed index, so the prefab's
    /// container order must match these indices; wuJiangParent1 is not assigned here.
    /// </summary>
    protected override void InitOther()
    {
        hideTopWindow = true;
        List<UILabel> labels = GetComponent<UILabelContainer>().labels;
        List<GameObject> pars = GetComponent<GameObjectContainer>().pars;
        List<UISprite> sprites = GetComponent<UISpriteContainer>().sprites;
        List<UI3DFX> vFxRoots = GetComponent<UI3DFxContainer>().ui3dFx;

        wuJiangParent = pars[0];

        time = labels[0];

        startIcon1 = sprites[0];
        startIcon2 = sprites[1];
        startFx = vFxRoots[0];
    }

    protected virtual void SetAutoRelease(bool autoRelease)
    {
        for (int i = 0; i < fightWuJiangs.Count; i++)
        {
            fightWuJiangs[i].AutoRelease = autoRelease;
        }
    }

    protected override void DoActive()
    {
        // AddPerson projects HUD elements through this camera, so DoActive must run before any
        // ADD_FIGHT_WJ message arrives.
        battleCamera = SingletonBehaviour<BattleCamera>.instance.gameObject.GetComponent<Camera>();
        MsgCenterT<int>.instance.Subscribe((int)MessageType.ADD_FIGHT_WJ, AddPerson);
        MsgCenterT<int>.instance.Subscribe((int)MessageType.SOLDIER_DEAD, PersonDead);
        MsgCenterT<int>.instance.Subscribe((int)MessageType.SOLDIER_VANISH, PersonVanish);
        MsgCenterT<int>.instance.Subscribe((int)MessageType.COMBACTANT_UPDATE_DAMAGE, DecreaseBlood);
    }

    protected override void DeActive()
    {
        // Removes the same four handlers DoActive added, so events stop reaching this view while
        // it is inactive.
        MsgCenterT<int>.instance.Unsubscribe((int)MessageType.ADD_FIGHT_WJ, AddPerson);
        MsgCenterT<int>.instance.Unsubscribe((int)MessageType.SOLDIER_DEAD, PersonDead);
        MsgCenterT<int>.instance.Unsubscribe((int)MessageType.SOLDIER_VANISH, PersonVanish);
        MsgCenterT<int>.instance.Unsubscribe((int)MessageType.COMBACTANT_UPDATE_DAMAGE, DecreaseBlood);
    }

    protected override void DoInitShow(object[] pars, System.Action onFinished)
    {
        // Only soldiers flagged heroInBattle get a portrait; a reconnecting hero is marked
        // recovered and left out of the list.
        List<Soldier> list = new List<Soldier>();
        Soldier[] wuJiangs_ = (Soldier[])pars[0];
        for (int i = 0; i < wuJiangs_.Length; i++)
        {
            if (wuJiangs_[i].heroInBattle)
            {
                if (wuJiangs_[i].isReconnect)
                {
                    wuJiangs_[i].hasRecovered = true;
                }
                else
                {
                    list.Add(wuJiangs_[i]);
                }
            }
        }

        bool isReconnect = false;
        // The second argument is optional; if it is missing or not a bool, the reconnect flag
        // stays false and the start banner plays.
        if (pars.Length > 1 && pars[1] is bool)
        {
            isReconnect = (bool)pars[1];
        }

        Soldier[] wuJiangs = list.ToArray();

        // The countdown restarts from 90 seconds on every init, including reconnects.
        StartShowSec();
        if (!isReconnect)
        {
            StartCoroutine(ShowStart("ui_com_gamestart1", "ui_com_gamestart2"));
        }

        List<string> assets = new List<string>();
        AddAsset(assets, "ui_item_battlewujiang");
        AddAsset(assets, "ui_item_decreasebloodtext");
        AddAsset(assets, "ui_item_hudblood");

        ObjectCache cache = SingletonBehaviour<ObjectCache>.instance;
        // Portrait creation and layout wait for this callback, so onFinished fires only after the
        // assets are cached.
        cache.CacheAssets(false, groupName, null, () =>
        {
            // Pre-creates pooled HUD objects so early hits can reuse them.
            cache.WarmupGameObject("ui_item_hudblood", 15);
            cache.WarmupGameObject("ui_item_decreasebloodtext", 30);

            if (wuJiangs.Length > fightWuJiangs.Count)
            {
                // New portraits start after the ones already present; with a second column, the
                // sixth and later go there.
                for (int i = fightWuJiangs.Count; i < wuJiangs.Length; i++)
                {
                    InitWuJiangs(cache, wuJiangParent1 != null && i >= 5 ? wuJiangParent1 : wuJiangParent, wuJiangs[i].name);
                }
            }
            else if (wuJiangs.Length < fightWuJiangs.Count)
            {
                // Surplus portraits are removed from the end backward so RemoveAt indices stay
                // valid; for example, 7 portraits and 4 heroes destroys indices 6, 5 and 4.
                for (int i = fightWuJiangs.Count - 1; i >= wuJiangs.Length; i--)
                {
                    FightWuJiang fwj = fightWuJiangs[i];
                    fightWuJiangs.RemoveAt(i);
                    GameObject.Destroy(fwj.gameObject);
                }
            }

            // After the resize both lists are the same length, so portrait i binds hero i.
            for (int i = 0; i < wuJiangs.Length; i++)
            {
                Soldier wuJiang = wuJiangs[i];
                fightWuJiangs[i].Init(wuJiang);
            }

            // In the two-column layout, indices 0-4 and indices 5 onward each start at y 0 and
            // step down by 120; index 6 therefore sits at y -120 under the second parent.
            if (wuJiangParent1 != null)
            {
                float y = 0f;
                Vector3 vb = Vector3.zero;
                for (int i = 0; i < fightWuJiangs.Count; i++)
                {
                    if (i < 5)
                    {
                        vb.y = y - i * 120;
                    }
                    else
                    {
                        vb.y = y - (i - 5) * 120;
                    }
                    fightWuJiangs[i].transform.localPosition = vb;
                    // Each portrait takes the main parent's layer, including those placed under
                    // wuJiangParent1.
                    Utils.SetLayer(fightWuJiangs[i].gameObject,wuJiangParent.layer);
                    fightWuJiangs[i].gameObject.SetActive(true);
                }
            }
            else
            {
                // The single row ends at x 0; with 4 portraits they sit at x -360, -240, -120 and
                // 0.
                float x = -(fightWuJiangs.Count - 1) * 120;
                Vector3 vb = Vector3.zero;
                for (int i = 0; i < fightWuJiangs.Count; i++)
                {
                    vb.x = x + i * 120;
                    fightWuJiangs[i].transform.localPosition = vb;
                    Utils.SetLayer(fightWuJiangs[i].gameObject, wuJiangParent.layer);
                    fightWuJiangs[i].gameObject.SetActive(true);
                }
            }


            if (onFinished != null)
            {
                onFinished();
            }
        }, assets.ToArray());
    }

    private void InitWuJiangs(ObjectCache cache, GameObject parent, string wuJiangName)
    {
        GameObject obj = cache.CreateObject("ui_item_battlewujiang") as GameObject;
        Utils.MakeRelation(obj, parent);
        obj.SetActive(true);

        // Reuses a FightWuJiang already on the prefab and otherwise adds one; the widget is
        // appended, so call order decides its index.
        FightWuJiang wj = obj.GetComponent<FightWuJiang>() ?? obj.AddComponent<FightWuJiang>();
        wj.wujiangId = wuJiangName;
        fightWuJiangs.Add(wj);
    }

    /// <summary>
    /// Builds the damage summary from every player entry but only the enemy entries flagged
    /// isWujiang, with totalDam truncated to int.
    /// </summary>
    protected HurtRecord GetHurtRecord(BattleEndInfo info)
    {
        HurtRecord record = new HurtRecord();
        record.myHurts = new List<HurtRecordItem>();
        record.enemyHurts = new List<HurtRecordItem>();
        foreach (var item in info.playerInfo)
        {
            var a = new HurtRecordItem()
            {
                wuJiangName = item.name,
                hurt = (int)item.totalDam,
                star = item.star,
                breakLevel = item.breakLevel
            };
            record.myHurts.Add(a);
        }
        foreach (var item in info.enemyInfo)
        {
            if (item.isWujiang)//如果是武将
            {
                var a = new HurtRecordItem()
                {
                    wuJiangName = item.name,
                    hurt = (int)item.totalDam,
                    star = item.star,
                    breakLevel = item.breakLevel
                };
                record.enemyHurts.Add(a);
            }
        }
        return record;
    }

    protected virtual void BattleEnd(object obj)
    {
        // Stops the countdown by its string name, which works because StartShowSec started it by
        // name.
        StopCoroutine("ShowTime");
        for (int i = 0; i < fightWuJiangs.Count; i++)
        {
            fightWuJiangs[i].Stop();
        }
        // After each portrait is stopped, all floating damage texts and health bars are cleared.
        SingletonBehaviour<HUDTextManager>.instance.Clear();
        SingletonBehaviour<HudTitleManager>.instance.Clear();
    }

    protected virtual void AddPerson(object obj)
    {
        Soldier NPC_ = (Soldier)obj;

        // Every added soldier gets floating damage text, placed 0.3 above its heroCameraHeight.
        SingletonBehaviour<HUDTextManager>.instance.CreateHudText(battleCamera, NPC_.gameObject, "ui_item_decreasebloodtext", NPC_.heroCameraHeight + 0.3f, 16f);
        if (NPC_.sType != Soldier.SType.NOBLOOD)
        {
            // A health bar needs a soldier with blood that is either a hero in battle or any
            // soldier in PVE_LIEZHUAN, PVP or PVP_TONGTIAN mode; bosses never get one here.
            if (NPC_.heroInBattle || SingletonBehaviour<LevelBehaviour>.instance.type == LevelBehaviour.Mode.PVE_LIEZHUAN || SingletonBehaviour<LevelBehaviour>.instance.type == LevelBehaviour.Mode.PVP || SingletonBehaviour<LevelBehaviour>.instance.type == LevelBehaviour.Mode.PVP_TONGTIAN)
            {
                if (!NPC_.isBoss)
                {
                    // Passes max health, camp as an int and current health to the HudBloodTitle.
                    SingletonBehaviour<HudTitleManager>.instance.CreateHudTitle(battleCamera, NPC_.gameObject, "ui_item_hudblood", new object[] { NPC_.maxHealth, (int)NPC_.campType, NPC_.currentHealth }, NPC_.heroCameraHeight + 0.3f, typeof(HudBloodTitle));
                }
            }
        }
    }

    protected virtual void PersonDead(object obj)
    {
        Soldier NPC_ = (Soldier)obj;
        // A dead soldier loses its health bar but keeps its floating damage text until
        // PersonVanish.
        SingletonBehaviour<HudTitleManager>.instance.DestroyHudTitle(NPC_.gameObject);
    }

    private void PersonVanish(object obj)
    {
        Soldier NPC_ = (Soldier)obj;
        // Stops the first portrait bound to this soldier, if there is one, then removes the
        // soldier's damage text.
        for (int i = 0; i < fightWuJiangs.Count; i++)
        {
            if (fightWuJiangs[i].BindSoldier == NPC_)
            {
                fightWuJiangs[i].Stop();
                break;
            }
        }
        SingletonBehaviour<HUDTextManager>.instance.DestroyHudText(NPC_.gameObject);
    }

    protected virtual void DecreaseBlood(object obj)
    {
        // The payload is an object array: element 0 is the soldier and element 2 the damage as an
        // int; element 1 is not read.
        Soldier NPC_ = (Soldier)((object[])obj)[0];
        int val = (int)((object[])obj)[2];

        for (int i = 0; i < fightWuJiangs.Count; i++)
        {
            if (fightWuJiangs[i].BindSoldier == NPC_)
            {
                fightWuJiangs[i].DecreaseBlood(val);
                break;
            }
        }

        // The health bar is updated for every damaged soldier, whether or not a portrait is bound
        // to it.
        SingletonBehaviour<HudTitleManager>.instance.UpdateValue(NPC_.gameObject, val); 
    }

    private bool ShowHint(GameObject obj)
    {
        FightWuJiang fightWujiang = obj.GetComponent<FightWuJiang>();
        return fightWujiang.isSkillReady();
    }

    private void StartShowSec()
    {
        // Stopping before starting keeps only one countdown running.
        StopCoroutine("ShowTime");
        StartCoroutine("ShowTime");
    }

    /// <summary>
    /// Counts down from 90 seconds by subtracting the game time elapsed since the previous tick.
    /// Reaching zero while the component is still enabled tells LevelBehaviour the time is over; if
    /// the loop ends because enabled turned false, that call is skipped.
    /// </summary>
    private IEnumerator ShowTime()
    {
        System.TimeSpan timeNow = new System.TimeSpan(0,0,0,90,0);

        System.TimeSpan timeEnd = new System.TimeSpan(0, 0, 0, 0, 0);
        float t1 = Time.time;
        float settleT = t1;
        while (timeNow.CompareTo(timeEnd) > 0 && enabled)
        {
            float t2 = Time.time;
            float t = t2 - t1;
            // Elapsed time is split into rounded whole seconds plus a millisecond remainder; for
            // example, t 1.02 gives 1 s and 20 ms, and t 0.7 gives 1 s and -300 ms, which still
            // totals 0.7 s.
            int second = Mathf.RoundToInt(t);
            int ms = Mathf.RoundToInt((t - Mathf.RoundToInt(t)) * 1000);
            System.TimeSpan addTime = new System.TimeSpan(0, 0, 0, second, ms);
            timeNow = timeNow.Subtract(addTime);
            if (showms)
            {
                // Each digit is written separately to zero-pad; for example, 83.456 s left shows
                // 01:23:45. A negative milliseconds part shows as zeros.
                time.text = string.Format("{0}{1}:{2}{3}:{4}{5}", timeNow.Minutes / 10, timeNow.Minutes % 10
                    , timeNow.Seconds / 10, timeNow.Seconds % 10, timeNow.Milliseconds <= 0 ? 0 : timeNow.Milliseconds / 100
                    , timeNow.Milliseconds <= 0 ? 0 : timeNow.Milliseconds % 100 / 10);
            }
            else
            {
                time.text = string.Format("{0}{1}:{2}{3}", timeNow.Minutes / 10, timeNow.Minutes % 10
                    , timeNow.Seconds / 10, timeNow.Seconds % 10);
            }

            // In the last ten seconds of the final minute the label turns red at size 32,
            // otherwise white at size 30; the checks skip setting values that are already correct.
            if (timeNow.Minutes <= 0 && timeNow.Seconds <= 10)
            {
                if (time.color != Color.red)
                    time.color = Color.red;
                if (time.fontSize != 32)
                    time.fontSize = 32;
            }
            else
            {
                if (time.color != Color.white)
                    time.color = Color.white;
                if (time.fontSize != 30)
                    time.fontSize = 30;
            }
            t1 = t2;

            // Measured from the start of this coroutine, not from the remaining time.
            duaration = Mathf.RoundToInt(t2 - settleT);

            if (showms)
            {
                yield return null;
            }
            else
            {
                // Each second-long wait is followed by subtracting the real elapsed game time, so
                // the label stays accurate even if frames run long.
                yield return new WaitForSeconds(1);
            }
        }
        if (enabled)
        {
            SingletonBehaviour<LevelBehaviour>.instance.LocalOnTimeOver();
        }
    }

    /// <summary>
    /// Start banner: after 0.5 s, two sprites slide in from beyond opposite screen edges over 0.3 s
    /// with ease-in, an effect plays, and after another 0.5 s both fade out over 0.5 s. The tweens
    /// run on realtimeSinceStartup while the WaitForSeconds pauses follow scaled time.
    /// </summary>
    protected IEnumerator ShowStart(string icon1Sprite, string icon2Sprite, bool isStart = true)
    {
        startIcon1.spriteName = icon1Sprite;
        startIcon1.MakePixelPerfect();
        startIcon2.spriteName = icon2Sprite;
        startIcon2.MakePixelPerfect();
        // The start points sit 200 units beyond half the screen width, the first on the left and
        // the second on the right.
        Vector3 sc1 = new Vector3(-(Screen.width / 2f + 200), 50, 0);
        Vector3 sc2 = new Vector3(Screen.width / 2f + 200, -50, 0);
        Vector3 tc1 = new Vector3(0, 25, 0);
        Vector3 tc2 = new Vector3(0, -35, 0);
        // For a non-start banner, the second icon lands 2 units higher.
        if (!isStart)
            tc2 = new Vector3(0, -33, 0);
        yield return new WaitForSeconds(0.5f);
        startIcon1.gameObject.transform.localPosition = sc1;
        startIcon2.gameObject.transform.localPosition = sc2;
        startIcon2.alpha = startIcon1.alpha = 1f;
        float time = Time.realtimeSinceStartup;
        float currentTime = time;
        while (currentTime - time < 0.3f)
        {
            float p = (currentTime - time) / 0.3f;
            float px1 = MyTween.EaseInQuad(sc1.x, tc1.x, p);
            float py1 = MyTween.EaseInQuad(sc1.y, tc1.y, p);
            float px2 = MyTween.EaseInQuad(sc2.x, tc2.x, p);
            float py2 = MyTween.EaseInQuad(sc2.y, tc2.y, p);
            startIcon1.gameObject.transform.localPosition = new Vector3(px1, py1, 0);
            startIcon2.gameObject.transform.localPosition = new Vector3(px2, py2, 0);
            yield return null;
            currentTime = Time.realtimeSinceStartup;
        }
        // Snaps to the exact targets, since the loop can exit before progress reaches 1.
        startIcon1.gameObject.transform.localPosition = tc1;
        startIcon2.gameObject.transform.localPosition = tc2;
        if (isStart)
            startFx.fxName = "fx_ui_shanguang1";
        else
            startFx.fxName = "fx_ui_shanguang2";
        startFx.Play();
        yield return new WaitForSeconds(0.5f);
        time = Time.realtimeSinceStartup;
        currentTime = time;
        while (currentTime - time < 0.5f)
        {

            float p = MyTween.EaseOutQuad(1, 0, (currentTime - time) / 0.5f);
            startIcon2.alpha = startIcon1.alpha = p;
            yield return null;
            currentTime = Time.realtimeSinceStartup;
        }
        startIcon2.alpha = startIcon1.alpha = 0;
    }

    /// <summary>
    /// Enabling also hides the top window and resets every portrait; the battle-end and reload
    /// subscriptions exist only while the view is enabled.
    /// </summary>
    protected override void DoEnable()
    {
        gameObject.SetActive(true);
        MsgCenterT<int>.instance.Subscribe((int)MessageType.BATTLE_RELOADLVLSWITCH, LevelLoaded);
        MsgCenterT<int>.instance.Subscribe((int)MessageType.EVENT_BATTLE_END, BattleEnd);
        SingletonBehaviour<TopWindowContent>.instance.Hide();
        for (int i = 0; i < fightWuJiangs.Count; i++)
        {
            fightWuJiangs[i].Reset();
        }

    }

    protected override void DoDisable()
    {
        gameObject.SetActive(false);
        MsgCenterT<int>.instance.Unsubscribe((int)MessageType.EVENT_BATTLE_END, BattleEnd);
        MsgCenterT<int>.instance.Unsubscribe((int)MessageType.BATTLE_RELOADLVLSWITCH, LevelLoaded);
    }

    /// <summary>
    /// Must be set before a reload message arrives, since LevelLoaded reads its Length.
    /// </summary>
    protected virtual object[] LevelLoadedObj { get; set; }

    private void LevelLoaded(object obj)
    {
        // The payload's element 0 is the new soldier array and element 1 a callback run after the
        // view is rebuilt.
        Soldier[] wuJiangs = (Soldier[])((object[])obj)[0];
        System.Action action = (System.Action)((object[])obj)[1];
        // For example, a LevelLoadedObj of { true } gives { wuJiangs, true }, so DoInitShow treats
        // the reload as a reconnect and skips the banner.
        object[] data = new object[LevelLoadedObj.Length + 1];
        data[0] = wuJiangs;
        LevelLoadedObj.CopyTo(data, 1);
        // Portraits are reset before the caller's callback runs, and the loading screen is hidden
        // last.
        DoInitShow(data, () =>
        {
            for (int i = 0; i < fightWuJiangs.Count; i++)
            {
                fightWuJiangs[i].Reset();
            }
            action();
            //清理切换场景的时候的loading界面
            SingletonBehaviour<BattleLoading>.instance.Hide();
        });
    }

    protected bool ShowZhangfei(GameObject obj)
    {
        FightWuJiang fightWujiang = obj.GetComponent<FightWuJiang>();
        return fightWujiang.isSkillReady();
    }
}
