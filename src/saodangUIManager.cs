/*
 * Drives the saodang window for three stage kinds, pve, qunxiong and liezhuan, picked by the first
 * show parameter. DoInitShow stores the stage objects and a callback, caches two assets, then
 * fills the counts and the formation's wujiang list. InitValue and SetButtonActive set which
 * buttons show from the remaining count, the saodangling item count and power, and
 * TopWindowContent calls InitValue while the window is enabled. Saodang and reset clicks pass
 * client checks, report to GenSDKHelper and call the server. LoadValue then shows the rewards,
 * refreshes the counts and runs the stored callback.
 */
using System.Collections.Generic;
using UnityEngine;
public sealed class saodangUIManager : UIManager
{
    /// <summary>
    /// Used as the cache group passed to ObjectCache.CacheAssets when the window is shown.
    /// </summary>
    protected override string groupName { get { return "saodang"; } }

    public BattleEndItemList itemList;
    public BattleEndPVEWuJiangList wujiangList;
    public GameObject goAdd;
    public UILabel expAdd;
    public UILabel moneyAdd;
    public UILabel saodangTitle;
    public UILabel saodang10Title;
    public GameObject saodang;
    public GameObject saodang10;
    public GameObject reset;
    public UILabel saodanglingCount;
    public UILabel leaveCountLabel;
    UILabel cunsume;
    public GameObject activityObj;

    ESaodangType saodangType;
    XiaoGuan pveXiaoguan;
    LieZhuanXiaoGuan liezhuanXiaoguan;
    QunXiongXiaoGuanInfo qunxiongXiaoguan;
    QunXiongDaGuanInfo qunxiongDaguan;
    BattleEndResp battleEndResp;
    string wujiangName;
    System.Action OnBackChange;
    int maxSaoDangCount;
    bool canBuy;

    /// <summary>
    /// The labels and pars indices must match the order of entries in the prefab's container
    /// components, or the wrong widgets get wired. The two list components are added to pars[0] and
    /// pars[1] at runtime, not found.
    /// </summary>
    protected override void InitOther()
    {
        ShowWindowAni = true;
        BackWindowAni = true;
        ShowShadow = true;
        resetTopWindow = true;
        List<UILabel> labels = GetComponent<UILabelContainer>().labels;
        List<GameObject> pars = GetComponent<GameObjectContainer>().pars;
        itemList = pars[0].AddComponent<BattleEndItemList>();
        wujiangList = pars[1].AddComponent<BattleEndPVEWuJiangList>();
        goAdd = pars[2];
        expAdd = labels[0];
        moneyAdd = labels[1];
        saodangTitle = labels[2];
        saodang10Title = labels[3];
        saodang = pars[3];
        saodang10 = pars[4];
        reset = pars[5];
        saodanglingCount = labels[6];
        leaveCountLabel = labels[7];
        cunsume = labels[8];
        activityObj = pars[6];
    }

    /// <summary>
    /// pars layout: [0] the stage kind as a boxed int, [1] the stage object for that kind, [2] a
    /// System.Action run after each change, and [3] a QunXiongDaGuanInfo for qunxiong or the
    /// wujiang name string for liezhuan.
    /// </summary>
    protected override void DoInitShow(object[] pars, System.Action onFinished)
    {
        saodangType = (ESaodangType)(int)pars[0];
        // Defaults to the main battle formation. Qunxiong replaces it with the formation stored
        // for that daguan id.
        List<string> formationWuJiangs = SingletonBehaviour<HttpWrapper>.instance.BattleFormation.wuJiangs;
        if (saodangType == ESaodangType.pve)
        {
            pveXiaoguan = (XiaoGuan)pars[1];
        }
        else if (saodangType == ESaodangType.qunxiong)
        {
            qunxiongXiaoguan = (QunXiongXiaoGuanInfo)pars[1];
            qunxiongDaguan = (QunXiongDaGuanInfo)pars[3];
            formationWuJiangs = SingletonBehaviour<HttpWrapper>.instance.QunXiongFormation(qunxiongDaguan.id).wuJiangs;
        }
        else if (saodangType == ESaodangType.liezhuan)
        {
            liezhuanXiaoguan = (LieZhuanXiaoGuan)pars[1];
            wujiangName = (string)pars[3];
        }
        OnBackChange = (System.Action)pars[2];

        List<string> al = new List<string>();
        AddAsset(al, "ui_win_battleend_itemContent");
        AddAsset(al, "ui_win_battleend_pvewujiangContent");
        // Values and the wujiang list are built only after the assets are cached. onFinished is
        // called last, so the show continues only once the list exists.
        SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, () =>
        {
            InitValue();
            goAdd.SetActive(false);
            InitWujiangList(formationWuJiangs);
            onFinished();
        }, al.ToArray());
    }

    /// <summary>
    /// canBuy is true while the stage's buy count is below the VIP limit: buyCount 2 with a limit
    /// of 3 gives true. Qunxiong can never buy. canBuy must be set before SetButtonActive, which
    /// reads it for the reset button.
    /// </summary>
    void InitValue()
    {
        BuyCount buyCount = SingletonBehaviour<HttpWrapper>.instance.SysInfo.CurrentVIPBuyCount;
        if (saodangType == ESaodangType.pve)
        {
            canBuy = pveXiaoguan.buyCount < buyCount.pveGuanQiaCount;
            SetButtonActive(pveXiaoguan.leaveCount, pveXiaoguan.power, pveXiaoguan.totalCount);
        }
        else if (saodangType == ESaodangType.qunxiong)
        {
            canBuy = false;
            SetButtonActive(qunxiongDaguan.leaveCount, qunxiongDaguan.power, qunxiongDaguan.totalCount);
        }
        else if (saodangType == ESaodangType.liezhuan)
        {
            canBuy = liezhuanXiaoguan.buyCount < buyCount.liezhuanGuanQiaCount;
            SetButtonActive(liezhuanXiaoguan.leaveCount, liezhuanXiaoguan.power, liezhuanXiaoguan.totalCount);
        }
    }

    /// <summary>
    /// After a reload the window closes instead of refreshing its values.
    /// </summary>
    public override void AfterReloadValue()
    {
        OnCloseClick(gameObject);
    }

    protected override void DoEnable()
    {
        // Lets the top window content call InitValue when its values change. DeActive unbinds it
        // with null, so the call stops once the window is inactive.
        SingletonBehaviour<TopWindowContent>.instance.BindUpdateOther(InitValue);
    }


    protected override void DeActive()
    {
        SingletonBehaviour<TopWindowContent>.instance.BindUpdateOther(null);
    }

    protected override void DoShowUI()
    {
        wujiangList.Reposition();
    }

    void SetButtonActive(int leaveCount, int needPower, int totalCount)
    {
        // The activity object shows only for pve and only when the HttpWrapper flag is set.
        activityObj.SetActive(saodangType == ESaodangType.pve && SingletonBehaviour<HttpWrapper>.instance.ShowPVEActivity);
        maxSaoDangCount = CalcSaodangCount(leaveCount, needPower);
        // The multi-run title shows leaveCount, not maxSaoDangCount. The single-run title always
        // shows 1.
        saodang10Title.text = string.Format(Localization.instance.Get("saodangTitle"), leaveCount);
        saodangTitle.text = string.Format(Localization.instance.Get("saodangTitle"), 1);
        leaveCountLabel.text = leaveCount.ToString() + "/" + totalCount.ToString();
        cunsume.text = needPower.ToString();
        // With runs left, both saodang buttons show and reset hides. At zero they swap, and
        // reset's orange enabled look follows canBuy.
        if (leaveCount > 0)
        {
            reset.gameObject.SetActive(false);
            saodang.gameObject.SetActive(true);
            saodang10.gameObject.SetActive(true);
        }
        else
        {
            reset.gameObject.SetActive(true);
            ButtonHelper.SetButtonEnabledOrange(reset, canBuy, true);
            saodang.gameObject.SetActive(false);
            saodang10.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Returns the smallest of the item count, leaveCount, power divided by needPower, and 10. It
    /// also writes the item count to its label. With 7 items, leaveCount 5, power 30 and needPower
    /// 12, sdCount goes 5, then 2. A needPower of 0 skips the division, so only the item count,
    /// leaveCount and the cap of 10 apply.
    /// </summary>
    int CalcSaodangCount(int leaveCount, int needPower)
    {
        PackageItemInfo saodangling = CheckStatusHelper.saodangling;
        if (saodangling == null || saodangling.count <= 0)
        {
            saodanglingCount.text = "0";
            return 0;
        }
        saodanglingCount.text = saodangling.count.ToString();
        int sdCount = saodangling.count >= leaveCount ? leaveCount : saodangling.count;
        if (needPower > 0)
        {
            int maxSDP = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.power / needPower;
            if (maxSDP < sdCount)
            {
                sdCount = maxSDP;
            }
        }
        if (sdCount > 10)
        {
            sdCount = 10;
        }
        return sdCount;
    }

    /// <summary>
    /// Entries start with oldLevel equal to newLevel and addNum -1, taken from current wujiang
    /// data. Their names are later used to match entries in the battle response.
    /// </summary>
    void InitWujiangList(List<string> wuJiangs)
    {
        List<BattleEndWuJiang> wujiangs = new List<BattleEndWuJiang>();
        foreach (string wuJiangID in wuJiangs)
        {
            WuJiangBase wj = SingletonBehaviour<HttpWrapper>.instance.GetWuJiang(wuJiangID);
            BattleEndWuJiang w = new BattleEndWuJiang()
            {
                name = wj.name,
                newLevel = wj.level,
                oldLevel = wj.level,
                star = wj.star,
                breakLevel = wj.breakLevel,
                killNum = wj.killNum,
                addNum = -1,
            };
            wujiangs.Add(w);
        }
        wujiangList.UpdateList(wujiangs, 0);
    }

    /// <summary>
    /// Each shown entry is matched by name to the response's wujiangs. Entries with no match keep
    /// their values. Effects are stopped before the updates and replayed after them.
    /// </summary>
    void LoadWujiangList(BattleEndResp x)
    {
        wujiangList.stopFx();
        BattleEndWuJiang[] battleEndWus = wujiangList.Data;
        for (int i = 0; i < battleEndWus.Length; i++)
        {
            BattleEndWuJiang wuJ = battleEndWus[i];
            BattleEndWuJiang resp = x.wuJiangs.Find(w => w.name == wuJ.name);
            if (resp != null)
            {
                wuJ.CopyFrom(resp);
                wujiangList.UpdateValue(wuJ);
            }
        }
        wujiangList.playFx();
    }

    void LoadItemList(BattleEndResp x)
    {
        itemList.UpdateList(x.items, 0);
        itemList.Reposition();
    }

    /// <summary>
    /// Order matters: the rewards are stored and shown first, then InitValue recomputes the
    /// buttons. Next the lists update, and the level-up sound is broadcast only when the new level
    /// exceeds the old one. Finally the top window refreshes and the opener's callback runs.
    /// </summary>
    void LoadValue(BattleEndResp resp)
    {
        battleEndResp = resp;
        goAdd.SetActive(true);
        expAdd.text = "+" + battleEndResp.playerExpAdd;
        moneyAdd.text = "+" + battleEndResp.moneyAdd;
        InitValue();
        LoadWujiangList(battleEndResp);
        LoadItemList(battleEndResp);
        if (resp.playerNewLevel > resp.playerOldLevel)
        {
            MsgCenterT<int>.instance.Broadcast((int)GameMsg.PLAY_LEVEL_UP_SOUND, null);
        }
        SingletonBehaviour<TopWindowContent>.instance.UpdateValue();
        if (OnBackChange != null)
        {
            OnBackChange();
        }
    }

    /// <summary>
    /// Qunxiong limits runs by the daguan's leave count, not the xiaoguan's.
    /// </summary>
    bool CheckQunXiongLeaveCount()
    {
        return CheckStatusHelper.CheckLeaveCount(qunxiongDaguan.leaveCount);
    }

    /// <summary>
    /// Requests a single run. Pve and liezhuan check power and one saodangling, report one power
    /// cost and one item to GenSDKHelper before the request, and load the response. Qunxiong checks
    /// the daguan leave count and the item only, with no power check or report. InitValue is passed
    /// to the item check as its callback.
    /// </summary>
    void OnSaoDangClick(GameObject sender)
    {
        if (saodangType == ESaodangType.pve)
        {
            if (SingletonBehaviour<TopWindowContent>.instance.CheckPower(pveXiaoguan.power) &&
                CheckStatusHelper.CheckSaodangling(InitValue, 1))
            {
                HttpWrapper http = SingletonBehaviour<HttpWrapper>.instance;
                SingletonBehaviour<GenSDKHelper>.instance.useItem(http.serverDbName, http.serverName, http.PlayerInfo.playerId, http.PlayerInfo.nickName, string.Empty, "Power", string.Empty, pveXiaoguan.power);
                SingletonBehaviour<GenSDKHelper>.instance.useItem(http.serverDbName, http.serverName, http.PlayerInfo.playerId, http.PlayerInfo.nickName, string.Empty, "SaoDangLing", string.Empty, 1);
                SingletonBehaviour<HttpWrapper>.instance.PVESaoDang(pveXiaoguan.daguanID, pveXiaoguan.id, 1, (resp) =>
                {
                    LoadValue(resp);
                }, null);
            }
        }
        else if (saodangType == ESaodangType.qunxiong)
        {
            if (CheckQunXiongLeaveCount() && CheckStatusHelper.CheckSaodangling(InitValue, 1))
            {
                SingletonBehaviour<HttpWrapper>.instance.QunXiongSaoDang(qunxiongDaguan.id, qunxiongXiaoguan.id, 1, (resp) =>
                {
                    LoadValue(resp);
                }, null);
            }
        }
        else if (saodangType == ESaodangType.liezhuan)
        {
            if (SingletonBehaviour<TopWindowContent>.instance.CheckPower(liezhuanXiaoguan.power) &&
                CheckStatusHelper.CheckSaodangling(InitValue, 1))
            {
                HttpWrapper http = SingletonBehaviour<HttpWrapper>.instance;
                SingletonBehaviour<GenSDKHelper>.instance.useItem(http.serverDbName, http.serverName, http.PlayerInfo.playerId, http.PlayerInfo.nickName, string.Empty, "Power", string.Empty, liezhuanXiaoguan.power);
                SingletonBehaviour<GenSDKHelper>.instance.useItem(http.serverDbName, http.serverName, http.PlayerInfo.playerId, http.PlayerInfo.nickName, string.Empty, "SaoDangLing", string.Empty, 1);
                SingletonBehaviour<HttpWrapper>.instance.LieZhuanSaoDang(wujiangName, liezhuanXiaoguan.xiaoguanId, 1, (resp) =>
                {
                    LoadValue(resp);
                }, null);
            }
        }
    }

    /// <summary>
    /// Runs only when CheckSaoDangVIP passes. For pve and liezhuan, the power and item checks and
    /// the request use leaveCount. The GenSDKHelper amounts use maxSaoDangCount from the last
    /// SetButtonActive. Qunxiong requests 10 runs after only the leave-count check.
    /// </summary>
    void OnSaoDang10Click(GameObject sender)
    {
        Localization loc = Localization.instance;
        if (CheckStatusHelper.CheckSaoDangVIP(InitValue))
        {
            if (saodangType == ESaodangType.pve)
            {
                if (SingletonBehaviour<TopWindowContent>.instance.CheckPower(pveXiaoguan.power * pveXiaoguan.leaveCount) &&
                    CheckStatusHelper.CheckSaodangling(InitValue, pveXiaoguan.leaveCount))
                {
                    HttpWrapper http = SingletonBehaviour<HttpWrapper>.instance;
                    SingletonBehaviour<GenSDKHelper>.instance.useItem(http.serverDbName, http.serverName, http.PlayerInfo.playerId, http.PlayerInfo.nickName, string.Empty, "Power", string.Empty, pveXiaoguan.power * maxSaoDangCount);
                    SingletonBehaviour<GenSDKHelper>.instance.useItem(http.serverDbName, http.serverName, http.PlayerInfo.playerId, http.PlayerInfo.nickName, string.Empty, "SaoDangLing", string.Empty, maxSaoDangCount);
                    SingletonBehaviour<HttpWrapper>.instance.PVESaoDang(pveXiaoguan.daguanID, pveXiaoguan.id, pveXiaoguan.leaveCount, (resp) =>
                    {
                        // resp.count, the number of runs the server reports, is shown in a float
                        // message before the values load.
                        SingletonBehaviour<FloatView>.instance.Show(string.Format(loc.Get("saodangCount"), resp.count), 2.0f, 0.5f);
                        LoadValue(resp);
                    }, null);
                }
            }
            else if (saodangType == ESaodangType.qunxiong)
            {
                if (CheckQunXiongLeaveCount())
                {
                    SingletonBehaviour<HttpWrapper>.instance.QunXiongSaoDang(qunxiongDaguan.id, qunxiongXiaoguan.id, 10, (resp) =>
                    {
                        SingletonBehaviour<FloatView>.instance.Show(string.Format(loc.Get("saodangCount"), resp.count), 2.0f, 0.5f);
                        LoadValue(resp);
                    }, null);
                }
            }
            else if (saodangType == ESaodangType.liezhuan)
            {
                if (SingletonBehaviour<TopWindowContent>.instance.CheckPower(liezhuanXiaoguan.power * liezhuanXiaoguan.leaveCount) &&
                    CheckStatusHelper.CheckSaodangling(InitValue, liezhuanXiaoguan.leaveCount))
                {
                    HttpWrapper http = SingletonBehaviour<HttpWrapper>.instance;
                    SingletonBehaviour<GenSDKHelper>.instance.useItem(http.serverDbName, http.serverName, http.PlayerInfo.playerId, http.PlayerInfo.nickName, string.Empty, "Power", string.Empty, liezhuanXiaoguan.power * maxSaoDangCount);
                    SingletonBehaviour<GenSDKHelper>.instance.useItem(http.serverDbName, http.serverName, http.PlayerInfo.playerId, http.PlayerInfo.nickName, string.Empty, "SaoDangLing", string.Empty, maxSaoDangCount);
                    SingletonBehaviour<HttpWrapper>.instance.LieZhuanSaoDang(wujiangName, liezhuanXiaoguan.xiaoguanId, liezhuanXiaoguan.leaveCount, (resp) =>
                    {
                        SingletonBehaviour<FloatView>.instance.Show(string.Format(loc.Get("saodangCount"), resp.count), 2.0f, 0.5f);
                        LoadValue(resp);
                    }, null);
                }
            }
        }
    }

    /// <summary>
    /// Only pve and liezhuan have a reset branch. A qunxiong click does nothing here, which matches
    /// InitValue never setting canBuy for it.
    /// </summary>
    void OnResetClick(GameObject sender)
    {
        Localization loc = Localization.instance;
        BuyCount buyCount = SingletonBehaviour<HttpWrapper>.instance.SysInfo.CurrentVIPBuyCount;
        if (saodangType == ESaodangType.pve)
        {
            // The buy-count and gold checks must both pass before the confirm dialog opens. The
            // buy itself runs only in the dialog's confirm action.
            if (CheckStatusHelper.CheckPVEBuyCount(pveXiaoguan.buyCount, InitValue) &&
                SingletonBehaviour<TopWindowContent>.instance.CheckGold(pveXiaoguan.gold))
            {
                int total = SingletonBehaviour<HttpWrapper>.instance.SysInfo.CurrentVIPBuyCount.pveGuanQiaCount;
                // The hint shows the remaining buys against the VIP total: total 5 with buyCount 2
                // shows 3 of 5.
                ShowBuyCountAlertView(loc.Get("BuyTitle"), string.Format(loc.Get("PVEBuyHint"), total - pveXiaoguan.buyCount, total), pveXiaoguan.gold, loc.Get("cancel"), null, loc.Get("sure"), () =>
                {
                    HttpWrapper http = SingletonBehaviour<HttpWrapper>.instance;
                    // The gold spend is reported to GenSDKHelper before the server confirms the
                    // buy.
                    SingletonBehaviour<GenSDKHelper>.instance.consume(http.serverDbName, http.serverName, http.PlayerInfo.playerId, http.PlayerInfo.nickName, pveXiaoguan.gold, string.Format("BuyPVECount_{0}_{1}", pveXiaoguan.daguanID, pveXiaoguan.id), http.PlayerInfo.gold, 1);
                    SingletonBehaviour<HttpWrapper>.instance.BuyPVECount(pveXiaoguan.daguanID, pveXiaoguan.id, (success) =>
                    {
                        if (success)
                        {
                            // buyCount here is the VIP limit read when the click began. After a
                            // successful buy, canBuy and the buttons are recomputed from the stage
                            // object, then the top window and the opener's callback are refreshed.
                            canBuy = pveXiaoguan.buyCount < buyCount.pveGuanQiaCount;
                            SetButtonActive(pveXiaoguan.leaveCount, pveXiaoguan.power, pveXiaoguan.totalCount);
                            SingletonBehaviour<TopWindowContent>.instance.UpdateValue();
                            if (OnBackChange != null)
                            {
                                OnBackChange();
                            }
                        }
                    }, null);
                }, false, "ui_com_yuanbao1");
            }
        }
        else if (saodangType == ESaodangType.liezhuan)
        {
            if (CheckStatusHelper.CheckLieZhuanBuyCount(liezhuanXiaoguan.buyCount, InitValue) &&
                SingletonBehaviour<TopWindowContent>.instance.CheckGold(liezhuanXiaoguan.buyMoney))
            {
                int total = SingletonBehaviour<HttpWrapper>.instance.SysInfo.CurrentVIPBuyCount.liezhuanGuanQiaCount;
                ShowBuyCountAlertView(loc.Get("BuyTitle"), string.Format(loc.Get("LieZhuanBuyHint"), total - liezhuanXiaoguan.buyCount, total), liezhuanXiaoguan.buyMoney, loc.Get("cancel"), null, loc.Get("sure"), () =>
                {
                    HttpWrapper http = SingletonBehaviour<HttpWrapper>.instance;
                    SingletonBehaviour<GenSDKHelper>.instance.consume(http.serverDbName, http.serverName, http.PlayerInfo.playerId, http.PlayerInfo.nickName, liezhuanXiaoguan.buyMoney, string.Format("BuyLieZhuanCount_{0}_{1}", liezhuanXiaoguan.wuJiang, liezhuanXiaoguan.xiaoguanId), http.PlayerInfo.gold, 1);
                    SingletonBehaviour<HttpWrapper>.instance.BuyLieZhuanCount(wujiangName, liezhuanXiaoguan.xiaoguanId, (success) =>
                    {
                        if (success)
                        {
                            // The same refresh as the pve branch, using the liezhuan limit and the
                            // liezhuan stage's counts.
                            canBuy = liezhuanXiaoguan.buyCount < buyCount.liezhuanGuanQiaCount;
                            SetButtonActive(liezhuanXiaoguan.leaveCount, liezhuanXiaoguan.power, liezhuanXiaoguan.totalCount);
                            SingletonBehaviour<TopWindowContent>.instance.UpdateValue();
                            if (OnBackChange != null)
                            {
                                OnBackChange();
                            }
                        }
                    }, null);
                }, false, "ui_com_yuanbao1");
            }
        }
    }

    /// <summary>
    /// Closing goes through ReturnBack with no extra data. The shadow's background click and
    /// AfterReloadValue also end here.
    /// </summary>
    void OnCloseClick(GameObject sender)
    {
        ReturnBack(sender, null);
    }

    protected override void DoAfterEnable()
    {
        // Binds the shadow's background click to closing, so a tap outside the window closes it.
        SingletonBehaviour<Shadow>.instance.BindBackgroundClickAction(OnCloseClick);
    }
}
