/*
 * Holds the client's cached game state and sends every server call through one request pipeline.
 * Callers use HttpRequest, which starts the DoHttpRequest coroutine: it serializes the request
 * with protobuf, optionally encrypts it, posts it, waits up to ten real seconds, decodes the typed
 * response, turns a failed AlertResp into a localized error, and hands everything else to the
 * caller's callback. Helpers such as AssetChange, UpdatePackageItem and the battle-end updaters
 * write responses into the per-feature caches. The many Has* and Show* methods are read-only
 * checks over those caches and playerInfo/sysInfo. Clear stops the named coroutines and resets
 * most caches, and isRequiring is cleared on reconnect and on server-reported failures.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Pathfinding.Serialization.JsonFx;
using UnityEngine;
using ProtoBuf;

public sealed partial class HttpWrapper : SingletonBehaviour<HttpWrapper>
{
    public const long reconvertime = 360000;//转换倒计时
    public const long robrecovertime = 1800000;//掠夺体力倒计时
    const float maxCheckWaitTime = 120;
    private bool isInited = false;
    private long refreshTime;
    private long nextPowerTime;
    private long nextRobPowerTime;
    private long nextSkillNumTime;
    private long secretStoreStartTime;
    private long secretStoreEndTime;
    private bool showBuyGift;
    private bool isAnonLogin;
    private bool isRequiring;
    private bool reStart;
    private float startTime;
    private bool isEnteredGame;
    private bool isStartCheckOrder;
    private float lastCheckTime;
    private System.Action<CheckOrderResp> doPaySuccesAction;
    private GuoGuanInfo info;
    private CheckRewardResp guoGuanReward;
    /// <summary>
    /// Created once and then updated in place through CopyFrom in AssetChange, so the object
    /// returned by the PlayerInfo property stays the one that is refreshed.
    /// </summary>
    private PlayerInfo playerInfo = new PlayerInfo();
    private SysInfo sysInfo = new SysInfo();
    PVECache pveCache = new PVECache();
    WuJiangCache wuJCache = new WuJiangCache();
    PayCache payCache = new PayCache();
    MailCache mailCache = new MailCache();
    SignCache signCache = new SignCache();
    LookForInitResp lookForInit = new LookForInitResp();
    HuntSoulInitResp huntSoulInit = new HuntSoulInitResp();
    PVPCache pvpCache = new PVPCache();
    AlwaysAttackCache alwaysAttackCache = new AlwaysAttackCache();
    TaskCache taskCache = new TaskCache();
    private FreePowerResp freePowerInit = new FreePowerResp();
    HengSaoCache hengsaoCache = new HengSaoCache();
    QunXiongCache qunxiongCache = new QunXiongCache();
    FightSoulCache fightSoulCache = new FightSoulCache();
    MoWangCache moWangCache = new MoWangCache();
    XianRenCache xianRenCache = new XianRenCache();
    LimitBossResp limitBossResp = new LimitBossResp();
    HuBaoCache huBaoCache = new HuBaoCache();
    TongTianCache tongTianCache = new TongTianCache();
    WangZheCache wangZheCache = new WangZheCache();
    RewardWuJiangInitResp rewardWuJiangInit = new RewardWuJiangInitResp();
    ExploreCache exploreCache = new ExploreCache();
    RouletteCache rouletteCache = new RouletteCache();
    LimitWuJiangCache limitWuJiangCache = new LimitWuJiangCache();
    BigMillionaireCache bigMillionaireCache = new BigMillionaireCache();
    /// <summary>
    /// Indexed by the integer value of EWeekActivities; ShowWeekActivity treats any index past the
    /// end of the list as false, so a short or empty list hides those activities instead of
    /// throwing.
    /// </summary>
    List<bool> weekActivities = new List<bool>();
    /// <summary>
    /// Indexed the same way by ENewActivities, and read only through IsNewActivity, which has the
    /// same bounds check.
    /// </summary>
    List<bool> newActivities = new List<bool>();
    private string user = string.Empty;
    private float checkWaitTime = 120f;
    private string orderId = string.Empty;
    private List<string> guoGuanFormation = new List<string>();
    /// <summary>
    /// Replaced by the decoded object each time DoHttpRequest receives a TopRankResp; the old
    /// instance is cleared first.
    /// </summary>
    private TopRankResp topRank = new TopRankResp();
    private TopFightCache topFightCache = new TopFightCache();
    private ChatCache chatCache = new ChatCache();

    /// <summary>
    /// Filled only from a TopRankResp in DoHttpRequest: topFight and pveMaxLevel are copied into
    /// normalPveTower.
    /// </summary>
    private sealed class TopFightCache
    {
        public PveTower normalPveTower = new PveTower();
    }

    private sealed class PveTower
    {
        public int topFight;
        public int maxTowerLevel;
    }

    private sealed class ChatCache
    {
        public string currentHead;
        public List<ChatDetail> list = new List<ChatDetail>();
    }

    /// <summary>
    /// Read on every request, so a change to the underlying value applies from the next call.
    /// DoHttpRequest appends "server.do" with no separator, so any separator has to be part of this
    /// value.
    /// </summary>
    private string ServerURL
    {
        get { return HttpBehaviour.instance.F; }
    }

    /// <summary>
    /// Copies the player fields into the existing playerInfo instead of replacing it. The character
    /// and package lists are optional: passing null for either leaves that part of wuJCache as it
    /// was.
    /// </summary>
    private void AssetChange(PlayerInfo info, List<WuJiangBase> infos, List<PackageItemInfo> items)
    {
        playerInfo.CopyFrom(info);
        if (infos != null)
            wuJCache.UpdateWuJiangs(infos);
        if (items != null)
            wuJCache.UpdatePackageItems(items);
    }

    /// <summary>
    /// Applies a HengSao battle end to the caches: character details, then the big-stage and
    /// small-stage info, then each fighting character's kill count by name.
    /// </summary>
    private void ExchangeHengSaoDaGuanInfo(HengSaoBattleEndResp resp)
    {
        wuJCache.UpdateWuJiangDetails(resp.wuJiangDetails);
        hengsaoCache.UpdateDaGuanInfo(resp.daGuanInfo);
        hengsaoCache.UpdateXiaoGuanInfo(resp.xiaoGuanInfo);
        foreach (var wuJiang in resp.battleEnd.wuJiangs)
            wuJCache.UpdateWuJiangKillNum(wuJiang.name, wuJiang.killNum);
    }

    /// <summary>
    /// Same update as the HengSao version, but the details and kill list sit one level deeper in
    /// the QunXiong response (battleEndResp, then battleEndResp.resp).
    /// </summary>
    private void UpdateQunXiongInfo(QunXiongBattleEndResp resp)
    {
        wuJCache.UpdateWuJiangDetails(resp.battleEndResp.wuJiangDetails);
        qunxiongCache.UpdateDaGuanInfo(resp.daGuanInfo);
        qunxiongCache.UpdateXiaoGuanInfo(resp.xiaoGuanInfo);
        foreach (var wuJiang in resp.battleEndResp.resp.wuJiangs)
            wuJCache.UpdateWuJiangKillNum(wuJiang.name, wuJiang.killNum);
    }

    /// <summary>
    /// Only logs. It does so when both the base info and the detail are found and soulCount has
    /// reached nextStarupSoul, for example 30 souls against a requirement of 30.
    /// </summary>
    private void CheckCanStarUp(string wuJiangName)
    {
        WuJiangBase info = wuJCache.FindWuJiangInfo(wuJiangName);
        WuJiang detail = wuJCache.FindWuJiangDetail(wuJiangName);
        if (info != null && detail != null && info.soulCount >= detail.nextStarupSoul)
            Logger.Debug(wuJiangName + " can star up");
    }

    /// <summary>
    /// Only logs the result of HasLoginReward.
    /// </summary>
    private void CheckSign()
    {
        Logger.Debug("login reward pending: " + HasLoginReward());
    }
    //服务器名称
    public string serverDbName { get; set; }
    public string serverName { get; set; }
    public bool ShowGoalTask { get; set; }
    public bool ShowGiftCode { get; set; }
    public bool ShowMainHuoDong { get; set; }
    public bool ShowMainWuJiang { get; set; }
    public int ShowMainWuJiangType { get; set; }
    public string ShowMainWuJiangName { get; set; }
    public int NextPassRewardLevelId { get; set; }
    public string SecretStoreMoneyId { get; set; }
    public string SecretStoreMoneyIcon { get; set; }
    public long ServerTime { get; set; }
    public string ServerTimeFormat { get; set; }

    public bool IsAnonLogin
    {
        get { return isAnonLogin; }
        set { isAnonLogin = value; }
    }

    public string User
    {
        get { return user; }
        set { user = value; }
    }

    public List<LegionTechInfo> checkLegionTechInfoList()
    {
        return wuJCache.checkLegionTechInfoList();
    }

    public LegionTechInfo[] checkLegionTechInfos()
    {
        return wuJCache.checkLegionTechInfo();
    }

    public void updateWuJiang(WuJiang detail)
    {
        wuJCache.UpdateWuJiangDetail(detail);
    }

    /// <summary>
    /// True only when the start time is zero or below and the end time is positive, for example
    /// start 0 and end 5000; both values at zero gives false.
    /// </summary>
    public bool SecretStoreTimesUp
    {
        get
        {
            return secretStoreStartTime <= 0 && secretStoreEndTime > 0;
        }
    }

    /// <summary>
    /// base.Awake runs before the subscription. After that, every reConnect message clears
    /// isRequiring through onReConnect.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        MsgCenterT<int>.instance.Subscribe((int)MsgDef.MsgType.reConnect, onReConnect);
    }

    /// <summary>
    /// Clears the flag so that a request cut off by the reconnect does not leave isRequiring set.
    /// </summary>
    private void onReConnect(object obj)
    {
        isRequiring = false;
    }

    public PlayerInfo PlayerInfo
    {
        get { return playerInfo; }
    }

    public SysInfo SysInfo
    {
        get { return sysInfo; }
    }

    /// <summary>
    /// Same value as DaGuanCount; both read the number of big stages in pveCache.
    /// </summary>
    public int PVEDaguanCount
    {
        get
        {
            return pveCache.daGuans.Count;
        }
    }

    public FreePowerResp FreePowerInit
    {
        get { return freePowerInit; }
    }

    public bool ShowRouletteActivity
    {
        get
        {
            return ShowWeekActivity(EWeekActivities.Roulette);
        }
    }

    public bool ShowLimitWuJiangActivity
    {
        get
        {
            return ShowWeekActivity(EWeekActivities.LimitWuJiang);
        }
    }

    public bool ShowBuyPowerActivity
    {
        get
        {
            return ShowWeekActivity(EWeekActivities.BuyPower);
        }
    }

    public bool ShowXianRenActivity
    {
        get
        {
            return ShowWeekActivity(EWeekActivities.XianRen);
        }
    }

    public bool ShowHengSaoActivity
    {
        get
        {
            return ShowWeekActivity(EWeekActivities.HengSao);
        }
    }

    public bool ShowPVEActivity
    {
        get
        {
            return ShowWeekActivity(EWeekActivities.PVE);
        }
    }

    public bool ShowPVEDoubleSoulActivity
    {
        get
        {
            return ShowWeekActivity(EWeekActivities.PVEDoubleSoul);
        }
    }

    public bool ShowJuBaoPenActivity
    {
        get
        {
            return ShowWeekActivity(EWeekActivities.JuBaoPen);
        }
    }

    public bool ShowBuyGift
    {
        get { return showBuyGift; }
    }

    public bool ShowDiceActivity
    {
        get
        {
            return ShowWeekActivity(EWeekActivities.Dice);
        }
    }

    public bool ShowLegionBossActivity
    {
        get
        {
            return ShowWeekActivity(EWeekActivities.LegionBoss);
        }
    }

    /// <summary>
    /// Checks the length before indexing. For example, with three entries and an activity whose
    /// value is 5, the result is false rather than an out-of-range exception.
    /// </summary>
    bool ShowWeekActivity(EWeekActivities activityType)
    {
        return weekActivities.Count > (int)activityType && weekActivities[(int)activityType];
    }

    public bool IsNewActivity(ENewActivities activityType)
    {
        return newActivities.Count > (int)activityType && newActivities[(int)activityType];
    }

    /// <summary>
    /// Flattens the current stage into one id, ten small stages per big stage, with both indices
    /// offset by one. Big stage 3, small stage 4 gives (3-1)*10+(4-1)=23, and 1,1 gives 0.
    /// HasHengSao, HasExplore and HasPVP compare this value against unlock ids from sysInfo.
    /// </summary>
    public int CurrentLevelId
    {
        get
        {
            return (pveCache.currentDaGuanIndex - 1) * 10 + (pveCache.currentXiaoGuanIndex - 1);
        }
    }

    public Formation BattleFormation
    {
        get
        {
            return wuJCache.formation;
        }
    }

    public Formation PVPBattleFormation
    {
        get
        {
            return pvpCache.pvpInfo.formation;
        }
    }

    public long NextPowerTime { get { return nextPowerTime; } }
    public long NextRobPowerTime { get { return nextRobPowerTime; } }
    public long NextSkillNumTime { get { return nextSkillNumTime; } }

    /// <summary>
    /// Sums Fight over the names in the formation and skips names not found in wuJCache. For
    /// formation [A,B,C] where B is missing, A has 100 and C has 250, the total is 350. An empty
    /// formation gives 0.
    /// </summary>
    public int FormationFight
    {
        get
        {
            int fightSum = 0;
            for (int i = 0; i < wuJCache.formation.wuJiangs.Count; i++)
            {
                string name = wuJCache.formation.wuJiangs[i];
                WuJiangBase wuJiang = wuJCache.FindWuJiangInfo(name);
                if (wuJiang != null)
                {
                    fightSum += wuJiang.Fight;
                }
            }
            return fightSum;
        }
    }

    /// <summary>
    /// Resets session state so a new login starts from scratch. The flags are cleared before the
    /// coroutines are stopped and the caches are emptied.
    /// </summary>
    public void Clear()
    {
        isStartCheckOrder = false;
        isEnteredGame = false;
        // Unity's string overload of StopCoroutine only stops coroutines that were started by name
        // with the string overload of StartCoroutine.
        base.StopCoroutine("RefreshTime");
        base.StopCoroutine("CheckOrderLoop");
        isRequiring = false;
        isInited = false;
        pveCache.Clear();
        wuJCache.Clear();
        payCache.Clear();
        mailCache.Clear();
        signCache.Clear();
        pvpCache.Clear();
        alwaysAttackCache.Clear();
        fightSoulCache.clear();
        hengsaoCache.Clear();
        qunxiongCache.Clear();
        moWangCache.Clear();
        xianRenCache.Clear();
        huBaoCache.Clear();
        tongTianCache.clear();
        guoGuanFormation.Clear();
    }

    public int CurrentDaGuanIndex
    {
        get
        {
            return pveCache.currentDaGuanIndex;
        }
    }

    public int CurrentXiaoGuanIndex
    {
        get
        {
            return pveCache.currentXiaoGuanIndex;
        }
    }

    public DaGuanDetail GetDaGuanDetail(int daGuanID)
    {
        return pveCache.GetDaGuanDetail(daGuanID);
    }

    public XiaoGuan GetXiaoGuan(int daGuanID, int xiaoGuanID)
    {
        return pveCache.GetXiaoGuan(daGuanID, xiaoGuanID);
    }

    public int DaGuanCount
    {
        get
        {
            return pveCache.daGuans.Count;
        }
    }

    /// <summary>
    /// Returns a new list, so the caller can add to or remove from it without changing
    /// wuJCache.packageItems. A null cond selects every item. Whatever cond says, items with a
    /// count of zero or less are always left out.
    /// </summary>
    public List<PackageItemInfo> GetPackageItems(Func<PackageItemInfo, bool> cond = null)
    {
        List<PackageItemInfo> res = new List<PackageItemInfo>();
        for (int i = 0; i < wuJCache.packageItems.Count; i++)
        {
            if (cond == null || cond(wuJCache.packageItems[i]))
            {
                if (wuJCache.packageItems[i].count > 0)
                    res.Add(wuJCache.packageItems[i]);
            }
        }
        return res;
    }

    public PackageItemInfo GetPackageItem(string itemId)
    {
        return wuJCache.FindPackageItem(itemId);
    }

    /// <summary>
    /// Gives 0 when the item is not in the package, so callers can compare counts without a null
    /// check.
    /// </summary>
    public int GetPackageItemNum(string itemId)
    {
        PackageItemInfo item = GetPackageItem(itemId);
        int removeNum = item != null ? item.count : 0;
        return removeNum;
    }

    /// <summary>
    /// Looks in the package first. If the item is not there, it looks for a character whose soul
    /// count is positive and whose name, prefixed with "soul_", equals itemId, and converts that
    /// character's souls into a package item. It returns null when neither lookup matches.
    /// </summary>
    public PackageItemInfo GetPackageItemIncludeSoul(string itemId)
    {
        PackageItemInfo packageItemInfo = wuJCache.FindPackageItem(itemId);
        if (packageItemInfo != null)
        {
            return packageItemInfo;
        }
        List<WuJiangBase> wuJiang = wuJCache.FindWuJiangs((WuJiangBase wujiang) =>
        {
            return wujiang.soulCount > 0;
        });
        foreach (WuJiangBase wj in wuJiang)
        {
            // For example, itemId "soul_X" matches the character named X, but only if that
            // character has at least one soul.
            if (("soul_" + wj.name).Equals(itemId))
            {
                return transSoulToPackageItem(wj);
            }
        }
        return null;
    }

    public List<string> GetAllWuJiangNames()
    {
        List<string> result = new List<string>();
        foreach (WuJiangBase wujiang in wuJCache.wuJiangs)
        {
            if (wujiang.isWuJiang)
            {
                result.Add(wujiang.name);
            }
        }
        return result;
    }

    /// <summary>
    /// The first entry with a matching name decides the result. An unknown name gives false.
    /// </summary>
    public bool IsWuJiang(string wjName)
    {
        foreach (WuJiangBase wujiang in wuJCache.wuJiangs)
        {
            if (wujiang.name == wjName)
            {
                return wujiang.isWuJiang ? true : false;
            }
        }
        return false;
    }

    public List<WuJiangBase> GetAllWuJiangs()
    {
        return wuJCache.FindWuJiangs((WuJiangBase wuJiang) =>
        {
            return wuJiang.isWuJiang;
        });
    }

    public WuJiangBase GetWuJiang(string wuJiang)
    {
        return wuJCache.FindWuJiangInfo(wuJiang);
    }

    public WuJiang GetWuJiangDetail(string wuJiang)
    {
        return wuJCache.FindWuJiangDetail(wuJiang);
    }

    public LieZhuanXiaoGuan FindLieZhuanXiaoGuan(string wuJiangName, int xiaoGuanId)
    {
        return wuJCache.FindLieZhuanXiaoGuan(wuJiangName, xiaoGuanId);
    }

    /// <summary>
    /// True when at least one entry has isWuJiang false and a soulCount that has reached its
    /// soulRescruit threshold. HasZhaoXiang uses the same test.
    /// </summary>
    public bool CanSummonWuJiang
    {
        get
        {
            List<WuJiangBase> wujiangs = wuJCache.FindWuJiangs((WuJiangBase wuJiang) =>
            {
                return !wuJiang.isWuJiang && (wuJiang.soulCount >= wuJiang.soulRescruit);
            });
            return wujiangs.Count > 0;
        }
    }

    public List<WuJiangBase> GetSummonWuJiangs()
    {
        // Every character is returned, owned or not.
        List<WuJiangBase> wujiangs = wuJCache.FindWuJiangs(wj => true);
        return wujiangs;
    }

    /// <summary>
    /// A mail counts when its status is not 2 and its condition is met. condType 0 has no
    /// condition, condType 1 needs player Level &gt;= condValue, and condType 2 needs VipLevel
    /// &gt;= condValue. Any other condType never counts. For example, an unread mail with condType
    /// 1 and condValue 20 counts only from level 20.
    /// </summary>
    public bool HasMail()
    {
        for (int i = 0; i < mailCache.mailInfo.mails.Count; i++)
        {
            var mail = mailCache.mailInfo.mails[i];
            if (mail.status != 2) //不是已阅读状态
            {
                if ((mail.condType == 0)
                     || (mail.condType == 1 && playerInfo.Level >= mail.condValue)
                     || (mail.condType == 2 && playerInfo.VipLevel >= mail.condValue))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// A task counts when its progress has reached its total and its reward has not been claimed.
    /// An empty task list gives false.
    /// </summary>
    public bool HasTask()
    {
        for (int i = 0; i < taskCache.taskContents.Count; i++)
        {
            var taskContent = taskCache.taskContents[i];
            if (taskContent.curTime >= taskContent.totalTime && !taskContent.clickReward)
                return true;
        }
        return false;
    }

    /// <summary>
    /// True if today's sign reward exists and has signStatus 1, or if the cumulative sign reward
    /// has status 1.
    /// </summary>
    public bool HasLoginReward()
    {
        SignReward reward = signCache.signInitResp.TodaySignReward();
        return (reward != null && reward.signStatus == 1)
        || (signCache.signInitResp.totalSignReward.status == 1);
    }

    /// <summary>
    /// Needs the lilian unlock level. Given that, it is true while today's count is below the VIP
    /// allowance or while the info status is not 0.
    /// </summary>
    public bool HasAlwaysAttack()
    {
        return (alwaysAttackCache.alwaysAttackInfo.todayCount < sysInfo.CurrentVIPLevelInfo.alwaysAttackCount
                || alwaysAttackCache.alwaysAttackInfo.status != 0) && !(playerInfo.Level < sysInfo.unlockLilianLevel);
    }

    /// <summary>
    /// Gated by both player level and CurrentLevelId. Then it is enough for either changbanpo or
    /// qixingguan to be unlocked with attempts left.
    /// </summary>
    public bool HasHengSao()
    {
        HengSaoDaGuanInfo changBanPo = hengsaoCache.initPb.changbanpo.info;
        HengSaoDaGuanInfo qiXingGuan = hengsaoCache.initPb.qixingguan.info;
        return playerInfo.Level >= sysInfo.huodongLevel
            && CurrentLevelId >= sysInfo.huodongLevelId
            && ((!changBanPo.islocked && changBanPo.leaveCount > 0)
            || (!qiXingGuan.islocked && qiXingGuan.leaveCount > 0));
    }

    /// <summary>
    /// After the level gate, true if any big stage in the QunXiong init data is unlocked and has
    /// attempts left.
    /// </summary>
    public bool HasQunXiong()
    {
        return playerInfo.Level >= sysInfo.unLockQunXiongLevel
            && (qunxiongCache.initPb.daGuans.Exists(delegate(QunXiongDaGuanAll daguan)
            {
                return !daguan.info.islocked && daguan.info.leaveCount > 0;
            }));
    }

    /// <summary>
    /// All three must hold: the unlock level, the event's timesup flag, and remaining attempts.
    /// HasXianRen applies the same rule to xianRenCache.
    /// </summary>
    public bool HasMoWang()
    {
        return playerInfo.Level >= sysInfo.unlockMoWangLevel &&
            moWangCache.resp.timesup && moWangCache.resp.leaveCount > 0;
    }

    public bool HasXianRen()
    {
        return playerInfo.Level >= sysInfo.unlockXianRenLevel &&
            xianRenCache.resp.timesup && xianRenCache.resp.leaveCount > 0;
    }

    /// <summary>
    /// True when the level is reached and some item has status 2.
    /// </summary>
    public bool HasHuBao()
    {
        return playerInfo.Level >= sysInfo.unLockHuBaoLevel && huBaoCache.resp.items.Exists(delegate(HuBaoItem item)
        {
            return item.status == 2;
        });
    }

    /// <summary>
    /// Because &amp;&amp; binds tighter than ||, this reads as (level reached and rest &gt; 0) or
    /// (run started and not over). For example, with a VIP allowance of 3 and 3 used, rest is 0, so
    /// only an unfinished run makes it true, and that part is not level-gated.
    /// </summary>
    public bool HasTongTian()
    {
        int restCount = sysInfo.CurrentVIPLevelInfo.tongTianCount - tongTianCache.info.todayCount;
        return playerInfo.Level >= sysInfo.unlockTongTianLevel && restCount > 0 || tongTianCache.info.isStarted && !tongTianCache.info.isGameOver;
    }

    /// <summary>
    /// Needs attempts left and no pending cooldown; a nextFightTime of zero or below counts as
    /// ready.
    /// </summary>
    public bool HasWangZhe()
    {
        return playerInfo.Level >= sysInfo.unlockWangZheLevel && wangZheCache.wangZheInfo.info.leaveCount > 0
            && !(wangZheCache.wangZheInfo.info.nextFightTime > 0);
    }

    /// <summary>
    /// Needs the level and stage-id gates, a status of exactly 1, and a leaveTime of zero or below.
    /// </summary>
    public bool HasExplore()
    {
        return playerInfo.Level >= sysInfo.unlockExploreLevel
            && CurrentLevelId >= sysInfo.unlockExploreLevelId
            && exploreCache.resp.resp.status == 1
            && !(exploreCache.resp.resp.leaveTime > 0);
    }

    /// <summary>
    /// Counts only with attempts left, no positive nextFightTime, the level reached, and
    /// CurrentLevelId at or above the PVP unlock id.
    /// </summary>
    public bool HasPVP()
    {
        return pvpCache.pvpInfo.leaveCount > 0
               && (pvpCache.pvpInfo.nextFightTime <= 0)
               && (playerInfo.Level >= sysInfo.unlockPvpLadderLevel) && !(CurrentLevelId < sysInfo.unlockPvpLadderLevelId);
    }

    public bool HasZhaoXiang()
    {
        List<WuJiangBase> wujiangs = wuJCache.FindWuJiangs((WuJiangBase wuJiang) =>
        {
            return !wuJiang.isWuJiang && (wuJiang.soulCount >= wuJiang.soulRescruit);
        });
        return wujiangs.Count > 0;
    }

    /// <summary>
    /// Operator precedence groups this as isFree, or nextFreeTime &lt; 0, or (silver free or silver
    /// timer below zero, and silverFreeCount &gt; 0). A free silver draw therefore counts only
    /// while its count is positive.
    /// </summary>
    public bool HasLookFor()
    {
        return lookForInit.isFree || lookForInit.nextFreeTime < 0
            || (lookForInit.isSilverFree || lookForInit.nextSilverFreeTime < 0) && lookForInit.silverFreeCount > 0;
    }

    /// <summary>
    /// Short-circuits at the first true check, so the later checks do not run once one activity
    /// reports something.
    /// </summary>
    public bool HasHuoDong()
    {
        return HasHengSao() || HasQunXiong() || HasMoWang() || HasXianRen()
            || HasAlwaysAttack() || HasHuBao() || HasTongTian() || HasWangZhe();
    }

    public bool HasJiangCe()
    {
        return wuJCache.wuJiangs.Exists(delegate (WuJiangBase wuJ)
            {
                return wuJ.Hint;
            });
    }

    /// <summary>
    /// Matches package items whose id starts with "box_" and whose count is positive.
    /// </summary>
    public bool HasBox()
    {
        return wuJCache.packageItems.Exists(delegate (PackageItemInfo item)
        {
            return item.itemId.StartsWith("box_") && item.count > 0;
        });
    }

    /// <summary>
    /// Combines twelve reward checks with ||. HasPayGift, HasDailyPayGift, HasFirstPayGift and
    /// HasJuBaoPen are not among them.
    /// </summary>
    public bool HasJiangLi()
    {
        return HasMonthCard() || HasVIPGift() || HasSpendGoldGift()
       || HasLevelGift() || HasLoginGift() || HasGrowthFund()
       || HasPayDayGift() || HasLookForGift() || HasCaiShen()
            || HasFightReward() || HasHuntSoulGift() || HasLifeTimeCard();
    }

    /// <summary>
    /// Looks at the gifts only while the event is running (timesup). A gift counts when its
    /// ReceivedStatus is 1.
    /// </summary>
    public bool HasPayGift()
    {
        if (payCache.payGiftResp.timesup)
        {
            foreach (HuoDongGift a in payCache.payGiftResp.huoDongGifts)
            {
                if (a.ReceivedStatus == 1)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public bool HasLookForGift()
    {
        if (payCache.lookForGiftResp.timesup)
        {
            foreach (HuoDongGift a in payCache.lookForGiftResp.huoDongGifts)
            {
                if (a.ReceivedStatus == 1)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Unlike the pay and look-for checks above, this response is null-checked before use, so a
    /// missing hunt-soul gift response reads as false.
    /// </summary>
    public bool HasHuntSoulGift()
    {
        if (payCache.huntSoulGiftResp != null && payCache.huntSoulGiftResp.timesup)
        {
            foreach (HuoDongGift a in payCache.huntSoulGiftResp.huoDongGifts)
            {
                if (a.ReceivedStatus == 1)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Inside a running event, any gift with status 1 returns true at once. Otherwise the result
    /// falls back to whether the total gift has status 1.
    /// </summary>
    public bool HasPayDayGift()
    {
        if (payCache.payDayGiftResp.timesup)
        {
            foreach (HuoDongGift a in payCache.payDayGiftResp.huoDongGifts)
            {
                if (a.ReceivedStatus == 1)
                {
                    return true;
                }
            }
            return payCache.payDayGiftResp.totalGift.ReceivedStatus == 1;
        }
        return false;
    }

    public bool HasDailyPayGift()
    {
        if (payCache.dailyPayGiftResp.timesup)
        {
            foreach (HuoDongGift a in payCache.dailyPayGiftResp.huoDongGifts)
            {
                if (a.ReceivedStatus == 1)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Status 1 counts directly. Status 0 counts once today's spend reaches needCount. For example,
    /// with needCount 500, a todaySpendGold of 500 makes it true and 499 does not.
    /// </summary>
    public bool HasSpendGoldGift()
    {
        if (payCache.spendgoldGiftResp != null && payCache.spendgoldGiftResp.timesup)
        {
            foreach (HuoDongGift a in payCache.spendgoldGiftResp.huoDongGifts)
            {
                if (a.ReceivedStatus == 1 || (a.ReceivedStatus == 0 && playerInfo.todaySpendGold >= a.needCount))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Needs the event running, some reward not yet received, and gold at or above needGold.
    /// </summary>
    public bool HasCaiShen()
    {
        return payCache.caiShenResp.timesup && !payCache.caiShenResp.allRecieved && !(PlayerInfo.gold < payCache.caiShenResp.needGold);
    }

    /// <summary>
    /// Adds a VIP requirement on top of the CaiShen-style check: the response's vipLevel must not
    /// exceed the player's VipLevel.
    /// </summary>
    public bool HasJuBaoPen()
    {
        return payCache.juBaoPenResp != null && payCache.juBaoPenResp.timesup && !payCache.juBaoPenResp.allRecieved
            && PlayerInfo.gold >= payCache.juBaoPenResp.needGold && payCache.juBaoPenResp.vipLevel <= PlayerInfo.VipLevel;
    }

    /// <summary>
    /// &amp;&amp; binds tighter than ||, so this is gift status 1, or (days remaining and today's
    /// reward not received). HasLifeTimeCard follows the same shape, with isbuy in place of the
    /// remaining days.
    /// </summary>
    public bool HasMonthCard()
    {
        return payCache.monthCard.monthCardGiftStatus == 1 || payCache.monthCard.remainDays > 0 && !payCache.monthCard.received;
    }

    public bool HasLifeTimeCard()
    {
        return payCache.lifeTimeCard.lifeTimeCardGiftStatus == 1 || payCache.lifeTimeCard.isbuy && !payCache.lifeTimeCard.received;
    }

    public bool HasFirstPayGift()
    {
        return payCache.firstPayGift.ReceivedStatus == 1;
    }

    public bool HasVIPGift()
    {
        return playerInfo.VipLevel > 0 && !payCache.vipGiftResp.received;
    }

    /// <summary>
    /// Returns true as soon as any fund is not bought. A bought fund counts only if one of its
    /// level items has status 1 and the player's level has reached that item's level. An empty fund
    /// list gives false.
    /// </summary>
    public bool HasGrowthFund()
    {
        foreach (var gf in payCache.growthFundResps)
        {
            if (!gf.isBought)
            {
                return true;
            }
            else if (gf.isBought
                && gf.levelItems.Exists(delegate (GrowthFundLevelItem item)
            {
                return item.status == 1 && !(playerInfo.Level < item.level);
            }))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// An item counts when it has not been received and the player's level is at least the item's
    /// level.
    /// </summary>
    public bool HasLevelGift()
    {
        return payCache.levelGiftResp.items.Exists(delegate (LevelGiftItem item)
        {
            return !item.received && !(playerInfo.Level < item.level);
        });
    }

    public bool ShowFightReward()
    {
        return !payCache.fightRewardResp.allReceived;
    }

    /// <summary>
    /// Reads TopFight once into a local, so every item in the Exists scan is compared against the
    /// same value.
    /// </summary>
    public bool HasFightReward()
    {
        int topFight = TopFight;
        return payCache.fightRewardResp.items.Exists(delegate (FightRewardItem item)
        {
            return !item.received && topFight >= item.needFight;
        });
    }

    public bool HasLoginGift()
    {
        return payCache.loginGiftResp.items.Exists(delegate (LoginGiftItem item)
        {
            return item.status == 1;
        });
    }

    public bool ShowFreePower()
    {
        return freePowerInit.timesup;
    }

    public bool ShowPayGift()
    {
        return payCache.payGiftResp.timesup;
    }

    public bool ShowLookForGift()
    {
        return payCache.lookForGiftResp.timesup;
    }

    public bool ShowPayDayGift()
    {
        return payCache.payDayGiftResp.timesup;
    }

    public bool ShowSpendGoldGift()
    {
        return payCache.spendgoldGiftResp != null && payCache.spendgoldGiftResp.timesup;
    }

    public bool ShowHuntSoulGift()
    {
        return payCache.huntSoulGiftResp != null && payCache.huntSoulGiftResp.timesup;
    }

    public bool ShowDailyPayGift()
    {
        return payCache.dailyPayGiftResp.timesup;
    }

    public bool ShowOnlineGift()
    {
        return !payCache.onlineGiftResp.allRecieved;
    }

    /// <summary>
    /// Shown for any status other than 0. CanReceiveMonthCardGift separately treats status 2 as
    /// claimable.
    /// </summary>
    public bool ShowMonthCardGift()
    {
        return !(payCache.monthCard.monthCardGiftStatus == 0);
    }

    public bool ShowLifeTimeCardGift()
    {
        return !(payCache.lifeTimeCard.lifeTimeCardGiftStatus == 0);
    }

    public bool CanReceiveMonthCardGift()
    {
        return payCache.monthCard.monthCardGiftStatus == 2;
    }

    public bool CanReceiveLifeCardGift()
    {
        return payCache.lifeTimeCard.lifeTimeCardGiftStatus == 2;
    }

    public bool ShowCaiShen()
    {
        return payCache.caiShenResp.timesup && !payCache.caiShenResp.allRecieved;
    }

    public bool ShowJuBaoPen()
    {
        return payCache.juBaoPenResp.timesup && !payCache.juBaoPenResp.allRecieved;
    }

    /// <summary>
    /// Hidden only when the status is 2.
    /// </summary>
    public bool ShowFirstPayGift()
    {
        return !(payCache.firstPayGift.ReceivedStatus == 2);
    }

    public bool ShowVIP()
    {
        return PlayerInfo.VipLevel >= 1;
    }

    /// <summary>
    /// errorCode is used as a localization key. Calling this also clears isInited. onError runs
    /// when the warning is confirmed, or right away if no AlertView instance exists.
    /// </summary>
    public void ShowError(string errorCode, System.Action onError, bool showHide = true)
    {
        isInited = false;
        if (showHide)
        {
            SingletonBehaviour<Loading>.instance.HideAll();
        }
        if (SingletonBehaviour<AlertView>.instance != null)
        {
            SingletonBehaviour<AlertView>.instance.ShowWarning(Localization.instance.Get("error"),
                Localization.instance.Get(errorCode), Localization.instance.Get("sure"),
                delegate { if (onError != null) onError(); }, false);
        }
        else if (onError != null)
            onError();
    }

    /// <summary>
    /// Coroutine behind HttpRequest. It serializes the request with protobuf, AES-encrypts it when
    /// er is true, posts it to ServerURL + "server.do", then routes the result to onError or
    /// onFinished. Only the first retry is automatic, because the nested call turns retry off.
    /// Every request goes to the same endpoint; the url argument, the command
    /// name, goes with it to Util.BuildWWW, which sends it in the request header "cmd".
    /// </summary>
    IEnumerator DoHttpRequest<ReqT, RespT>(string url, ReqT req, Action<RespT> onFinished, System.Action onError, bool er = true, bool dr = true, bool showLoading = true, bool retry = true)
    {
        // Callers can turn off the loading overlay for background requests.
        if (showLoading)
        {
            SingletonBehaviour<Loading>.instance.ShowLoading();
        }
        Logger.Debug("request url:" + url + " object:" + req.GetType());
        // The request is written with protobuf into a MemoryStream and copied out as a byte array
        // before the optional encryption step.
        byte[] reqBytes;
        using (var ms = new MemoryStream())
        {
            Serializer.Serialize(ms, req);
            reqBytes = ms.ToArray();
        }
        if (er)
        {
            reqBytes = CryptAES.AESEncrypt(reqBytes);
        }

        #region 不压缩 发送
        Logger.Info("url is " + ServerURL + "server.do");
        WWW www = Util.BuildWWW(ServerURL + "server.do", reqBytes, url);
        #endregion
        // The wait uses real time, so Time.timeScale does not stretch it. If the clock appears to
        // go backwards, the start point is reset. After 10 seconds the loop stops waiting and the
        // result checks below run on whatever state www has.
        float startTime = Time.realtimeSinceStartup;
        while (!www.isDone)
        {
            yield return null;
            if (startTime > Time.realtimeSinceStartup)
            {
                Logger.Error("timescale  real to change");
                startTime = Time.realtimeSinceStartup;
            }
            else if (Time.realtimeSinceStartup > startTime + 10.0f)
            {
                break;
            }
        }

        // A transport error goes only to onError plus a log line; this branch does not retry.
        if (www.error != null)
        {
            if (onError != null)
            {
                onError();
            }
            const string msg = "网络异常，请尝试重新连接!";
            Logger.Error(url + "     warning :" + msg);
        }
        else if (string.IsNullOrEmpty(www.text))//如果获取的数据为空
        {
            // onError runs before the retry decision. With an empty body it fires for the first
            // attempt and again for the retry if that one also comes back empty.
            if (onError != null)
            {
                onError();
            }
            Logger.Error(url + "     www WWW was done but contains no messages!!!");
            if (retry)
            {
                Logger.Info("url:" + url + " retry...");
                // The retry is sent with retry off, so a second empty body shows the retry alert
                // instead of retrying again.
                yield return StartCoroutine(DoHttpRequest(url, req, onFinished, onError, er, dr, showLoading, false));
            }
            else
            {
                // Pressing the retry button logs and clears isRequiring. The cancel button has no
                // callback.
                SingletonBehaviour<AlertView>.instance.ShowAlertView(Localization.instance.Get("error"),
                    Localization.instance.Get("web_error_retry"),
                    Localization.instance.Get("retry_immediately"),
                    delegate { Logger.Info("url:" + url + " retry..."); isRequiring = false; },
                    Localization.instance.Get("cancel"), null, false);
            }
        }
        else
        {
            // The response bytes are decoded with protobuf's non-generic deserializer into RespT
            // and cast.
            RespT resp;
            using (var ms = new MemoryStream(www.bytes))
            {
                resp = (RespT)Serializer.NonGeneric.Deserialize(typeof(RespT), ms);
            }
            // This runs before the null check and before the callback, so the rank, topFight and
            // tower level in the caches are already updated when onFinished sees the response.
            if (typeof(RespT).Equals(typeof(TopRankResp)))
            {
                topRank.Clear();
                topRank = resp as TopRankResp;
                this.PlayerInfo.TopRank = topRank.topRank;
                this.PlayerInfo.topFight = topRank.topFight;
                topFightCache.normalPveTower.topFight = topRank.topFight;
                topFightCache.normalPveTower.maxTowerLevel = topRank.pveMaxLevel;
            }
            // A null decode is handled as a failure: onError runs, and the loading overlay is
            // hidden if dr is true.
            if (resp == null)
            {
                if (onError != null)
                {
                    onError();
                }
                if (dr)
                {
                    SingletonBehaviour<Loading>.instance.HideAll();
                }
                Logger.Debug("request success,debug message is null");
            }
            else
            {
                // Each listed response type is logged with a fixed label, and SystemInfoResp with
                // its ToString. Every other type is serialized to JSON with JsonFx for the log
                // line.
                string debugString;
                if (typeof(RespT).Equals(typeof(SystemInfoResp)))
                    debugString = resp.ToString();
                else if (typeof(RespT).Equals(typeof(RewardCollectResp)))
                    debugString = "receive rewards";
                else if (typeof(RespT).Equals(typeof(RewardItemsResp)))
                    debugString = "Show rewards";
                else if (typeof(RespT).Equals(typeof(NormalFightResp)))
                    debugString = "NormalFightResp";
                else if (typeof(RespT).Equals(typeof(BoxItemsResp)))
                    debugString = "BoxItemsResp";
                else if (typeof(RespT).Equals(typeof(PVEResp)))
                    debugString = "PVEResp";
                else if (typeof(RespT).Equals(typeof(PVEBoxResp)))
                    debugString = "PVEBoxResp";
                else if (typeof(RespT).Equals(typeof(SmithResponse)))
                    debugString = "SmithResponse";
                else if (typeof(RespT).Equals(typeof(BasicResp)))
                    debugString = "BasicResp";
                else if (typeof(RespT).Equals(typeof(TopRankResp)))
                    debugString = "TopRankResp";
                else if (typeof(RespT).Equals(typeof(PackageInfoResp)))
                    debugString = "PackageInfoResp";
                else if (typeof(RespT).Equals(typeof(WuJiangResp)))
                    debugString = "WuJiangResp";
                else if (typeof(RespT).Equals(typeof(ChangeNameResp)))
                    debugString = "ChangeNameResp";
                else if (typeof(RespT).Equals(typeof(MailthingsResp)))
                    debugString = "MailthingsResp";
                else if (typeof(RespT).Equals(typeof(SignInitResp)))
                    debugString = "SignInitResp";
                else if (typeof(RespT).Equals(typeof(SignWuJiangResp)))
                    debugString = "SignWuJiangResp";
                else if (typeof(RespT).Equals(typeof(MysteryMerchantResp)))
                    debugString = "MysteryMerchantResp";
                else if (typeof(RespT).Equals(typeof(CheckOrderResp)))
                    debugString = "CheckOrderResp";
                else if (typeof(RespT).Equals(typeof(GetLianGUardResp)))
                    debugString = "GetLianGUardResp";
                else if (typeof(RespT).Equals(typeof(LianGuardCampDetailResp)))
                    debugString = "LianGuardCampDetailResp";
                else if (typeof(RespT).Equals(typeof(PVPInitResp)))
                    debugString = "PVPInitResp";
                else if (typeof(RespT).Equals(typeof(ChangeBaoZiResp)))
                    debugString = "ChangeBaoZiResp";
                else if (typeof(RespT).Equals(typeof(InitBaoZiResp)))
                    debugString = "InitBaoZiResp";
                else if (typeof(RespT).Equals(typeof(GuanQiaInfoResp)))
                    debugString = "GuanQiaInfoResp";
                else if (typeof(RespT).Equals(typeof(WuJiangResp)))
                    debugString = "WuJiangResp";
                else if (typeof(RespT).Equals(typeof(ConvertConsumeResp)))
                    debugString = "ConvertConsumeResp";
                else if (typeof(RespT).Equals(typeof(SmashEggResp)))
                    debugString = "SmashEggResp";
                else if (typeof(RespT).Equals(typeof(VIPSmashEggResp)))
                    debugString = "VIPSmashEggResp";
                else if (typeof(RespT).Equals(typeof(LookForInitResp)))
                    debugString = "LookForInitResp";
                else if (typeof(RespT).Equals(typeof(AnimationDicesInitResp)))
                    debugString = "AnimationDicesInitResp";
                else if (typeof(RespT).Equals(typeof(AnimationDicesResp)))
                    debugString = "AnimationDicesResp";
                else
                    debugString = JsonWriter.Serialize(resp);
                Logger.Info("request success response:" + debugString);
                // For any response deriving from AlertResp, success decides the path. On failure
                // the caller's onFinished is not called; onError runs, isRequiring is cleared, and
                // the server's reason is shown through ShowError.
                if (resp is AlertResp)
                {
                    AlertResp alert = resp as AlertResp;
                    if (!alert.success)
                    {
                        if (onError != null)
                        {
                            onError();
                        }
                        isRequiring = false;
                        if (dr)
                        {
                            SingletonBehaviour<Loading>.instance.HideAll();
                        }
                        // reason is passed on as a localization key. ShowError's default showHide
                        // also hides the loading overlay, whatever dr is.
                        ShowError(alert.reason, null);
                    }
                    else
                    {
                        if (onFinished != null)
                            onFinished(resp);
                        else
                            Logger.Debug("request success but without callback");
                    }
                }
                else
                {
                    // Responses that are not AlertResp have no success flag, so any decoded
                    // non-null response reaches onFinished.
                    if (onFinished != null)
                        onFinished(resp);
                    else
                        Logger.Debug("request success but without callback");
                }
            }
        }
    }

    /// <summary>
    /// Returns immediately. The callbacks run in later frames as the coroutine advances on this
    /// component.
    /// </summary>
    public void HttpRequest<ReqT, RespT>(string url, ReqT req, Action<RespT> onFinished, System.Action onError, bool er = true, bool dr = true, bool showLoading = true, bool retry = true)
    {
        StartCoroutine(DoHttpRequest(url, req, onFinished, onError, er, dr, showLoading, retry));
    }

    /// <summary>
    /// No request is sent: the cached init response is handed straight to onFinished.
    /// </summary>
    public void InitLookFor(System.Action<LookForInitResp> onFinished, System.Action onError)
    {
        if (onFinished != null)
        {
            onFinished(lookForInit);
        }
    }

    public void InitHuntSoul(System.Action<HuntSoulInitResp> onFinished, System.Action onError)
    {
        if (onFinished != null)
        {
            onFinished(huntSoulInit);
        }
    }

    /// <summary>
    /// Forwards a single package item to wuJCache; HasBox and GetPackageItems read from the same
    /// list.
    /// </summary>
    public void UpdatePackageItem(PackageItemInfo item)
    {
        wuJCache.UpdatePackageItem(item);
    }
}
