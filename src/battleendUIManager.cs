/*
 * Shows the end-of-battle window for PVE, LieZhuan and QunXiong fights and animates its results.
 * DoInitShow resets the window, builds one kill entry per player and sends the battle-end request
 * that matches the type of info.info; the response comes back through LoadValue, which fills the
 * reward lists and labels. LoadValue starts ShowStar, which reveals stars one by one and then
 * chains into ShowKillFx; only at the end of that chain are the refight, confirm and damage-info
 * buttons shown. The refight button leads through OnreFightClick and the loading screen to
 * startLevel, which replays the same request stored in info.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


/// <summary>
/// Sealed window controller that relies on the base class for info, battleEndRespInfo, showWuJiang,
/// hurtRecords and the shared reward loading in LoadBattleEndValue.
/// </summary>
public sealed class battleendUIManager : BattleEndManager
{

    public BattleEndPVEWuJiangList wujiangList;
    public BattleEndItemList itemList;

    public UILabel goldAdd;
    public UILabel expAdd;
    public GameObject goldIcon;
    public GameObject expIcon;
    public GameObject starObj;
    /// <summary>
    /// Three star objects, indexed from zero by ShowStar in reveal order.
    /// </summary>
    public List<GameObject> stars;

    /// <summary>
    /// 被击杀的武将特效
    /// </summary>
    public UI3DFX killFx;
    /// <summary>
    /// 出现的动画特效
    /// </summary>
    public UI3DFX smokeFx;
    /// <summary>
    /// 被击杀武将组
    /// </summary>
    public GameObject zhanObj;
    /// <summary>
    /// 被击杀武将上半部分
    /// </summary>
    public UITexture zhanTop;
    /// <summary>
    /// 被击杀武将下半部分
    /// </summary>
    public UITexture zhanBottom;

    /// <summary>
    /// 再次战斗按钮
    /// </summary>
    public GameObject refightBtn;
    /// <summary>
    /// 确定按钮
    /// </summary>
    public GameObject sureBtn;


    /// <summary>
    /// 所有武将名字
    /// </summary>
    List<string> allWuJiangNames = new List<string>();

    public GameObject activityObj;

    public GameObject hurtInfoBtn;
    public GameObject soulWeekActivity;

    /// <summary>
    /// Binds every widget by position in the container components on the same object, so the
    /// prefab's list order must match these indices. Reordering an entry in the prefab silently
    /// binds the wrong widget.
    /// </summary>
    protected override void InitOther()
    {
        base.InitOther();
        var labels = GetComponent<UILabelContainer>().labels;
        var pars = GetComponent<GameObjectContainer>().pars;
        var fxs = GetComponent<UI3DFxContainer>().ui3dFx;
        var textures = GetComponent<UITextureContainer>().textures;
        wujiangList = pars[1].AddComponent<BattleEndPVEWuJiangList>();
        itemList = pars[2].AddComponent<BattleEndItemList>();
        goldAdd = labels[0];
        expAdd = labels[1];
        goldIcon = pars[3];
        expIcon = pars[4];
        starObj = pars[5];
        // Only these three stars exist, so ShowStar reads one entry per star to reveal.
        stars = new List<GameObject> { pars[6], pars[7], pars[8] };
        killFx = fxs[2];
        smokeFx = fxs[3];
        zhanObj = pars[9];
        zhanTop = textures[0];
        zhanBottom = textures[1];
        refightBtn = pars[10];
        sureBtn = pars[11];
        activityObj = pars[12];
        hurtInfoBtn = pars[13];
        soulWeekActivity = pars[14];
    }

    protected override Vector3 FromPos
    {
        get
        {
            return new Vector3(104, 160);
        }
    }

    /// <summary>
    /// Stores the server response and passes it to the shared loader first, so the base state is
    /// filled before the win or loss display is built.
    /// </summary>
    void LoadValue(BattleEndResp resp, Action onFinished)
    {
        battleEndRespInfo = resp;
        LoadBattleEndValue(resp, onFinished);

        if (resp.isWin)
        {
            // The star count is also copied to battleUIManager, so other battle UI sees the same
            // result that is animated here.
            battleUIManager.star = resp.star;
            StartCoroutine(ShowStar(resp.star));
            itemList.UpdateList(resp.items);
            itemList.Reposition();
            wujiangList.UpdateList(resp.wuJiangs);
            wujiangList.Reposition();
            Vector3 pos = wujiangList.transform.localPosition;
            // Shifts the hero grid left by half its total span so it is centred. For example, with
            // a cell width of 100 and three heroes, x = -(50) * 2 = -100. With one hero x is 0,
            // and with an empty list x becomes +cellWidth/2.
            float x = -(wujiangList.grid.cellWidth / 2) * (resp.wuJiangs.Count - 1);
            wujiangList.transform.localPosition = new Vector3(x, pos.y, pos.z);
            // Each reward (gold here, experience below) shows both its icon and its "+amount"
            // label only when the gain is positive; a zero gain hides them.
            if (resp.moneyAdd > 0)
            {
                goldIcon.SetActive(true);
                goldAdd.gameObject.SetActive(true);
                goldAdd.text = "+" + resp.moneyAdd;
            }
            else
            {
                goldIcon.SetActive(false);
                goldAdd.gameObject.SetActive(false);
            }
            if (resp.playerExpAdd > 0)
            {
                expIcon.SetActive(true);
                expAdd.gameObject.SetActive(true);
                expAdd.text = "+" + resp.playerExpAdd;
            }
            else
            {
                expIcon.SetActive(false);
                expAdd.gameObject.SetActive(false);
            }
            List<ShowWuJiangItem> showWuJiangItems = new List<ShowWuJiangItem>();
            // Collects dropped items whose name starts with "wujiang_" for the new-hero window,
            // using the item count as the star value.
            foreach (BattleDropItem r in resp.items)
            {
                if (r.name.StartsWith("wujiang_"))
                {
                    showWuJiangItems.Add(new ShowWuJiangItem()
                    {
                        itemName = r.name,
                        star = r.count,
                        isNew = !showWuJiangItems.Exists(w => w.itemName.Equals(r.name))
                            && !allWuJiangNames.Contains(r.name),
                    });
                }
            }
            // The window gets ResetShowWuJiang as its close callback, so it clears the flag and
            // resumes window handling when it closes.
            if (showWuJiang && showWuJiangItems.Count > 0)
            {
                Action action = new Action(ResetShowWuJiang);
                ShowWindow(SingletonBehaviour<UIController>.instance.gameObject, "ui_win_showwujiang",
                    new object[] { showWuJiangItems, action }, true, null);
            }
        }
        else
        {
            // A lost PVE fight calls BackXiaoGuan on the PVE manager; losses in other modes do
            // nothing more here.
            if (info.info is StartPVEPB)
            {
                pveUIManager.BackXiaoGuan();
            }
        }
    }

    /// <summary>
    /// Clearing showWuJiang keeps the new-hero window from opening again for this result before the
    /// base window flow continues.
    /// </summary>
    void ResetShowWuJiang()
    {
        showWuJiang = false;
        DoAfterChangeWindow();
    }

    /// <summary>
    /// Expects pars[0] to be the BattleEndInfo, pars[1] an int passed on to every battle-end
    /// request, and pars[2] the damage records.
    /// </summary>
    protected override void DoInitShow(object[] pars, Action onFinished)
    {
        info = (BattleEndInfo)pars[0];
        int qiang = (int)pars[1];
        hurtRecords = (List<HurtRecord>)pars[2];
        // The kill panel and all three buttons stay hidden until ShowKillFx ends, so the player
        // cannot leave or refight during the result animation.
        zhanObj.SetActive(false);
        refightBtn.SetActive(false);
        sureBtn.SetActive(false);
        hurtInfoBtn.SetActive(false);

        if (info.info is StartPVEPB)
        {
            //pve才显示这个活动按钮
            activityObj.SetActive(SingletonBehaviour<HttpWrapper>.instance.ShowPVEActivity);
            soulWeekActivity.SetActive(SingletonBehaviour<HttpWrapper>.instance.ShowPVEDoubleSoulActivity);
            // The soul-week button moves further out when the activity button is visible, so the
            // two do not overlap.
            if (activityObj.activeSelf)
            {
                soulWeekActivity.transform.localPosition = new Vector3(-430f, 0f);
            }
            else
            {
                soulWeekActivity.transform.localPosition = new Vector3(-305f, 0f);
            }
        }
        else
        {
            activityObj.SetActive(false);
            soulWeekActivity.SetActive(false);
        }

        // The owned-hero names are loaded before any response arrives, because LoadValue uses them
        // to decide which dropped heroes are new.
        allWuJiangNames = SingletonBehaviour<HttpWrapper>.instance.GetAllWuJiangNames();
        List<KillWuJiangItem> killItems = new List<KillWuJiangItem>();
        foreach (PlayerInfoOnBattleEnd player in info.playerInfo)
        {
            KillWuJiangItem item = new KillWuJiangItem();
            item.wuJiang = player.name;
            item.killCount = player.killCnt;
            killItems.Add(item);
        }

        //操练所直接过关
        if (SingletonBehaviour<LevelBehaviour>.instance.CommonDevice == 3)
        {
            BattleEndResp resp = new BattleEndResp();
            resp.isWin = true;

            battleEndRespInfo = resp;
            refightBtn.SetActive(false);
            sureBtn.SetActive(true);
            hurtInfoBtn.SetActive(false);
            expIcon.transform.parent.gameObject.SetActive(false);
            StartCoroutine(ShowStar(3, false));
            PlayYanHuaFx();
            LoadBattleEndValue(resp, onFinished);
            // Returning here skips the server requests below, so LoadValue never runs for this
            // path.
            return;
        }

        //pve的消息发送
        if (info.info is StartPVEPB)
        {
            StartPVEPB starPVEPB = (StartPVEPB)info.info;

            HttpWrapper wrap = SingletonBehaviour<HttpWrapper>.instance;
            // The PVE mission is reported to the SDK helper with the current stage indices before
            // the battle-end request is sent.
            SingletonBehaviour<GenSDKHelper>.instance.submitPVEMission(wrap.serverDbName, wrap.serverName,
                wrap.PlayerInfo.playerId, wrap.PlayerInfo.nickName, wrap.CurrentDaGuanIndex, wrap.CurrentXiaoGuanIndex);

            SingletonBehaviour<HttpWrapper>.instance.DoPVEBattleEnd(starPVEPB.daguanID, starPVEPB.xiaoguanID, info.isWin,
                    info.alivePlayerCnt, killItems, qiang, resp => LoadValue(resp, onFinished), null);
        }
        else if (info.info is StartLieZhuanReq)
        {
            StartLieZhuanReq req = (StartLieZhuanReq)info.info;
            SingletonBehaviour<HttpWrapper>.instance.LieZhuanBattleEnd(req.wuJiangName, req.xiaoguanId,
                info.isWin, info.alivePlayerCnt, killItems, qiang, resp => LoadValue(resp, onFinished), null);
        }
        else if (info.info is StartQunXiongReq)
        {
            StartQunXiongReq qxReq = (StartQunXiongReq)info.info;
            SingletonBehaviour<HttpWrapper>.instance.QunXiongBattleEnd(qxReq.daGuanId, qxReq.xiaoGuanId,
                info.isWin, info.alivePlayerCnt, killItems, qiang, resp => LoadValue(resp, onFinished), null);
        }
    }

    /// <summary>
    /// Waits one second, then scales each star from 0.1 to 1.5 over 0.2 s and back to 1 over 0.1 s.
    /// The loops read realtimeSinceStartup and stop early if the component is disabled.
    /// </summary>
    IEnumerator ShowStar(int count, bool showKillFx = true)
    {
        yield return new WaitForSeconds(1f);
        for (int i = 0; i < count; i++)
        {
            Vector3 from = new Vector3(0.1f, 0.1f, 0.1f);
            Vector3 to = new Vector3(1.5f, 1.5f, 1.5f);
            Vector3 to2 = Vector3.one;
            stars[i].SetActive(true);
            float time = Time.realtimeSinceStartup;
            while (Time.realtimeSinceStartup < time + 0.2f && enabled)
            {
                float f = (Time.realtimeSinceStartup - time) / 0.2f;
                stars[i].transform.localScale = Lerp(from, to, f, LocalUtils.Animations.MyTween.TweenType.EaseOutQuint);
                yield return null;
            }
            time = Time.realtimeSinceStartup;
            while (Time.realtimeSinceStartup < time + 0.1f && enabled)
            {
                float f = (Time.realtimeSinceStartup - time) / 0.1f;
                stars[i].transform.localScale = Lerp(to, to2, f, LocalUtils.Animations.MyTween.TweenType.EaseOutQuint);
                yield return null;
            }
            // The final scale is set explicitly, so a loop cut short by disabling still leaves the
            // star at full size.
            stars[i].transform.localScale = to2;
        }
        // Passing false, as the local win path does, ends the sequence here, so the buttons are
        // not revealed by ShowKillFx.
        if (showKillFx)
        {
            StartCoroutine(ShowKillFx());
        }
        yield break;
    }

    /// <summary>
    /// Springs the kill panel in from a larger scale, plays smoke, then the kill effect and sound
    /// after 0.5 s, and gives a short squash pulse. It then splits the top and bottom halves apart
    /// while fading and shrinking them. Finally it waits one second, plays fireworks and shows the
    /// buttons.
    /// </summary>
    IEnumerator ShowKillFx()
    {
        Vector3 topFrom = new Vector3(-145, 81f);
        Vector3 topTo = new Vector3(80f, 85f);
        Vector3 topEnd = new Vector3(700, 600);
        Vector3 bottomStart = new Vector3(-700f, -600f);
        Vector3 end = Vector3.one;

        zhanTop.transform.localPosition = topFrom;
        zhanBottom.transform.localPosition = topTo;
        // Scale and alpha are reset because an earlier run of this animation leaves both halves
        // moved, shrunk and transparent.
        zhanBottom.transform.localScale = zhanTop.transform.localScale = Vector3.one;
        zhanBottom.alpha = zhanTop.alpha = 1;
        zhanObj.SetActive(true);
        float startTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < startTime + 0.2f && enabled)
        {
            float f = (Time.realtimeSinceStartup - startTime) / 0.2f;
            float yesHalf = LocalUtils.Animations.MyTween.Spring(3f, 1f, f);
            zhanObj.transform.localScale = new Vector3(yesHalf, yesHalf, yesHalf);
            yield return null;
        }
        smokeFx.Play(null);
        zhanObj.transform.localScale = end;

        yield return new WaitForSeconds(0.5f);

        killFx.Play(null);
        SingletonBehaviour<AudioManager>.instance.PlayUI("sound_zhan");

        startTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < startTime + 0.15f && enabled)
        {
            float f = (Time.realtimeSinceStartup - startTime) / 0.2f;
            float yesHalf = LocalUtils.Animations.MyTween.EaseOutQuart(1f, 0.8f, f);
            zhanObj.transform.localScale = new Vector3(yesHalf, yesHalf, yesHalf);
            yield return null;
        }
        startTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < startTime + 0.15f && enabled)
        {
            float f = (Time.realtimeSinceStartup - startTime) / 0.2f;
            float yesHalf = LocalUtils.Animations.MyTween.EaseInQuart(0.8f, 1f, f);
            zhanObj.transform.localScale = new Vector3(yesHalf, yesHalf, yesHalf);
            yield return null;
        }
        zhanObj.transform.localScale = Vector3.one;
        // The hero list starts its own effect once the panel has settled back to full scale.
        wujiangList.playFx();
        startTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < startTime + 0.6f && enabled)
        {
            float linear = (Time.realtimeSinceStartup - startTime) / 0.15f;
            zhanTop.transform.localPosition = Lerp(topFrom, topEnd, linear, LocalUtils.Animations.MyTween.TweenType.Linear);
            zhanBottom.transform.localPosition = Lerp(topTo, bottomStart, linear, LocalUtils.Animations.MyTween.TweenType.Linear);
            float alpha = LocalUtils.Animations.MyTween.Linear(1f, 0.5f, linear);
            zhanBottom.transform.localScale = zhanTop.transform.localScale = new Vector3(alpha, alpha, alpha);
            alpha = LocalUtils.Animations.MyTween.Linear(1f, 0f, linear);
            zhanBottom.alpha = zhanTop.alpha = alpha;
            yield return null;
        }

        // Both halves are snapped to their end positions in case the loop exits early on disable.
        zhanTop.transform.localPosition = topEnd;
        zhanBottom.transform.localPosition = bottomStart;

        yield return new WaitForSeconds(1f);

        PlayYanHuaFx();

        refightBtn.SetActive(true);
        sureBtn.SetActive(true);

        hurtInfoBtn.SetActive(true);

        yield break;
    }

    /// <summary>
    /// Refight needs enough power and a remaining attempt count other than zero; failing either
    /// check stops here, and a zero count also shows a warning.
    /// </summary>
    void OnreFightClick(GameObject sender)
    {
        if (!SingletonBehaviour<TopWindowContent>.instance.CheckPower(battleEndRespInfo.needPower))
        {
            return;
        }

        //检查次数
        if (battleEndRespInfo.leaveCount == 0)
        {
            ShowWarning("", Localization.instance.Get("warning_not_enough_leaveCount"),
                Localization.instance.Get("sure"), null, false);
            return;
        }


        SingletonBehaviour<BattleLoading>.instance.ResetShow(delegate
        {
            // Unity's overloaded null check detects that this window was destroyed while loading.
            // In that case the loading screen is hidden instead of starting a level on a dead
            // object.
            if (this != null && gameObject != null)
            {
                startLevel();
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


    /// <summary>
    /// Restarts the same mode with the stored URL and start request, then closes this window
    /// through ReturnBack with an empty callback.
    /// </summary>
    void startLevel()
    {
        //下面保险，上面应该不会出现Null问题
        if (this == null || gameObject == null)
        {
            return;
        }
        if (info.info is StartPVEPB)
        {
            SingletonBehaviour<LevelBehaviour>.instance.StartLevel<StartPVEPB>(info.url, (StartPVEPB)info.info);
        }
        else if (info.info is StartLieZhuanReq)
        {
            SingletonBehaviour<LevelBehaviour>.instance.StartLevel<StartLieZhuanReq>(info.url, (StartLieZhuanReq)info.info);
        }
        else if (info.info is StartQunXiongReq)
        {
            SingletonBehaviour<LevelBehaviour>.instance.StartLevel<StartQunXiongReq>(info.url, (StartQunXiongReq)info.info);
        }
        ReturnBack(gameObject, () => { });
    }

}
