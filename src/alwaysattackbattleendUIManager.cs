/*
 * Always-attack battle-end screen. DoInitShow turns the finished battle into an end request
 * holding hero survival and blood loss, enemy losses on defeat, and kill counts, then sends it. On
 * the reply, LoadValue fills the shared result view, adds the rewards and silver on a win, lays
 * out the hero row and starts ShowKillFx. That coroutine stamps and splits the zhan textures,
 * plays effects and sound, shows the confirm objects and reports newly gained heroes for destiny
 * unlocks. OnFightClick opens the formation window, whose fight callback comes back here to start
 * the next battle.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LocalUtils;
using LocalUtils.Animations;
using UnityEngine;

public sealed class alwaysattackbattleendUIManager : BattleEndManager
{
    protected override Vector3 FromPos => new Vector3(104, 160, 0);

    protected override bool TwoLine => true;

    public BattleEndAlwaysattackWuJiangList wujiangList;
    public BattleEndItemList itemList;
    public UILabel silver;
    public UI3DFX killFx;
    public UI3DFX smokeFx;
    public GameObject zhanObj;
    public UITexture zhanTop;
    public UITexture zhanBottom;
    public GameObject winSure;
    public GameObject loseSure;
    /// <summary>
    /// Hero names fetched in DoInitShow before the request is sent; ShowKillFx uses them to tell
    /// which reward heroes are new.
    /// </summary>
    private List<string> allWuJiangNames = new List<string>();
    /// <summary>
    /// The container indices must match the prefab: pars 1 to 5, labels 0, effects 2 and 3, and
    /// textures 0 and 1.
    /// </summary>
    protected override void InitOther()
    {
        base.InitOther();
        var labelContainer = GetComponent<UILabelContainer>();
        var parContainer = GetComponent<GameObjectContainer>();
        var fxContainer = GetComponent<UI3DFxContainer>();
        var textures = GetComponent<UITextureContainer>().textures;
        wujiangList = parContainer.pars[1].AddComponent<BattleEndAlwaysattackWuJiangList>();
        itemList = parContainer.pars[2].AddComponent<BattleEndItemList>();
        silver = labelContainer.labels[0];
        killFx = fxContainer.ui3dFx[2];
        smokeFx = fxContainer.ui3dFx[3];
        zhanObj = parContainer.pars[3];
        zhanTop = textures[0];
        zhanBottom = textures[1];
        winSure = parContainer.pars[4];
        loseSure = parContainer.pars[5];
    }

    /// <summary>
    /// Set only in the reply callback, just before LoadValue starts ShowKillFx, which reads isWin
    /// from it.
    /// </summary>
    private AlwaysAttackBattleEndResp battleResp;

    /// <summary>
    /// Adds one entry for each non-empty name. A hero with no matching battle record, or one not
    /// alive, goes in as dead with no blood loss or anger; otherwise its bloodLoss and lq are
    /// copied. Names are matched exactly, and the first match wins.
    /// </summary>
    void AddResultWuJiang(List<string> wuJiangNames,
                                                                                                                List<PlayerInfoOnBattleEnd> activeWuJiangs,
                                                                                                                List<AlwaysAttackResultWuJiang> wuJiangs)
    {
        foreach (string name in wuJiangNames)
        {
            if (!string.IsNullOrEmpty(name))
            {
                AlwaysAttackResultWuJiang wuJiang = new AlwaysAttackResultWuJiang();
                wuJiang.name = name;
                PlayerInfoOnBattleEnd info = null;
                for (int i = 0; i < activeWuJiangs.Count; i++)
                {
                    if (activeWuJiangs[i].name.Equals(name))
                    {
                        info = activeWuJiangs[i];
                        break;
                    }
                }
                if (info == null || !info.alive)
                {
                    wuJiang.isDead = true;
                }
                else
                {
                    wuJiang.isDead = false;
                    wuJiang.bloodLoss = info.bloodLoss;
                    wuJiang.anger = info.lq;
                }
                wuJiangs.Add(wuJiang);
            }
        }
    }

    void GetWuJiangInfos(BattleEndInfo info, List<AlwaysAttackResultWuJiang> wuJiangs)
    {
        AlwaysAttackBattleReq req = (AlwaysAttackBattleReq)info.info;
        AddResultWuJiang(req.wuJiangs, info.playerInfo, wuJiangs);
    }

    /// <summary>
    /// Keeps only enemies whose flockId is at most the first entry's. For example, flocks 2, 2, 3,
    /// 2 keep the three 2s. This edits info.enemyInfo in place, removing from the back so the
    /// indices stay valid.
    /// </summary>
    void GetEnemies(BattleEndInfo info, List<AlwaysAttackResultEnemy> enemies)
    {
        int start = 0;
        if (info.enemyInfo.Count > 0)
        {
            start = info.enemyInfo[0].flockId;
        }
        for (int i = info.enemyInfo.Count - 1; i >= 0; i--)
        {
            if (info.enemyInfo[i].flockId > start)
                info.enemyInfo.RemoveAt(i);
        }
        for (int i = 0; i < info.enemyInfo.Count; i++)
        {
            EnemyInfoOnBattleEnd enemy = info.enemyInfo[i];
            AlwaysAttackResultEnemy e = new AlwaysAttackResultEnemy();
            e.armyFormatID = enemy.flockId;
            e.rowID = enemy.rowId;
            e.posID = enemy.colId;
            // Every enemy is sent as not dead; only its blood loss, cast to int, carries the
            // damage.
            e.isDead = false;
            e.bloodLoss = (int)enemy.bloodLoss;
            enemies.Add(e);
        }
    }

    void LoadValue(AlwaysAttackBattleEndResp battleResp,System.Action onFinished)
    {
        // The result view receives the win flag and the names of the returned heroes.
        battleEndRespInfo = GetBattleEndResp(battleResp.isWin, WPUtils.ConvertAll1(battleResp.wuJiangs, (wuJ) => { return wuJ.name; }
                                                                                                                       ));
        LoadBattleEndValue(battleEndRespInfo, onFinished);
        // The hero row sits at y 65 on a defeat, and moves down to -51 on a win, when the reward
        // row and silver are filled.
        float y = 65;
        if (battleResp.isWin)
        {
            y = -51;
            itemList.UpdateList(battleResp.rewardItems, 0);
            itemList.Reposition();
            silver.text = ("x" + battleResp.silver);
        }

        wujiangList.UpdateList(battleResp.wuJiangs, 0);
        wujiangList.Reposition();
        // Centres the row on x 0. Example: with cellWidth 100 and 3 heroes, startX is -100, so the
        // cells sit at -100, 0 and 100.
        float startX = -wujiangList.grid.cellWidth / 2 * (battleResp.wuJiangs.Count- 1);
        wujiangList.transform.localPosition = new Vector3(startX, y, 0);
        StartCoroutine(ShowKillFx());
    }

    protected override void DoInitShow(object[] pars, System.Action onFinished)
    {
        // pars[0] must be the BattleEndInfo and pars[1] the hurt records.
        info = (BattleEndInfo)pars[0];
        hurtRecords = (List<HurtRecord>)pars[1];
        // The zhan stamp and both confirm objects stay hidden until ShowKillFx reveals them.
        zhanObj.SetActive(false);
        winSure.SetActive(false);
        loseSure.SetActive(false);
        AlwaysAttackBattleEndReq req = new AlwaysAttackBattleEndReq();
        req.isWin = info.isWin;
        GetWuJiangInfos(info, req.wuJiangs);
        // Enemy losses are sent only on a defeat.
        if (!info.isWin)
        {
            GetEnemies(info, req.enemies);
        }
         // Kill counts come from every player-side battle record, not only from the heroes named
         // in the request.
         foreach (var hurtRecord in info.playerInfo)
        {
            KillWuJiangItem item = new KillWuJiangItem();
            item.wuJiang = hurtRecord.name;
            item.killCount = hurtRecord.killCnt;
            req.killItems.Add(item);
        }
        // Captured before the end request is sent.
        allWuJiangNames = SingletonBehaviour<HttpWrapper>.instance.GetAllWuJiangNames();
        SingletonBehaviour<HttpWrapper>.instance.AlwaysAttackBattleEnd(req, (resp) =>
        {
            battleResp = resp;
            LoadValue(battleResp, onFinished);
        }, null);
    }

    /// <summary>
    /// Animation timeline: a spring scale-in lasting 0.2 s, smoke, a 0.5 s wait, the kill effect
    /// and sound, a squash and rebound, then the two halves fly apart and fade. Each loop ends
    /// early if the component is disabled, and the snaps after each loop set the final values.
    /// </summary>
    IEnumerator ShowKillFx()
    {
        Vector3 rightPos = new Vector3(-145, 81, 0);
        Vector3 leftPos = new Vector3(80, 85, 0);
        Vector3 rightTarget = new Vector3(600, 500, 0);
        Vector3 leftTarget = new Vector3(-600, -500, 0);
        Vector3 vectorOne = Vector3.one;
        zhanTop.transform.localPosition = rightPos;
        zhanBottom.transform.localPosition = leftPos;
        zhanTop.transform.localScale = zhanBottom.transform.localScale = Vector3.one;
        zhanTop.alpha = zhanBottom.alpha = 1f;
        zhanObj.SetActive(true);
        float startTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < startTime + .2f && enabled)
        {
            float tt = (Time.realtimeSinceStartup - startTime) / .2f;
            // Spring from 3 down to 1 as tt goes from 0 to 1.
            float scale = MyTween.Spring(3f, 1f, tt);
           
            zhanObj.transform.localScale = new Vector3(scale, scale, scale);
            yield return null;
        }

        smokeFx.Play();
        zhanObj.transform.localScale = vectorOne;
        yield return new WaitForSeconds(.5f);
        killFx.Play();
        // 播放音效
        SingletonBehaviour<AudioManager>.instance.PlayUI("sound_zhan");
        startTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < startTime + 0.15f && enabled)
        {
            float tt = (Time.realtimeSinceStartup - startTime) / .2f;
            
            var scale = MyTween.EaseOutQuart(1f, 0.8f, tt);
            zhanObj.transform.localScale = new Vector3(scale, scale, scale);
            yield return null;
        }

        startTime = Time.realtimeSinceStartup;
        
        while (Time.realtimeSinceStartup < startTime + 0.15f && enabled)
        {
            float tt = (Time.realtimeSinceStartup - startTime) / .2f;
            var scale = MyTween.EaseInQuart(0.8f, 1f, tt);
            zhanObj.transform.localScale = new Vector3(scale, scale, scale);
            yield return null;
        }
        // Snaps back to full size, because the squash loops can end before reaching it.
        zhanObj.transform.localScale = Vector3.one;
        // Hero row effects start as the stamp splits.
        wujiangList.playFx();
        startTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < startTime + 0.6f && enabled)
        {
            float tt = (Time.realtimeSinceStartup - startTime) / .15f;
            zhanTop.transform.localPosition = Lerp(rightPos, rightTarget, tt, MyTween.TweenType.Linear);
            zhanBottom.transform.localPosition = Lerp(leftPos, leftTarget, tt, MyTween.TweenType.Linear);
            var scale = MyTween.Linear(1f, .5f, tt);
            zhanTop.transform.localScale = zhanBottom.transform.localScale = new Vector3(scale, scale, scale);
            var alpha = MyTween.Linear(1f, 0, tt);
            zhanTop.alpha = zhanBottom.alpha = alpha;
            yield return null;
        }
        // Sets the final fly-out positions, whatever the loop reached.
        zhanTop.transform.localPosition = rightTarget;
        zhanBottom.transform.localPosition = leftTarget;
        yield return new WaitForSeconds(1f);
        // Fireworks play only on a win; the confirm objects below are shown for either result.
        if (battleResp.isWin)
        {
            PlayYanHuaFx();
        }
        winSure.SetActive(true);
        loseSure.SetActive(true);
        //新名将ids
        var myWujiangNames = from r in battleEndRespInfo.items
                                                                                                                                                       where r.name.StartsWith("wujiang_") && !allWuJiangNames.Contains(r.name)
                                                                                                                                                       select r.name;
        List < string > wujiangIds = WPUtils.ConvertAll1(myWujiangNames.ToList(), r => r);

        DestinyHelper.ShowUnlockedDestines(wujiangIds);
    }

    private void DoFight(object[] objs)
    {
        AlwaysAttackBattleReq battleReq = new AlwaysAttackBattleReq();
        // objs[0] is the hero list from the formation screen's fight callback, cast to a list of
        // names.
        battleReq.wuJiangs = (List<string>)objs[0];
        SingletonBehaviour<HttpWrapper>.instance.StartLevel<AlwaysAttackBattleReq>("AlwaysAttackBattle", battleReq);
    }
    /// <summary>
    /// The check on this uses Unity's destroyed-object comparison: if the screen is gone, the
    /// loading view is hidden instead of returning back and starting the battle.
    /// </summary>
    private void DoFormationFight(object[] objs)
    {
        SingletonBehaviour<BattleLoading>.instance.ResetShow(() =>
        {
            if (this != null && this.gameObject != null)
            {
                this.ReturnBack(SingletonBehaviour<UIController>.instance.uiManager.gameObject, 3, () =>
                {
                    DoFight(objs);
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

    void OnFightClick(GameObject sender)
    {
        var action = new System.Action<object[]>(DoFormationFight);
        // Sends DoFormationFight as the fight callback and 1 as the level, in the order the
        // formation's DoInitShow reads them.
        ShowWindow(gameObject, "ui_win_alwaysAttackformation", new object[] { action, (1) }, true, null);
    }
}
