/*
 * Gift, event, ranking, explore, roulette and pass-through ("GuoGuan") calls on the shared
 * HttpWrapper, built on its HttpRequest helper and on caches such as payCache, xianRenCache,
 * exploreCache, rouletteCache, limitWuJiangCache, wuJCache and playerInfo. Most methods fill a
 * request object, send it under an endpoint name, and in the reply callback merge the result into
 * those caches before calling onFinished, so callers see updated state inside the callback. The
 * Init* and cache getters send nothing and answer at once from cached responses, which must
 * already be filled. Several claim methods read an activityID from a cached response when they
 * build the request, so the matching cached response has to be present before the claim is sent.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public sealed partial class HttpWrapper : SingletonBehaviour<HttpWrapper>
{

    /// <summary>
    /// Claims the growth-fund reward for the given id and level. The reply goes to onFinished
    /// unchanged, and this method updates no cache and applies no asset change.
    /// </summary>
    public void RewardGrowthFund(string id, int level, System.Action<RewardGrowthFundResp> onFinished, System.Action onError)
    {
        RewardGrowthFundReq req = new RewardGrowthFundReq();
        req.id = id;
        req.level = level;

        HttpRequest<RewardGrowthFundReq, RewardGrowthFundResp>("RewardGrowthFund", req, (resp) =>
                                                {
            if (onFinished != null)
            {
                onFinished(resp);
            }
        }, onError, true, true, true, true);
    }

    private void OnApplicationQuit()
    {
    }

    /// <summary>
    /// Answers at once from xianRenCache without a server call. onFinished is invoked directly, so
    /// it must be non-null. The value is whatever the last load, battle end or sweep merged in.
    /// </summary>
    public void InitXianRenResp(Action<XianRenResp> onFinished, Action onError)
    {
        onFinished(xianRenCache.resp);
    }
    public XianRenResp GetXianRenResp()
    {
        return xianRenCache.resp;
    }
    public void LoadXianRenResp(Action<XianRenResp> onFinished, Action onError)
    {
        XianRenReq req = new XianRenReq();
        // The id is read from playerInfo, so playerInfo must already hold the current player when
        // this is called.
        req.playerId = playerInfo.playerId;
        this.HttpRequest<XianRenReq, XianRenResp>("LoadXianRenResp", req, (resp) =>
        {
            // The cache is filled before the callback, so GetXianRenResp and XianRenFormation see
            // the new data inside onFinished; it is copied into the cached object the screens hold.
            xianRenCache.UpdateXianRenResp(resp);
            if (onFinished != null)
            {
                onFinished(resp);
            }
        }, onError, true, true);
    }
    /// <summary>
    /// Reports the battle outcome (isWin and hurt). In the reply, AssetChange applies the player,
    /// info and package changes first, and then the embedded xianRenResp is merged into the cache.
    /// Both are done before onFinished runs.
    /// </summary>
    public void XianRenBattleEnd(bool isWin, int hurt,
        Action<XianRenBattleEndResp> onFinished, Action onError)
    {
        XianRenBattleEndReq req = new XianRenBattleEndReq();
        req.isWin = isWin;
        req.hurt = hurt;
        this.HttpRequest<XianRenBattleEndReq, XianRenBattleEndResp>("XianRenBattleEnd", req, (resp) =>
        {
            AssetChange(resp.playerInfo, resp.infos, resp.packageItems);
            xianRenCache.UpdateXianRenResp(resp.xianRenResp);
            if (onFinished != null)
            {
                onFinished(resp);
            }
        }, onError, true, true, true, true);
    }
    /// <summary>
    /// Sends the chosen buffType. The reply body is never read, and the reply callback always
    /// passes true, so false never reaches onFinished from here.
    /// </summary>
    public void XianRenBuff(int buffType, Action<bool> onFinished, Action onError)
    {
        XianRenBuffReq req = new XianRenBuffReq();
        req.buffType = buffType;
        this.HttpRequest<XianRenBuffReq, XianRenBuffResp>("XianRenBuff", req, (resp) =>
        {
            if (onFinished != null)
            {
                onFinished(true);
            }
        }, onError, true, true);
    }
    /// <summary>
    /// The sweep reply has the same XianRenBattleEndResp shape as a battle end and is applied the
    /// same way: assets first, then the xianRenResp merge.
    /// </summary>
    public void XianRenSaoDang(int levelId, Action<XianRenBattleEndResp> onFinished, Action onError)
    {
        XianRenSaoDangReq req = new XianRenSaoDangReq();
        req.levelId = levelId;
        this.HttpRequest<XianRenSaoDangReq, XianRenBattleEndResp>("XianRenSaoDang", req, (resp) =>
        {
            AssetChange(resp.playerInfo, resp.infos, resp.packageItems);
            xianRenCache.UpdateXianRenResp(resp.xianRenResp);
            if (onFinished != null)
            {
                onFinished(resp);
            }
        }, onError, true, true);
    }
    /// <summary>
    /// Builds a new CheckRewardResp and adds each cached record to its list, so the caller can
    /// change crr.records without changing xianRenCache.rewards. myRank is read from the cached
    /// resp, which must be loaded.
    /// </summary>
    public CheckRewardResp GetXianRenReward()
    {
        CheckRewardResp crr = new CheckRewardResp();
        foreach(RewardRecord record in xianRenCache.rewards)
        {
            crr.records.Add(record);
        }
        crr.myRank = xianRenCache.resp.myRank;
        return crr;
    }
    public void GetXianRenRank(int count, Action<SingleRankResp> onFinished, Action onError)
    {
        SingleRankReq req = new SingleRankReq();
        req.count = count;

        // onFinished is handed to HttpRequest directly, so the rank reply reaches the caller raw
        // and is not cached.
        this.HttpRequest<SingleRankReq, SingleRankResp>("GetXianRenRank", req, onFinished, onError, true, true, true, true);
    }
    /// <summary>
    /// Reads through the cached resp on every access, so it reflects the latest load or merge. The
    /// property is read-only.
    /// </summary>
    public Formation XianRenFormation
    {
        get
        {
            return xianRenCache.resp.formation;
        }
    }

    /// <summary>
    /// Returns wuJCache's list object itself, so changes made by the caller affect the cache.
    /// </summary>
    public List<YaoShuiItem> GetYaoShuis()
    {
        return wuJCache.yaoshuis;
    }

    //========================================================================================================
    #region Pay
    public void LevelGift(Action<LevelGiftResp> onFinished, Action onError)
    {
        // Serves the cached level-gift response without contacting the server. If onFinished is
        // null, the call does nothing.
        if (onFinished != null)
        {
            onFinished(payCache.levelGiftResp);
        }
    }
    /// <summary>
    /// After the claim, the returned item is merged into payCache and the player info is copied.
    /// The caller receives only resp.success, so the updated gift state has to be read back through
    /// LevelGift.
    /// </summary>
    public void GetLevelGift(int level, System.Action<bool> onFinished, System.Action onError)
    {
        RewardLevelGiftReq req = new RewardLevelGiftReq();
        req.Level = level;
        HttpRequest<RewardLevelGiftReq, RewardLevelGiftResp>("RewardLevelGift", req, (resp) =>
        {
            payCache.UpdateLevelGiftItem(resp.item);
            playerInfo.CopyFrom(resp.playerInfo);
            if (onFinished != null)
            {
                onFinished(resp.success);
            }
        }, onError, true, true, true, true);
    }

    public void LoginGift(Action<LoginGiftResp> onFinished, Action onError)
    {
        if (onFinished != null)
        {
            // Cached login-gift response only; no request is sent.
            onFinished(payCache.loginGiftResp);
        }
    }
    /// <summary>
    /// Applies the same updates as GetLevelGift and also refreshes package items through wuJCache.
    /// It does this with three separate updates instead of AssetChange.
    /// </summary>
    public void GetLoginGift(int day, System.Action<bool> onFinished, System.Action onError)
    {
        RewardLoginGiftReq req = new RewardLoginGiftReq();
        req.day = day;
        HttpRequest<RewardLoginGiftReq, RewardLoginGiftResp>("RewardLoginGift", req, (resp) =>
        {
            payCache.UpdateLoginGiftItem(resp.item);
            playerInfo.CopyFrom(resp.playerInfo);
            wuJCache.UpdatePackageItems(resp.packageItems);
            if (onFinished != null)
            {
                onFinished(resp.success);
            }
        }, onError, true, true, true, true);
    }

    #endregion

    //========================================================================================================


    public void LoadLadder(int type, int count, Action<RankResp> onFinished, Action onError)
    {
        // Sends rankType and count and forwards the ladder reply untouched. Nothing is cached, so
        // every call reaches the server.
        RankReq req = new RankReq();
        req.rankType = type;
        req.count = count;
        this.HttpRequest<RankReq, RankResp>("LoadLadder", req, (resp1) =>
        {
            if (onFinished != null)
            {
                onFinished(resp1);
            }
        }, onError, true, true, true, true);
    }

    public void InitGoalTask(Action<GoalTaskResp> onFinished, Action onError)
    {
        // The request body is an empty ServerAccept and no extra HttpRequest flags are passed. The
        // reply is forwarded without caching.
        ServerAccept req = new ServerAccept();

        this.HttpRequest<ServerAccept, GoalTaskResp>("InitGoalTask", req, (resp) =>
        {
            if (onFinished != null)
            {
                onFinished(resp);
            }
        }, onError);
    }
    /// <summary>
    /// Claims one goal task by taskId. Asset changes are applied only when resp.success is true,
    /// but onFinished receives the reply in both cases, so callers have to check success
    /// themselves.
    /// </summary>
    public void RewardGoalTask(string taskId, Action<RewardGoalTaskResp> onFinished, Action onError)
    {
        RewardGoalTaskReq req = new RewardGoalTaskReq();
        req.taskId = taskId;
        this.HttpRequest<RewardGoalTaskReq, RewardGoalTaskResp>("RewardGoalTask", req, (resp) =>
        {
            if (resp.success)
                AssetChange(resp.playerInfo, resp.infos, resp.packageItems);
            if (onFinished != null)
            {
                onFinished(resp);
            }
        }, onError);
    }
    public void RewardGoalTaskTotal(Action<RewardGoalTaskTotalResp> onFinished, Action onError)
    {
        // Claims the total goal-task reward with an empty body and forwards the reply without
        // applying any asset change here.
        ServerAccept req = new ServerAccept();
        this.HttpRequest<ServerAccept, RewardGoalTaskTotalResp>("RewardGoalTaskTotal", req, (resp) =>
        {
            if (onFinished != null)
            {
                onFinished(resp);
            }
        }, onError);
    }

    public void RankPlayerDetail(int rankType, string playerId, Action<RankPlayerDetailResp> onFinished, Action onError)
    {
        // Looks up one player in the ladder given by rankType and forwards the detail reply as is.
        RankPlayerDetailReq req = new RankPlayerDetailReq();
        req.rankType = rankType;
        req.playerId = playerId;
        this.HttpRequest<RankPlayerDetailReq, RankPlayerDetailResp>("RankPlayerDetail", req, (resp) =>
        {
            if (onFinished != null)
            {
                onFinished(resp);
            }
        }, onError);
    }

    public void WangZheRankPlayerDetail(string playerId, Action<WangZheRankPlayerInfo> onFinished, Action onError)
    {
        // Reuses RankPlayerDetailReq but sets only playerId, so rankType keeps its default value.
        // The reply is read as a WangZheRankPlayerInfo.
        RankPlayerDetailReq req = new RankPlayerDetailReq();
        req.playerId = playerId;
        this.HttpRequest<RankPlayerDetailReq, WangZheRankPlayerInfo>("WangZheRankPlayerDetail", req, (resp) =>
        {
            if (onFinished != null)
            {
                onFinished(resp);
            }
        }, onError);
    }

    public void GetHengSaoRank(int count, int daguan, int xiaoguan, System.Action<SingleRankResp> onFinished, System.Action onError)
    {
        // count, daguan and xiaoguan map onto count, daguanId and xiaoguanId. onFinished is passed
        // straight through, as in GetXianRenRank.
        HengSaoRankReq req = new HengSaoRankReq();
        req.count = count;
        req.daguanId = daguan;
        req.xiaoguanId = xiaoguan;

        this.HttpRequest<HengSaoRankReq, SingleRankResp>("GetHengSaoRank", req, onFinished, onError, true, true, true, true);
    }

    //========================================================================================================
    #region Explore
    /// <summary>
    /// 获取当前历练数据
    /// </summary>
    public ExploreResp GetExploreResp()
    {
        // exploreCache.resp is an InitExploreResp wrapper whose inner resp field holds the current
        // ExploreResp. LoadExploreResp replaces that inner field outright, while other calls go
        // through UpdateExploreResp.
        return exploreCache.resp.resp;
    }

    /// <summary>
    /// 初始化历练数据
    /// </summary>
    public void InitExplore(Action<InitExploreResp> onFinished, Action onError)
    {
        // Hands over the whole init wrapper synchronously. onFinished is called without a null
        // check, so it must be non-null.
        onFinished(exploreCache.resp);
    }

    /// <summary>
    /// 刷新历练数据
    /// </summary>
    public void LoadExploreResp(Action<ExploreResp> onFinished, Action onError)
    {
        ServerAccept req = new ServerAccept();

        this.HttpRequest<ServerAccept, ExploreResp>("LoadExploreResp", req, (resp) =>
        {
            // Plain assignment replaces the inner reference, so an ExploreResp obtained earlier
            // from GetExploreResp is no longer the cached object after this reply.
            exploreCache.resp.resp = resp;
            // Called without a null check; a null onFinished would throw inside the reply
            // callback.
            onFinished(resp);
        }, onError, true, true, true, true);
    }

    /// <summary>
    /// 开始一次历练
    /// </summary>
    public void StartExplore(int grade, List<string> wuJiangs, Action<bool> onFinished, Action onError)
    {
        // Starts an explore run at the given grade with the listed wuJiangs ids; the list object
        // is placed in the request as given. The reply's resp is merged into exploreCache, and the
        // caller only receives true.
        StartExploreReq req = new StartExploreReq();
        req.grade = grade;
        req.wuJiangs = wuJiangs;

        this.HttpRequest<StartExploreReq, StartExploreResp>("StartExplore", req, (resp) =>
        {
            exploreCache.UpdateExploreResp(resp.resp);
            if (onFinished != null)
            {
                onFinished(true);
            }
        }, onError, true, true, true, true);
    }

    /// <summary>
    /// 结算一次历练
    /// </summary>
    public void GetExploreReward(Action<ExploreRewardResp> onFinished, Action onError)
    {
        ServerAccept req = new ServerAccept();

        this.HttpRequest<ServerAccept, ExploreRewardResp>("GetExploreReward", req, (resp) =>
        {
            // The explore, asset and wuJiang detail updates happen only on success. onFinished is
            // still called, without a null check, whether or not the claim succeeded.
            if (resp.success)
            {
                exploreCache.UpdateExploreResp(resp.resp);
                AssetChange(resp.playerInfo, resp.infos, resp.packageItems);
                wuJCache.UpdateWuJiangDetails(resp.wuJiangDetails);
            }
            onFinished(resp);
        }, onError, true, true, true, true);
    }

    /// <summary>
    /// 额外领取历练奖励
    /// </summary>
    public void ExploreVisit(Action<ExploreVisitResp> onFinished, Action onError)
    {
        ServerAccept req = new ServerAccept();

        this.HttpRequest<ServerAccept, ExploreVisitResp>("ExploreVisit", req, (resp) =>
        {
            // Uses the same success guard as GetExploreReward, but here assets are applied before
            // the explore state is merged.
            if (resp.success)
            {
                AssetChange(resp.playerInfo, resp.infos, resp.packageItems);
                exploreCache.UpdateExploreResp(resp.resp);
            }
            onFinished(resp);
        }, onError, true, true, true, true);
    }
    #endregion
    //========================================================================================================

    #region HuoDong

    public void InitLookForGift(Action<LookForGiftResp> onFinished, Action onError)
    {
        // Cached look-for-gift response only; a null onFinished makes this a no-op.
        if(onFinished != null)
        {
            onFinished(payCache.lookForGiftResp);
        }
    }
    public void RefreshLookForGift(Action<LookForGiftResp> onFinished, Action onError)
    {
        ServerAccept req = new ServerAccept();
        // The endpoint is "LoadLookForGift". The reply is passed to the caller but not written to
        // payCache, so InitLookForGift and GetLookForGift keep using the earlier cached response
        // and its activityID.
        this.HttpRequest<ServerAccept, LookForGiftResp>("LoadLookForGift", req, (resp) =>
        {
            if (onFinished != null)
            {
                onFinished(resp);
            }
        }, onError, true, true, true, true);
    }
    public void GetLookForGift(int id, System.Action<bool> onFinished, System.Action onError)
    {
        GetHuoDongGiftReq req = new GetHuoDongGiftReq();
        // activityID is taken from the cached response when the request is built, so
        // payCache.lookForGiftResp must already be filled before a claim.
        req.activityID = payCache.lookForGiftResp.activityID;
        req.giftID = id;
        HttpRequest<GetHuoDongGiftReq, GetHuoDongGiftResp>("GetLookForGift", req, (resp) =>
        {
            // The returned gift is merged into payCache and assets are applied before the caller
            // gets the bare success flag.
            payCache.UpdateLookForGift(resp.gift);
            AssetChange(resp.playerInfo, resp.infos, resp.packageItems);
            if (onFinished != null)
            {
                onFinished(resp.success);
            }
        }, onError, true, true, true, true);
    }

    public void InitHuntSoulGift(Action<HuntSoulGiftResp> onFinished, Action onError)
    {
        if (onFinished != null)
        {
            // Cached hunt-soul gift response; no request is sent.
            onFinished(payCache.huntSoulGiftResp);
        }
    }
    public void RefreshHuntSoulGift(Action<HuntSoulGiftResp> onFinished, Action onError)
    {
        ServerAccept req = new ServerAccept();
        // Like RefreshLookForGift, the "LoadHuntSoulGift" reply is forwarded without updating
        // payCache.huntSoulGiftResp.
        this.HttpRequest<ServerAccept, HuntSoulGiftResp>("LoadHuntSoulGift", req, (resp) =>
        {
            if (onFinished != null)
            {
                onFinished(resp);
            }
        }, onError, true, true, true, true);
    }
    public void GetHuntSoulGift(int id, System.Action<bool> onFinished, System.Action onError)
    {
        GetHuoDongGiftReq req = new GetHuoDongGiftReq();
        // Takes activityID from the cached hunt-soul response, which must be present; the merge
        // and asset steps match GetLookForGift.
        req.activityID = payCache.huntSoulGiftResp.activityID;
        req.giftID = id;
        HttpRequest<GetHuoDongGiftReq, GetHuoDongGiftResp>("GetHuntSoulGift", req, (resp) =>
        {
            payCache.UpdateHuntSoulGift(resp.gift);
            AssetChange(resp.playerInfo, resp.infos, resp.packageItems);
            if (onFinished != null)
            {
                onFinished(resp.success);
            }
        }, onError, true, true, true, true);
    }

    public void PayDayGift(Action<PayDayGiftResp> onFinished, Action onError)
    {
        if(onFinished != null)
        {
            // Cached pay-day gift response; no request is sent.
            onFinished(payCache.payDayGiftResp);
        }       
    }

    public void GetPayDayGift(int id,bool isTotalGift ,System.Action<bool> onFinished, System.Action onError)
    {
        GetHuoDongGiftReq req = new GetHuoDongGiftReq();
        req.activityID = payCache.payDayGiftResp.activityID;
        req.giftID = id;
        HttpRequest<GetHuoDongGiftReq, GetHuoDongGiftResp>("GetPayDayGift", req, (resp) =>
        {
            // The same endpoint and request serve both gift lists. isTotalGift alone decides
            // whether the returned gift is merged as a total gift or as a daily pay-day gift, so
            // it must match the list that id belongs to.
            if (isTotalGift)
                payCache.UpdatePayDayTotalGift(resp.gift);
            else
                payCache.UpdatePayDayGift(resp.gift);
            AssetChange(resp.playerInfo, resp.infos, resp.packageItems);
            if (onFinished != null)
            {
                onFinished(resp.success);
            }
        }, onError, true, true, true, true);
    }

    public void DailyPayGift(Action<DailyPayGiftResp> onFinished, Action onError)
    {
        if (onFinished != null)
        {
            // Cached daily-pay gift response; no request is sent.
            onFinished(payCache.dailyPayGiftResp);
        }
    }
    public void GetDailyPayGift(int id, System.Action<bool> onFinished, System.Action onError)
    {
        GetHuoDongGiftReq req = new GetHuoDongGiftReq();
        // activityID comes from payCache.dailyPayGiftResp, and the reply handling matches the
        // other activity-gift claims.
        req.activityID = payCache.dailyPayGiftResp.activityID;
        req.giftID = id;
        HttpRequest<GetHuoDongGiftReq, GetHuoDongGiftResp>("GetDailyPayGift", req, (resp) =>
        {
            payCache.UpdateDailyPayGift(resp.gift);
            AssetChange(resp.playerInfo, resp.infos, resp.packageItems);
            if (onFinished != null)
            {
                onFinished(resp.success);
            }
        }, onError, true, true, true, true);
    }

    public void SpendGoldGift(Action<SpendGoldGiftResp> onFinished, Action onError)
    {
        if (onFinished != null)
        {
            // Before returning the cached response, each gift is recomputed from the player's
            // spend today. This happens only when onFinished is non-null; with a null callback the
            // cache is left as it was.
            for (int i = 0; i < payCache.spendgoldGiftResp.huoDongGifts.Count; i++) {
                HuoDongGift hd = payCache.spendgoldGiftResp.huoDongGifts[i];

                // count is overwritten on every call with PlayerInfo.todaySpendGold, so it follows
                // the local player value rather than any count the server sent.
                hd.count = this.PlayerInfo.todaySpendGold;
                // Only a status of 0 can change. For example, with needCount 500 and
                // todaySpendGold 600, status 0 becomes 1. With todaySpendGold 400 it stays 0, and
                // any other status is never touched.
                if(hd.ReceivedStatus == 0 && playerInfo.todaySpendGold >= hd.needCount)
                {
                    hd.ReceivedStatus = 1;
                }
            }

            onFinished(payCache.spendgoldGiftResp);
        }
    }
    public void GetSpendGoldGift(int id, System.Action<bool> onFinished, System.Action onError)
    {
        GetHuoDongGiftReq req = new GetHuoDongGiftReq();
        // Reads activityID from the cached spend-gold response. The returned gift then replaces
        // the local one, including any status set by SpendGoldGift.
        req.activityID = payCache.spendgoldGiftResp.activityID;
        req.giftID = id;
        HttpRequest<GetHuoDongGiftReq, GetHuoDongGiftResp>("GetSpendGoldGift", req, (resp) =>
        {
            payCache.UpdateSpendGoldGift(resp.gift);
            AssetChange(resp.playerInfo, resp.infos, resp.packageItems);
            if (onFinished != null)
            {
                onFinished(resp.success);
            }
        }, onError, true, true, true, true);
    }

    public OnlineGiftResp GetOnlineGift()
    {
        // This overload with no parameters returns the cached online-gift object; the overload
        // with callbacks contacts the server.
        return payCache.onlineGiftResp;
    }
    public void InitOnlineGift(Action<OnlineGiftResp> onFinished, Action onError)
    {
        if (onFinished != null)
        {
            // Cached online-gift response; no request is sent.
            onFinished(payCache.onlineGiftResp);
        }
    }
    public void GetOnlineGift(Action<OnlineGiftResp> onFinished, Action onError)
    {
        ServerAccept req = new ServerAccept();

        this.HttpRequest<ServerAccept, GetOnlineGiftResp>("GetOnlineGift", req, (resp) =>
        {
            // The caller receives the cached payCache.onlineGiftResp once the reply is merged into
            // it. onFinished has no null check here.
            payCache.UpdateOnlineGiftResp(resp.resp);
            // Player and package data are copied one at a time here rather than through
            // AssetChange.
            playerInfo.CopyFrom(resp.playerInfo);
            wuJCache.UpdatePackageItems(resp.packageItems);
            onFinished(payCache.onlineGiftResp);
        }, onError, true, true, true, true);
    }
    #endregion

    /// <summary>
    /// Builds a formation list locally without any server call. Each general from GetAllWuJiangs is
    /// wrapped in a new FormationWuJiangEx in list order.
    /// </summary>
    public void LoadExploreFormation(System.Action<FormationResp<FormationWuJiangEx>> onFinished, System.Action onError)
    {
        FormationResp<FormationWuJiangEx> resp = new FormationResp<FormationWuJiangEx>();
        // wuJCache is sorted in place before GetAllWuJiangs is read.
        wuJCache.Sort(false);
        List<WuJiangBase> list = GetAllWuJiangs();
        for (int i = 0; i < list.Count; i++)
        {
            FormationWuJiangEx wje = new FormationWuJiangEx();
            wje.wuJiang = list[i];
            resp.wuJiangs.Add(wje);
        }

        if (onFinished != null)
        {
            onFinished(resp);
        }
    }

    public void InitCaiShen(Action<CaiShenResp> onFinished, Action onError)
    {
        if (onFinished != null)
        {
            // Cached CaiShen response; no request is sent.
            onFinished(payCache.caiShenResp);
        }
    }
    public void RefreshCaiShen(Action<CaiShenResp> onFinished, Action onError)
    {
        ServerAccept req = new ServerAccept();
        // The refreshed CaiShen reply is forwarded but not stored, so InitCaiShen keeps returning
        // the earlier payCache.caiShenResp.
        this.HttpRequest<ServerAccept, CaiShenResp>("RefreshCaiShen", req, (resp) =>
        {
            if (onFinished != null)
            {
                onFinished(resp);
            }
        }, onError, true, true, true, true);
    }

    public void RewardCaiShen(Action<RewardCaiShenResp> onFinished, Action onError)
    {
        ServerAccept req = new ServerAccept();
        this.HttpRequest<ServerAccept, RewardCaiShenResp>("RewardCaiShen", req, (resp) =>
        {
            // The nested resp is merged into payCache and the player info copied, and then the
            // full reward reply goes to the caller.
            payCache.UpdateCaiShenResp(resp.resp);
            playerInfo.CopyFrom(resp.playerInfo);
            if (onFinished != null)
            {
                onFinished(resp);
            }
        }, onError, true, true, true, true);
    }

    public JuBaoPenResp GetJuBaoPenResp()
    {
        // Returns the cached instance that RefreshJuBaoPen and RewardJuBaoPen update.
        return payCache.juBaoPenResp;
    }
    public void RefreshJuBaoPen(Action<JuBaoPenResp> onFinished, Action onError)
    {
        ServerAccept req = new ServerAccept();
        this.HttpRequest<ServerAccept, JuBaoPenResp>("RefreshJuBaoPen", req, (resp) =>
        {
            // Unlike RefreshCaiShen, the reply is merged into payCache, and the caller receives
            // the cached object rather than the raw reply.
            payCache.UpdateJuBaoPenResp(resp);
            if (onFinished != null)
            {
                onFinished(payCache.juBaoPenResp);
            }
        }, onError, true, true, true, true);
    }

    public void RewardJuBaoPen(Action<RewardJuBaoPenResp> onFinished, Action onError)
    {
        ServerAccept req = new ServerAccept();
        this.HttpRequest<ServerAccept, RewardJuBaoPenResp>("RewardJuBaoPen", req, (resp) =>
        {
            // Merges the reward's nested JuBaoPen state and copies player info before forwarding
            // the whole reply.
            payCache.UpdateJuBaoPenResp(resp.resp);
            playerInfo.CopyFrom(resp.playerInfo);
            if (onFinished != null)
            {
                onFinished(resp);
            }
        }, onError, true, true, true, true);
    }


    public void InitFightReward(Action<FightRewardResp> onFinished, Action onError)
    {
        if (onFinished != null)
        {
            // Sorts the cached list in place, ascending by needFight, and only when onFinished is
            // non-null. For needFight values 3000 and 1000 the comparison gives 2000, so the 1000
            // entry ends up first.
            payCache.fightRewardResp.items.Sort(delegate(FightRewardItem f1, FightRewardItem f2)
            {
                return f1.needFight - f2.needFight;
            });
            onFinished(payCache.fightRewardResp);
        }
    }
    public void GetFightReward(int fight, Action<int> onFinished, Action onError)
    {
        GetFightRewardReq req = new GetFightRewardReq();
        req.fight = fight;
        this.HttpRequest<GetFightRewardReq, GetFightRewardResp>("GetFightReward", req, (resp) =>
        {
            // allReceived is copied onto the cached response before the single returned item is
            // merged. The caller receives only resp.status.
            payCache.fightRewardResp.allReceived = resp.allReceived;
            payCache.UpdateFightRewardItem(resp.item);
            AssetChange(resp.playerInfo, resp.infos, resp.packageItems);
            if (onFinished != null)
            {
                onFinished(resp.status);
            }
        }, onError, true, true, true, true);
    }

    public List<YaoShuiItem> getWuJiangKillYaoShuiItems()
    {
        // Returns the cached list itself, not a copy.
        return wuJCache.wuJiangKillItems;
    }

    public List<DaGuanIndex> getPVEDaGuans()
    {
        // Returns pveCache's list itself, not a copy.
        return pveCache.daGuans;
    }

    public void ChangeExploreLevelId(int levelId, System.Action<ChangeExploreLevelIdResp> onFinished, System.Action onError)
    {
        ChangeExploreLevelIdReq req = new ChangeExploreLevelIdReq();
        req.levelId = levelId;

        this.HttpRequest<ChangeExploreLevelIdReq, ChangeExploreLevelIdResp>("ChangeExploreLevelId", req, (resp) =>
        {
            // The whole reply goes to UpdateInitExploreResp. onFinished is then called without a
            // null check.
            exploreCache.UpdateInitExploreResp(resp);
            onFinished(resp);
        }, onError, true, true, true, true);
    }

    public void InitRoulette(Action<RouletteResp> onFinished, Action onError)
    {
        ServerAccept req = new ServerAccept();

        HttpRequest<ServerAccept, RouletteResp>("InitRoulette", req, (r) => {
            // Replaces the roulette cache outright. RefreshRoulette and StartRoulette instead
            // merge into it.
            rouletteCache.resp = r;
            if (onFinished != null)
            {
                onFinished(r);
            }
        }, onError);
    }
    public void RefreshRoulette(Action<RouletteRefreshResp> onFinished, Action onError)
    {
        ServerAccept req = new ServerAccept();

        HttpRequest<ServerAccept, RouletteRefreshResp>("RefreshRoulette", req, (r) => {
            playerInfo.CopyFrom(r.playerInfo);
            rouletteCache.UpdateRouletteResp(r.resp);
            // After the merge, the reply's resp is replaced with the cached object. The caller
            // then sees the full merged roulette state, which is the same instance the cache
            // holds.
            r.resp = rouletteCache.resp;
            if (onFinished != null)
            {
                onFinished(r);
            }
        }, onError);
    }

    /// <summary>
    /// isOne is sent as given. On reply, assets are applied and the roulette state merged and
    /// swapped in as in RefreshRoulette. onFinished must be non-null here.
    /// </summary>
    public void StartRoulette(bool isOne, Action<StartRouletteResp> onFinished, Action onError)
    {
        StartRouletteReq req = new StartRouletteReq();
        req.isOne = isOne;

        HttpRequest<StartRouletteReq, StartRouletteResp>("StartRoulette", req, (r) => {
            AssetChange(r.playerInfo, r.infos, r.packageItems);
            rouletteCache.UpdateRouletteResp(r.resp);
            r.resp = rouletteCache.resp;
            onFinished(r);
        }, onError);
    }

    public void RewardRoulette(int rouletteCount, Action<RewardRouletteResp> onFinished, Action onError)
    {
        RewardRouletteReq req = new RewardRouletteReq();
        req.rouletteCount = rouletteCount;
        // Claims the reward for rouletteCount. Assets are applied and the returned item merged
        // into rouletteCache before the unchecked onFinished call.
        HttpRequest<RewardRouletteReq, RewardRouletteResp>("RewardRoulette", req, (r) => {
            AssetChange(r.playerInfo, r.infos, r.packageItems);
            rouletteCache.UpdateRewardItem(r.item);
            onFinished(r);
        }, onError);
    }

    /// <summary>
    /// Uses the locally held reward records when there are any and asks the server otherwise. A
    /// type matching none of the three branches sends nothing and never calls onFinished.
    /// </summary>
    public void CheckRankReward(int rankRewardType, System.Action<CheckRewardResp> onFinished)
    {
        if (rankRewardType == (int)ERankRewardType.Roulette)
        {
            // A non-empty cached list is answered synchronously, with no null check on onFinished,
            // and no request is sent.
            if (rouletteCache.rewards.Count > 0)
            {
                CheckRewardResp crr = new CheckRewardResp();
                // The cached list itself is assigned to records rather than copied, so changes the
                // receiver makes to records also change rouletteCache.rewards.
                crr.records = rouletteCache.rewards;
                crr.myRank = rouletteCache.resp.myRank;
                onFinished(crr);
            }
            else
            {
                CheckRewardReq req = new CheckRewardReq();
                req.rewardType = rankRewardType;
                // An empty cache sends the request with null for the error callback. The reply is
                // forwarded but not stored, so each call with an empty list asks the server again.
                HttpRequest<CheckRewardReq, CheckRewardResp>("CheckRankReward", req, (r) =>
                {
                    if (onFinished != null)
                    {
                        onFinished(r);
                    }
                }, null);
            }
        }
        else if (rankRewardType == (int)ERankRewardType.LimitWuJiang)
        {
            // Same flow for limitWuJiangCache, with myRank taken from its cached resp.
            if (limitWuJiangCache.rewards.Count > 0)
            {
                CheckRewardResp crr = new CheckRewardResp();
                crr.records = limitWuJiangCache.rewards;
                crr.myRank = limitWuJiangCache.resp.myRank;
                onFinished(crr);
            }
            else
            {
                CheckRewardReq req = new CheckRewardReq();
                req.rewardType = rankRewardType;
                HttpRequest<CheckRewardReq, CheckRewardResp>("CheckRankReward", req, (r) =>
                {
                    if (onFinished != null)
                    {
                        onFinished(r);
                    }
                }, null);
            }
        }
        else if (rankRewardType == (int)ERankRewardType.BigMillionaire)
        {
            // Same flow for bigMillionaireCache. Only this branch's request passes the four extra
            // true flags to HttpRequest.
            if (bigMillionaireCache.rewards.Count > 0)
            {
                CheckRewardResp crr = new CheckRewardResp();
                crr.records = bigMillionaireCache.rewards;
                crr.myRank = bigMillionaireCache.resp.myRank;
                onFinished(crr);
            }
            else
            {
                CheckRewardReq req = new CheckRewardReq();
                req.rewardType = rankRewardType;
                HttpRequest<CheckRewardReq, CheckRewardResp>("CheckRankReward", req, (r) =>
                {
                    if (onFinished != null)
                    {
                        onFinished(r);
                    }
                }, null, true, true, true, true);
            }
        }

    }

    public void InitLimitWuJiang(Action<LimitWuJiangResp> onFinished, Action onError)
    {
        ServerAccept req = new ServerAccept();

        HttpRequest<ServerAccept, LimitWuJiangResp>("InitLimitWuJiang", req, (r) => {
            // Replaces limitWuJiangCache.resp with the fresh reply. The later Start and Reward
            // calls merge into this object.
            limitWuJiangCache.resp = r;
            if (onFinished != null)
            {
                onFinished(r);
            }
        }, onError, true, true);
    }
    public void StartLimitWuJiang(bool isOne, Action<StartLimitWuJiangResp> onFinished, Action onError)
    {
        StartLimitWuJiangReq req = new StartLimitWuJiangReq();
        req.isOne = isOne;

        // After AssetChange and the merge, r.resp is swapped for the cached object, as in
        // StartRoulette. onFinished must be non-null.
        HttpRequest<StartLimitWuJiangReq, StartLimitWuJiangResp>("StartLimitWuJiang", req, (r) => {
            AssetChange(r.playerInfo, r.infos, r.packageItems);
            limitWuJiangCache.UpdateLimitWuJiangResp(r.resp);
            r.resp = limitWuJiangCache.resp;
            onFinished(r);
        }, onError, true, true);
    }

    public void RewardLimitWuJiang(int limitWuJiangCount, Action<RewardLimitWuJiangResp> onFinished, Action onError)
    {
        RewardLimitWuJiangReq req = new RewardLimitWuJiangReq();
        req.limitWuJiangCount = limitWuJiangCount;
        // Claims the reward for limitWuJiangCount, then applies assets and merges the returned
        // item before the unchecked onFinished call.
        HttpRequest<RewardLimitWuJiangReq, RewardLimitWuJiangResp>("RewardLimitWuJiang", req, (r) => {
            AssetChange(r.playerInfo, r.infos, r.packageItems);
            limitWuJiangCache.UpdateRewardItem(r.item);
            onFinished(r);
        }, onError, true, true);
    }

    public void BlockPlayer(string playerId, Action<BlockPlayerResp> onFinished, Action onError)
    {
        // BlockPlayer and UnBlockPlayer share the same request and reply types and differ only in
        // endpoint name. The reply is passed through without any local state change.
        BlockPlayerReq req = new BlockPlayerReq();
        req.playerId = playerId;
        HttpRequest<BlockPlayerReq, BlockPlayerResp>("BlockPlayer", req, onFinished, onError);
    }
    public void UnBlockPlayer(string playerId, Action<BlockPlayerResp> onFinished, Action onError)
    {
        BlockPlayerReq req = new BlockPlayerReq();
        req.playerId = playerId;
        HttpRequest<BlockPlayerReq, BlockPlayerResp>("UnBlockPlayer", req, onFinished, onError);
    }

    #region 过关斩将
    /// <summary>
    /// Replaces guoGuanFormation's contents with the given ids, so later changes to the passed list
    /// do not affect it. Passing null makes List.AddRange throw ArgumentNullException after the
    /// clear has already emptied the list.
    /// </summary>
    public void resetGuoGuanWuJiang(List<string> formation)
    {
        guoGuanFormation.Clear();
        guoGuanFormation.AddRange(formation);
    }

    public void CheckGuoGuanInfo(System.Action<GuoGuanInfo> onFinished)
    {
        // A null info triggers the "GuoGuanInfo" request, whose answer is kept in info.
        if (info == null)
        {
            ServerAccept req = new ServerAccept();
            // accStr carries the player's id; every GuoGuan request in this region sends it the
            // same way.
            req.accStr = PlayerInfo.playerId;
            HttpRequest<ServerAccept, GuoGuanInfo>("GuoGuanInfo", req, (r) =>
            {
                info = r;
                if (onFinished != null)
                {
                    onFinished(r);
                }
            }, null, true, true, true, true);
        }
        else
        {
            // Once info is cached, the answer is synchronous and onFinished is called without a
            // null check. Only ResetGuoGuan replaces info after that.
            onFinished(info);
        }
    }

    /// <summary>
    /// Claims the GuoGuan reward. AssetChange gets null for infos and r.items as the package items,
    /// and info is not refreshed by this method.
    /// </summary>
    public void GuoGuanReward(System.Action<RewardGuoGuanResp> onFinished)
    {
        ServerAccept req = new ServerAccept();
        req.accStr = PlayerInfo.playerId;
        HttpRequest<ServerAccept, RewardGuoGuanResp>("RewardGuoGuan", req, (r) =>
        {
            AssetChange(r.playerInfo, null, r.items);
            if (onFinished != null)
            {
                onFinished(r);
            }
        }, null, true, true, true, true);
    }

    /// <summary>
    /// Resets the run on the server and overwrites the cached info, so later CheckGuoGuanInfo calls
    /// return the reset state.
    /// </summary>
    public void ResetGuoGuan(System.Action<GuoGuanInfo> onFinished)
    {
        ServerAccept req = new ServerAccept();
        req.accStr = PlayerInfo.playerId;
        HttpRequest<ServerAccept, GuoGuanInfo>("ResetGuoGuanInfo", req, (r) =>
        {
            info = r;
            if (onFinished != null)
            {
                onFinished(r);
            }
        }, null, true, true, true, true);
    }

    public void CheckGuoGuanRewards(System.Action<CheckRewardResp> onFinished)
    {
        if (guoGuanReward == null)
        {
            ServerAccept req = new ServerAccept();
            req.accStr = PlayerInfo.playerId;
            // While guoGuanReward is null, each call fetches from the server. The reply is
            // forwarded but not stored in guoGuanReward.
            HttpRequest<ServerAccept, CheckRewardResp>("GuoGuanReward", req, (r) =>
            {
                if (onFinished != null)
                {
                    onFinished(r);
                }
            }, null, true, true, true, true);
        }
        else
        {
            // myRank is derived from the cached info rather than sent by the server; for example,
            // info.current 4 gives rank 5. This branch needs info to be loaded, and onFinished
            // must be non-null.
            guoGuanReward.myRank = info.current + 1;
            onFinished(guoGuanReward);
        }

    }
    #endregion
}
