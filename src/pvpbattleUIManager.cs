/*
 * Runs the battle HUD for player-versus-player fights on top of BattleBaseUIManager. DoInitShow
 * reads opponent data and picks a mode from the pars array: cross-server, legion war, or ordinary
 * with an optional best-of-three sequence. init shows both sides' names and heads with full blood
 * bars, and AddPerson and DecreaseBlood sum soldier HP to redraw the bars. BattleEnd sends the
 * result on by mode: it posts server requests, starts the next round of a sequence, or opens a
 * result window. LevelLoadedObj passes opponent and sequence data back to the base class.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public sealed class pvpbattleUIManager : BattleBaseUIManager
{
    /// <summary>
    /// Player-data key under which the auto-release choice is saved between battles.
    /// </summary>
    const string PVPAutoReleaseKey = "PVPAutoReleaseKey";

    public UILabel myName;
    public UISprite myHead;
    public UISprite myBlood;
    public UILabel enemyName;
    public UISprite enemyHead;
    public UISprite enemyBlood;
    private List<Soldier> mySoldiers = new List<Soldier>();
    private List<Soldier> enemySoldiers = new List<Soldier>();
    /// <summary>
    /// Sums of Hp for soldiers marked isblood on each side, used as denominators for the blood
    /// bars.
    /// </summary>
    private long myTotalLife = 0;
    private long enemyTotalLife = 0;
    private bool isSeqBattle;
    private List<LevelInfo> levelInfos;
    /// <summary>
    /// Sequence tallies: rounds played, wins and losses in the best-of-three.
    /// </summary>
    private int count = 0;
    private int winCount = 0;
    private int loseCount = 0;
    private string oppId = string.Empty;
    private string oppName = string.Empty;
    private string oppHead = string.Empty;
    private GameObject autoReleaseBtn;      // 自动释放按钮
    private UISprite autoReleaseTex;
    private UI3DFX canRealeaseFx;       // 可释放特效
    private int myFormationId = 0;                // 自己的阵型
    private int oppFormationId = 0;               // 对手的阵型
    private bool isCrossPvp = false;    // 是否是跨服战
    private bool isLegionWar = false;
    private StartLegionWarReq legionWarReq;

    /// <summary>
    /// Only these indices are read here: labels 1–2, sprites 2–6, pars[1] and effect[1].
    /// </summary>
    protected override void InitOther()
    {
        base.InitOther();
        var lableCon = this.GetComponent<UILabelContainer>();
        var spriteCon = this.GetComponent<UISpriteContainer>();

        var labels = lableCon.labels;
        var sprites = spriteCon.sprites;

        myName = labels[1];
        myHead = sprites[2];
        myBlood = sprites[3];
        enemyName = labels[2];
        enemyHead = sprites[4];
        enemyBlood = sprites[5];

        autoReleaseTex = sprites[6];

        var goCon = this.GetComponent<GameObjectContainer>();
        var goList = goCon.pars;

        autoReleaseBtn = goList[1];

        var ui3dFxCon = this.GetComponent<UI3DFxContainer>();
        var fxList = ui3dFxCon.ui3dFx;

        canRealeaseFx = fxList[1];
    }

    protected override void SetAutoRelease(bool autoRelease)
    {
        base.SetAutoRelease(autoRelease);
        if (autoRelease)
            autoReleaseTex.spriteName = "ui_com_ziti_gjz";
        else
            autoReleaseTex.spriteName = "ui_com_ziti_zdzd";
    }

    private void init()
    {
        myTotalLife = 0;
        enemyTotalLife = 0;
        var info = HttpWrapper.instance.PlayerInfo;
        myName.text = info.nickName;
        BindHead(myHead, info.headTexture);
        myBlood.fillAmount = 1;

        enemyName.text = oppName;
        BindHead(enemyHead, oppHead);
        enemyBlood.fillAmount = 1;
    }

    void BindHead(UISprite head, string headName)
    {
        AtlasHelper.BindDropSprite(head, string.IsNullOrEmpty(headName) ? "ui_head_npc54" : headName, true);
    }

    /// <summary>
    /// Flips the saved flag, then applies it to both the base behaviour and the effect, so the
    /// screen matches what was stored.
    /// </summary>
    void OnautoReleaseClick(GameObject sender)
    {
        bool autoRelease = LocalPlayerData.GetBool(PVPAutoReleaseKey, false);
        autoRelease = !autoRelease;
        LocalPlayerData.SetBool(PVPAutoReleaseKey, autoRelease);
        SetAutoRelease(autoRelease);
        PlayReleaseFx(autoRelease);
    }

    /// <summary>
    /// The effect plays while auto release is off and stops once it is on.
    /// </summary>
    void PlayReleaseFx(bool autoRelease)
    {
        if (!autoRelease)
        {
            if (!canRealeaseFx.IsPlaying)
                canRealeaseFx.Play();
        }
        else
        {
            canRealeaseFx.Stop();
        }
    }

    /// <summary>
    /// Layout of pars: [1] opponent id, [2] name, [3] head. Two ints at [4] and [5] mean
    /// cross-server with formation ids, and the auto button is hidden. Exactly five entries with a
    /// StartLegionWarReq at [4] mean legion war. Otherwise [4] is the sequence bool, [5] the level
    /// list and [6] whether to show the auto button. For example, {x, id, name, head, true, list,
    /// true} starts a sequence battle with the auto button and the saved setting.
    /// </summary>
    protected override void DoInitShow(object[] pars, Action onFinished)
    {
        oppId = (string)pars[1];
        oppName = (string)pars[2];
        oppHead = (string)pars[3];
        // The int test comes first, so a six-entry array of ints never reaches the bool cast
        // below.
        if (pars.Length >= 6 && pars[5] is int && pars[4] is int)
        {
            isCrossPvp = true;
            myFormationId = (int)pars[4];
            oppFormationId = (int)pars[5];
            autoReleaseBtn.SetActive(false);
        }
        else if (pars.Length == 5 && pars[4] is StartLegionWarReq)
        {
            isLegionWar = true;
            legionWarReq = (StartLegionWarReq)pars[4];
        }
        else
        {
            // The casts throw if [4] is not a bool or [5] is not a LevelInfo list.
            if (pars.Length >= 6 && pars[4] != null && pars[5] != null)
            {
                isSeqBattle = (bool)pars[4];
                levelInfos = (List<LevelInfo>)pars[5];
            }
            if (pars.Length >= 7)
            {
                if ((bool)pars[6])
                {
                    autoReleaseBtn.SetActive(true);
                    bool autoRelease = LocalPlayerData.GetBool(PVPAutoReleaseKey, false);
                    SetAutoRelease(autoRelease);
                    PlayReleaseFx(autoRelease);
                }
                else
                {
                    autoReleaseBtn.SetActive(false);
                }
            }
            else
            {
                autoReleaseBtn.SetActive(false);
            }
        }
        // init follows the parsing so that it shows the opponent's name and head just set. The
        // base call comes last.
        init();
        BattleCamera.instance.NeedRotate(false);
        base.DoInitShow(pars, onFinished);
    }

    /// <summary>
    /// Only surviving generals are added; dead ones are left out of the list.
    /// </summary>
    private void GetMyWuJiang(BattleEndInfo info, List<CrossPvpBattleWuJiang> wuJiangs)
    {
        for (int i = 0; i < info.playerInfo.Count; ++i)
        {
            PlayerInfoOnBattleEnd wj = info.playerInfo[i];
            if (wj.alive)
            {
                CrossPvpBattleWuJiang wuJiang = new CrossPvpBattleWuJiang();
                wuJiang.wuJ = wj.name;
                wuJiang.isDead = false;
                wuJiang.anger = (int)wj.lq;
                wuJiang.bloodloss = wj.bloodLoss;
                wuJiangs.Add(wuJiang);
            }
        }
    }

    private void GetEnemyInfo(BattleEndInfo info, List<CrossPvpBattleWuJiang> wuJiangs)
    {
        for (int i = 0; i < info.enemyInfo.Count; ++i)
        {
            EnemyInfoOnBattleEnd wj = info.enemyInfo[i];
            if (wj.alive)
            {
                CrossPvpBattleWuJiang wuJiang = new CrossPvpBattleWuJiang();
                wuJiang.wuJ = wj.name;
                wuJiang.isDead = false;
                wuJiang.anger = (int)wj.lq;
                wuJiang.bloodloss = (int)wj.bloodLoss;
                wuJiangs.Add(wuJiang);
            }
        }
    }

    protected override void BattleEnd(object obj)
    {
        base.BattleEnd(obj);
        BattleEndInfo info = (BattleEndInfo)obj;
        // A hurt record is added every round, so a sequence result window receives all rounds.
        hurtRecords.Add(this.GetHurtRecord(info));
        if (isCrossPvp)
        {
            // A final request is sent when both formation ids are 2, when the opponent's is 2 and
            // we won, or when ours is 2 and we lost. For example, mine 1, opponent 2 and a win
            // sends CrossPvpAllBattleEnd; mine 1, opponent 1 starts another fight.
            if ((this.oppFormationId == 2 && this.myFormationId == 2) || (this.oppFormationId == 2 && info.isWin) || (this.myFormationId == 2 && !info.isWin))
            {
                CrossPvpAllBattleEndReq req = new CrossPvpAllBattleEndReq();
                req.isWin = info.isWin;
                HttpWrapper.instance.HttpRequest<CrossPvpAllBattleEndReq, CrossPvpBattleEndResp>("CrossPvpAllBattleEnd", req, delegate(CrossPvpBattleEndResp resp)
                    {
                        BattleLoading.instance.ResetShow(delegate
                        {
                            LevelBehaviour.instance.OnResultSceneLoaded();
                            ShowWindow(this.gameObject, WindowPrefabNameHelper.BATTLE_END, new object[] { info, this.hurtRecords, resp.scoreChange }, true, null);
                        });
                    }, null
                );
            }
            else
            {
                CrossPvpBattleEndReq req = new CrossPvpBattleEndReq();
                req.isWin = info.isWin;
                // A win reports our survivors, and a loss reports the opponent's survivors.
                if (info.isWin)
                {
                    GetMyWuJiang(info, req.myWuJs);
                }
                else
                {
                    GetEnemyInfo(info, req.oppWuJs);
                }
                HttpWrapper.instance.HttpRequest<CrossPvpBattleEndReq, BattleResp>("CrossPvpBattleEnd", req, delegate(BattleResp resp)
                    {
                        // Formation ids from the response feed the test above at the next battle's
                        // end.
                        this.myFormationId = resp.myFormationId;
                        this.oppFormationId = resp.oppFormationId;
                        BattleLoading.instance.ResetShow(delegate
                        {
                            // Unity's overloaded equality makes this false once the manager is
                            // destroyed, and then the loading screen is just hidden.
                            if(this != null && this.gameObject != null)
                            {
                                SceneController.ClearSceneRecord();
                                LevelBehaviour.instance.StartSeqLevel(resp.levelInfo, true);
                            }
                            else
                            {
                                // 切入跨服战之后, 这种情况需要把battle load先关闭 这样就可以回到跨服战的主界面
                                if(null != BattleLoading.instance)
                                    BattleLoading.instance.Hide();
                            }
                        });
                    }, null
                );
            }
        }
        else if (isSeqBattle)
        {
            ++count;
            if (info.isWin)
                ++winCount;
            else
                ++loseCount;
            // Win, win ends after two rounds. Win, loss loads levelInfos[2] for a third round,
            // which ends the sequence whatever its result. After round one, count is 1, so
            // levelInfos[1] loads with the flag true; levelInfos needs at least three entries.
            if (winCount >= 2 || loseCount >= 2 || count >= 3)
            {
                LevelBehaviour.instance.OnResultSceneLoaded();
                ShowWindow(this.gameObject, WindowPrefabNameHelper.PVP_BATTLE_END, new object[] { oppId, this.winCount, this.loseCount, this.hurtRecords }, true, null);
            }
            else
            {
                BattleLoading.instance.ResetShow(delegate
                {
                    if (this != null && this.gameObject != null)
                    {
                        MsgCenterT<int>.instance.Broadcast((int)MsgCenter.MsgT.ClearEmbattledWorldEffect, null);
						SceneController.ClearSceneRecord();
                        LevelBehaviour.instance.StartSeqLevel(levelInfos[count], count == 1);
                    }
                    else
                    {
						if(BattleLoading.instance != null)
                        	BattleLoading.instance.Hide();
                    }
                });
            }
        }
        else if (isLegionWar)
        {
            LegionWarBattleEndReq battleEndReq = new LegionWarBattleEndReq();
            battleEndReq.startReq = legionWarReq;
            battleEndReq.isWin = info.isWin;
            // Every general on both sides is sent, and blood loss and anger are filled in only for
            // survivors.
            foreach (var myWu in info.playerInfo)
            {
                LegionWarBattleWuJiang wuJiang = new LegionWarBattleWuJiang();
                wuJiang.name = myWu.name;
                wuJiang.isDead = !myWu.alive;
                if (!wuJiang.isDead)
                {
                    wuJiang.bloodLoss = myWu.bloodLoss;
                    wuJiang.anger = myWu.lq;
                }
                battleEndReq.wuJiangs.Add(wuJiang);
            }

            foreach (var enemy in info.enemyInfo)
            {
                LegionWarBattleWuJiang wuJiang = new LegionWarBattleWuJiang();
                wuJiang.name = enemy.name;
                wuJiang.isDead = !enemy.alive;
                if (!wuJiang.isDead)
                {
                    wuJiang.bloodLoss = (int)enemy.bloodLoss;
                    wuJiang.anger = enemy.lq;
                }
                battleEndReq.enemies.Add(wuJiang);
            }

            HttpWrapper.instance.HttpRequest<LegionWarBattleEndReq, LegionWarBattleEndResp>("LegionWarBattleEnd", battleEndReq, delegate(LegionWarBattleEndResp resp)
            {
                // LegionWarOver opens the result window. LegionWarCanBuyInspire returns three
                // steps and refreshes the legion war screen. Any other status returns two steps
                // and reloads the selection screen.
                if (resp.status == (int)RetStatus.LegionWarOver)
                {
                    ShowWindow(this.gameObject, WindowPrefabNameHelper.LEGIONWAR_BATTLE_END, new object[] { this.hurtRecords, resp, LegionWarContants.PVP_TYPE }, true, null);
                }
                else if (resp.status == (int)RetStatus.LegionWarCanBuyInspire)
                {
                    this.ReturnBack(this.gameObject, 3, () =>
                    {
                        (UIController.instance.uiManager as legionWarUIManager).RefreshValue();
                    });
                }
                else
                {
                    ReturnBack(this.gameObject, 2, delegate
                    {
                        (UIController.instance.uiManager as legionwarselectUIManager).ReloadValue();
                    });
                }
            }, null);
        }
        else if (info.info is HuBaoBattleReq)
        {
            ShowWindow(this.gameObject, WindowPrefabNameHelper.HUBAO_BATTLE_END, new object[] { info, this.hurtRecords }, true, null);
        }
        else if (info.info is TongTianBattleReq)
        {
            ShowWindow(this.gameObject, WindowPrefabNameHelper.TONGTIAN_BATTLE_END, new object[] { info, this.hurtRecords }, true, null);
        }
        else
        {
            ShowWindow(this.gameObject, WindowPrefabNameHelper.BATTLE_END, new object[] { info, this.hurtRecords }, true, null);
        }
    }

    protected override void AddPerson(object obj)
    {
        base.AddPerson(obj);
        Soldier person = (Soldier)obj;
        // Any camp other than LEFT is counted as enemy.
        if(person.camp == ECamp.LEFT)
        {
            mySoldiers.Add(person);
            if (person.isblood)
                myTotalLife += person.Hp;
        }
        else
        {
            enemySoldiers.Add(person);
            if (person.isblood)
                enemyTotalLife += person.Hp;
        }
        // Only cross-server battles redraw the bar when a soldier is added.
        if (isCrossPvp)
        {
            reloadBlood(person);
        }
    }

    /// <summary>
    /// Each bar is the current HP of counted soldiers over the side's total. For example, 250 of
    /// 1000 gives a fill of 0.25. Null entries are skipped.
    /// </summary>
    private void reloadBlood(Soldier person)
    {
        if (person.camp == ECamp.LEFT)
        {
            long current = 0L;
            for (int i = 0; i < mySoldiers.Count; ++i)
            {
                if (mySoldiers[i] != null && mySoldiers[i].isblood)
                    current += mySoldiers[i].CurHp;
            }
            myBlood.fillAmount = (float)current / (float)myTotalLife;
        }
        else
        {
            long current = 0L;
            for (int i = 0; i < enemySoldiers.Count; ++i)
            {
                if (enemySoldiers[i] != null && enemySoldiers[i].isblood)
                    current += enemySoldiers[i].CurHp;
            }
            enemyBlood.fillAmount = (float)current / (float)enemyTotalLife;
        }
    }

    /// <summary> 战斗减血 </summary>
    /// <param name="obj">object[] : [0]减血单位</param>
    protected override void DecreaseBlood(object obj)
    {
        base.DecreaseBlood(obj);
        // obj is expected to be an object[] with the damaged soldier at [0]; only that soldier's
        // side is redrawn.
        Soldier person = (Soldier)((object[])obj)[0];
        this.reloadBlood(person);
        
    }

    /// <summary>
    /// Holds five entries: opponent id, name, head, the sequence flag and the level list. It has no
    /// cross-server or legion war data.
    /// </summary>
    protected override object[] LevelLoadedObj
    {
        get
        {
            return new object[] { oppId, oppName, oppHead, isSeqBattle, levelInfos };
        }
    }
}
