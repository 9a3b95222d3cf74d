/*
 * Turns game actions into server calls and folds each reply into the shared caches before the
 * caller hears back. Nearly every method builds its URL with ExtendUrl, serializes a small body
 * with LitJson or a hand-built string, and hands InvokeString a success handler plus an error
 * handler that only forwards to onError. Main clears and rebuilds every cache from one large reply
 * and restarts the RefreshTime order-check loop, while the other methods patch parts of that state
 * in place. Within each handler the updates run in the order written, so callbacks always see
 * caches already refreshed.
 */
using System;
using Pathfinding.Serialization.JsonFx;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Singleton gateway that sends player actions to the game server and applies each JSON reply to
/// the local caches before calling the caller's callback.
/// </summary>
public sealed class HttpWrapper : SingletonBehaviour<HttpWrapper>
{
	/// <summary>
	/// Returns at once: the save runs later as a coroutine, and the caller is never told whether it
	/// succeeded or what the server sent back.
	/// </summary>
	public void RequestGuideStepFinished(GuideListPB list)
	{
	    StartCoroutine(SaveGuideData(list));
	}

	/// <summary>
	/// Being an iterator, calling this without StartCoroutine does nothing; its body only runs as
	/// Unity steps the coroutine frame by frame.
	/// </summary>
	public IEnumerator SaveGuideData(GuideListPB list)
	{
	    // Waits one frame first so a request started from the guide step's own callback does not
	    // run in the same frame, then waits while isRequiring is set so this save never overlaps
	    // another request in flight.
	    yield return null;
	    while (this.isRequiring)
	    {
	        yield return null;
	    }
	    // Unlike the JSON methods below, this goes through the generic Request with the endpoint
	    // name "GuideStepFinished" and GuideStepFinishResp as the reply type; on an error the
	    // callback leaves every cache as it was.
	    SingletonBehaviour<HttpBehaviour>.instance.Request<GuideListPB, GuideStepFinishResp>("GuideStepFinished", list, (string error, GuideStepFinishResp resp) =>
	    {
	        if (error == null)
	        {
	            this.wuJCache.UpdatePackageItems(resp.packageItems);
	            this.wuJCache.UpdateWuJiangs(resp.wuJiangs);
	            // Package items and heroes are applied on every success, but playerInfo only when
	            // the reply includes one, so a reply without it keeps the current player data.
	            if (resp.playerInfo != null)
	            {
	                this.playerInfo.CopyFrom(resp.playerInfo);
	            }
	        }
        }, true, true, false, false, false, false);
	}

	/// <summary>
	/// Started and stopped only through the string name "RefreshTime", which is why Main can stop
	/// it with StopCoroutine before rebuilding the caches and UpdateTime and Main can start it
	/// again.
	/// </summary>
	private IEnumerator RefreshTime()
	{
	    // The loop has no exit condition; it runs until StopCoroutine("RefreshTime") is called or
	    // the behaviour is disabled or destroyed.
	    for (;;)
	    {
	        // Each round checks orders at once and then waits, so the first check runs as soon as
	        // the coroutine starts.
	        this.CheckOrder(null);
	        // lastCheckTime and checkWaitTime are fields rather than locals, so every running copy
	        // of this loop reads and writes the same pair of values.
	        this.lastCheckTime = 0f;
	        while (this.lastCheckTime < this.checkWaitTime)
	        {
	            // Counting Time.deltaTime across frames means the wait stretches if the game is
	            // paused or time is scaled.
	            this.lastCheckTime += Time.deltaTime;
	            yield return null;
	        }
	        if (this.checkWaitTime < maxCheckWaitTime)
	        {
	            // The wait between order checks grows by 30 seconds each round until it reaches
	            // maxCheckWaitTime. For example, starting at 30 it becomes 60, then 90, and so on.
	            // Once it reaches or passes the cap it is pinned to the cap, so an overshoot is
	            // trimmed back to the limit.
	            this.checkWaitTime += 30f;
	        }
	        else
	        {
	            this.checkWaitTime = maxCheckWaitTime;
	        }
	    }
	}

	/// <summary>
	/// Reads cached state only; it sends no request and changes nothing.
	/// </summary>
	public GoalTask findFinishedGoalTask()
	{
	    if (info != null)
	    {
	        // This returns the first goal task whose rate has reached 1 or more, or null when
	        // there is none.
	        return info.goalTasks.Find(p => p.getRate() >= 1);
	    }
	    return null;
	}

	public FightRewardItem findFinishedFightReward()
	{
	    // topFight is read before payCache.resp is checked, so playerInfo must be set even when
	    // this returns null. Example: topFight 5000 matches an unreceived item with needFight 4000
	    // and leaveCount 1, but not one with leaveCount 0 or needFight 6000.
	    var topFight = playerInfo.topFight;
	    if (payCache.resp != null)
	    {
	        // A reward qualifies only when it is not yet received, the player's top fight has
	        // reached its needFight value, and at least one count is left.
	        return payCache.resp.fightRewards.Find(item=> !item.received && ((topFight >= item.needFight) && (item.leaveCount > 0)));
        }
	    return null;
	}

	/// <summary>
	/// The body is built by hand as {"t":&lt;t&gt;}, so t 3 sends {"t":3}. The reply is a
	/// LookForRespExt wrapper whose pieces refresh lookForInit, playerInfo, heroes, package items
	/// and totalGoldLookForCount; only the inner resp reaches onFinished, after all of those caches
	/// are current.
	/// </summary>
	public void LookFor(int t, System.Action onError, Action<LookForResp> onFinished)
	{
	    var url = this.ExtendUrl("LookFor");
	    var s = "{\"t\":" + t + "}";
	    // The success handler gets the raw reply text; the failure delegate takes no arguments, so
	    // callers learn only that the call failed, never why.
	    SingletonBehaviour<HttpBehaviour>.instance.InvokeString(url, "json", s, true, false, (string str) =>
	    {
	        // If LitJson cannot map the text, ToObject throws here and none of the cache updates
	        // after it run, nor does onFinished.
	        LookForRespExt lookforrespext = LitJson.JsonMapper.ToObject<LookForRespExt>(str);
	        this.lookForInit.CopyFrom(lookforrespext.initResp);
	        this.playerInfo.CopyFrom(lookforrespext.playerInfo);
	        this.wuJCache.UpdateWuJiangs(lookforrespext.infos);
	        this.wuJCache.UpdatePackageItems(lookforrespext.packageItems);
	        this.payCache.UpdateLookForCount(lookforrespext.totalGoldLookForCount);
	        if (onFinished != null)
	        {
	            onFinished(lookforrespext.resp);
	        }
	    }, delegate
	    {
	        if (onError != null)
	        {
	            onError();
	        }
	    });
	}

	/// <summary>
	/// Same shape as LookFor with the hunt type sent as t, but onFinished gets the whole
	/// HuntSoulResp rather than an inner part of it.
	/// </summary>
	public void HuntSoul(int type, System.Action onError, Action<HuntSoulResp> onFinished)
	{
	    var url = this.ExtendUrl("HuntSoul");
	    string s = "{\"t\":" + type + "}";
	    SingletonBehaviour<HttpBehaviour>.instance.InvokeString(url, "json", s, true, false, (string str) =>
	    {
	        HuntSoulResp huntSoulResp = LitJson.JsonMapper.ToObject<HuntSoulResp>(str);
	        this.playerInfo.CopyFrom(huntSoulResp.playerInfo);
	        // Only the souls listed in addFightSouls are passed to fightSoulCache, after
	        // playerInfo and huntSoulInit have been refreshed from the same reply.
	        this.huntSoulInit.CopyFrom(huntSoulResp.resp);
	        this.fightSoulCache.UpdateFightSouls(huntSoulResp.addFightSouls);
	        this.payCache.UpdateHuntSoulCount(huntSoulResp.todayHuntSoulCount);
	        if (onFinished != null)
	        {
	            onFinished(huntSoulResp);
	        }
	    }, delegate
	    {
	        if (onError != null)
	        {
	            onError();
	        }
	    });
	}

	public void UpdateTime(System.Action onError, Action onFinished)
	{
	    var url = this.ExtendUrl("UpdateTime");
	    // Sends no body at all; each successful call ends by starting the RefreshTime loop again.
	    SingletonBehaviour<HttpBehaviour>.instance.InvokeString(url, "json", null, true, false, delegate(string str)
	    {
	        LoadTimeResp TResp = LitJson.JsonMapper.ToObject<LoadTimeResp>(str);
	        // Time info is applied before onFinished, and onFinished runs before StartCoroutine;
	        // because StartCoroutine runs RefreshTime up to its first yield at once, the first
	        // CheckOrder happens right after the callback returns.
	        this.UpdateTimeInfo(TResp);
	        if (onFinished != null)
	        {
	            onFinished();
	        }
	        // This starts a second RefreshTime loop without stopping any one already running. Main
	        // stops the loop by name before it starts it again.
	        base.StartCoroutine("RefreshTime");
	    }, delegate
	    {
	        if (onError != null)
	        {
	            onError();
	        }
	    });
	}

	/// <summary>
	/// Full reload of the player's state from one reply with no request body. onFinished receives a
	/// MainPBResponse built locally from playerInfo and the formation after every cache has been
	/// refilled.
	/// </summary>
	public void Main(System.Action onError, Action<MainPBResponse> onFinished)
	{
	    string url = this.ExtendUrl("Main");
	    // isInited stays false from the moment the request is sent until the whole reply has been
	    // applied. If the request fails, it stays false.
	    this.isInited = false;
	    SingletonBehaviour<HttpBehaviour>.instance.InvokeString(url, "json", null, true, false, delegate(string str)
	    {
	        // Parsing happens before StopCoroutine and Clear, so a reply LitJson cannot map throws
	        // here and leaves the old caches and the running refresh loop untouched.
	        MainPBRespExt mainPBRespExt = LitJson.JsonMapper.ToObject<MainPBRespExt>(str);
	        // The refresh loop is stopped before Clear and the cache rebuild below, so CheckOrder
	        // never runs against half-filled caches. It is restarted only after isInited is set to
	        // true.
	        base.StopCoroutine("RefreshTime");
	        this.Clear();
	        ///主PB信息解析
	        this.playerInfo.CopyFrom(mainPBRespExt.resp.playerInfo);
	        this.wuJCache.UpdateFormation(mainPBRespExt.resp.formation);
	        this.wuJCache.UpdateWuJiangs(mainPBRespExt.wuJiangs);
	        this.wuJCache.UpdatePackageItems(mainPBRespExt.packageItems);
	        this.wuJCache.UpdateWuJiangDetails(mainPBRespExt.wuJiangDetails);
	        this.wuJCache.UpdateLieZhuanItems(mainPBRespExt.lieZhuans);
	        this.wuJCache.updateLegionTechInfos(mainPBRespExt.legionInfos);
	        // daGuans takes the reply's list object itself and the two indexes below are plain
	        // assignments, while the chapter details are merged through UpdateDaGuanDetails.
	        this.pveCache.daGuans = mainPBRespExt.pveDaGuanIndex;
	        this.pveCache.UpdateDaGuanDetails(mainPBRespExt.pveDaGuanDetails);
	        this.pveCache.currentDaGuanIndex = mainPBRespExt.currentDaGuanID;
	        this.pveCache.currentXiaoGuanIndex = mainPBRespExt.currentXiaoGuanID;
	        this.wuJCache.UpdateStoreRefreshItems(mainPBRespExt.storeRefreshItems);
	        this.wuJCache.UpdateYaoShuis(mainPBRespExt.yaoShuis);
	        this.wuJCache.UpdateWuJiangKillItems(mainPBRespExt.wuJiangKillItems);
	        this.payCache.UpdateGifts(mainPBRespExt.gifts);
	        this.payCache.UpdatePayGiftResp(mainPBRespExt.payGiftResp);
	        this.payCache.UpdateLookForGiftResp(mainPBRespExt.lookForGiftResp);
	        this.payCache.UpdateHuntSoulGiftResp(mainPBRespExt.huntSoulGiftResp);
	        this.payCache.UpdatePayDayGiftResp(mainPBRespExt.payDayGiftResp);
	        this.payCache.UpdateDailyPayGiftResp(mainPBRespExt.dailyPayGiftResp);
	        this.payCache.UpdateSpendGoldGiftResp(mainPBRespExt.spendGoldGiftResp);
	        this.payCache.UpdateOnlineGiftResp(mainPBRespExt.onlineGiftResp);
	        this.payCache.UpdateBuyPower(mainPBRespExt.buyPower);
	        this.payCache.UpdateBuySilver(mainPBRespExt.buySilver);
	        this.payCache.UpdateFirstPayGift(mainPBRespExt.firstPayGift);
	        this.payCache.UpdateMonthCard(mainPBRespExt.monthCard);
	        this.payCache.UpdateLifeTimeCard(mainPBRespExt.lifeTimeCardResp);
	        this.payCache.UpdateVIPGiftResp(mainPBRespExt.vipGiftResp);
	        this.payCache.UpdateVIPLevelGiftResp(mainPBRespExt.vipLevelGiftResp);
	        this.payCache.UpdateGrowthFunds(mainPBRespExt.growthFundResps);
	        this.pvpCache.UpdatePvpInfo(mainPBRespExt.pvpInfo);
	        this.pvpCache.AddRewardRecords(mainPBRespExt.rewards);
	        this.payCache.UpdateLevelGiftResp(mainPBRespExt.levelGiftResp);
	        this.payCache.UpdateLoginGiftResp(mainPBRespExt.loginGiftResp);
	        this.payCache.UpdateCaiShenResp(mainPBRespExt.caiShenResp);
	        this.payCache.UpdateFightRewardResp(mainPBRespExt.fightRewardResp);
	        this.lookForInit.CopyFrom(mainPBRespExt.lookForInit);
	        this.huntSoulInit.CopyFrom(mainPBRespExt.huntSoulInitResp);
	        this.freePowerInit.CopyFrom(mainPBRespExt.freePowerResp);
	        // mails.mails here and tongTianInitResp.info below dereference nested objects, so a
	        // reply without them throws partway through the rebuild, after Clear, leaving isInited
	        // false and RefreshTime stopped.
	        this.mailCache.UpdateMails(mainPBRespExt.mails.mails);
	        // sysInfo and refreshTime are replaced outright with the reply's values rather than
	        // merged into what was held.
	        this.sysInfo = mainPBRespExt.sysInfo;
	        this.refreshTime = mainPBRespExt.refreshTime;
            this.alwaysAttackCache.UpdateAlwaysAttackInfo(mainPBRespExt.alwaysAttackInfo);
            this.alwaysAttackCache.AddDaGuans(mainPBRespExt.alwaysAttackDaGuans);
            this.alwaysAttackCache.UpdateAlwaysAttackWuJiangs(mainPBRespExt.alwaysAttackWuJiangs);
            this.signCache.UpdateSignInitResp(mainPBRespExt.signInitResp);
            this.hengsaoCache.UpdateAll(mainPBRespExt.hengSaoInitPb);
            this.qunxiongCache.UpdateAll(mainPBRespExt.qunxiong);
            this.moWangCache.UpdateMoWangResp(mainPBRespExt.mowang);
            this.moWangCache.AddRewardRecords(mainPBRespExt.mowangRewards);
            this.xianRenCache.UpdateXianRenResp(mainPBRespExt.xianren);
            this.fightSoulCache.UpdateFightSouls(mainPBRespExt.fightSouls);
            this.huBaoCache.UpdateInitHuBaoResp(mainPBRespExt.initHuBaoResp);
            this.tongTianCache.UpdateTongTianInfo(mainPBRespExt.tongTianInitResp.info);
            this.tongTianCache.UpdateFloorItems(mainPBRespExt.tongTianInitResp.floorItems);
            this.wangZheCache.UpdateInfo(mainPBRespExt.wangZheInfo);
            // These display flags and the secret store settings that follow are copied as plain
            // values from the reply, with no checks.
            this.ShowGoalTask = mainPBRespExt.showGoalTask;
	        this.ShowGiftCode = mainPBRespExt.showGiftCode;
	        // Setting info to null makes findFinishedGoalTask return null until info is filled in
	        // again.
	        this.info = null;
	        // An empty or missing activity list keeps the lists already held, since Clear is not
	        // shown to reset them.
	        if (mainPBRespExt.weekActivities != null && mainPBRespExt.weekActivities.Count > 0)
	        {
	            this.weekActivities = mainPBRespExt.weekActivities;
	        }
	        if (mainPBRespExt.newActivities != null && mainPBRespExt.newActivities.Count > 0)
	        {
	            this.newActivities = mainPBRespExt.newActivities;
	        }
	        this.ShowMainHuoDong = mainPBRespExt.showMainHuoDong;
	        this.ShowMainWuJiang = mainPBRespExt.showMainWuJiang;
	        this.ShowMainWuJiangType = mainPBRespExt.showMainWuJiangType;
            this.ShowMainWuJiangName = mainPBRespExt.showMainWuJiangName;
            this.SecretStoreMoneyId = mainPBRespExt.secretStoreMoneyId;
            this.SecretStoreMoneyIcon = mainPBRespExt.secretStoreMoneyIcon;
            this.secretStoreStartTime = mainPBRespExt.secretStoreStartTime;
            this.secretStoreEndTime = mainPBRespExt.secretStoreEndTime;
            this.NextPassRewardLevelId = mainPBRespExt.nextPassRewardLevelId;
            // Copied in only when present; without it, limitBossResp keeps whatever it already
            // held.
            if (mainPBRespExt.limitBossResp != null)
                this.limitBossResp.CopyFrom(mainPBRespExt.limitBossResp);
	        this.showBuyGift = mainPBRespExt.showBuyGift;
	        // The recovery timers are only set when the value is below its cap. When it is full,
	        // the old timer value is left as it was.
	        if (this.playerInfo.power < this.playerInfo.maxPower)
	        {
	            // This timer comes from the static reconvertime and the rob timer below from
	            // robrecovertime, not from this reply, while the skill timer uses
	            // skillNumRecoverTime from the playerInfo copied above.
	            this.nextPowerTime = HttpWrapper.reconvertime;
	        }
	        // This dereferences huBaoCache.resp, so it relies on UpdateInitHuBaoResp above having
	        // left resp non-null.
	        if (this.huBaoCache.resp.robPower < this.huBaoCache.resp.maxRobPower)
	        {
	            this.nextRobPowerTime = HttpWrapper.robrecovertime;
	        }
	        if (this.playerInfo.skillNum < this.playerInfo.maxSkillNum)
	        {
	            this.nextSkillNumTime = this.playerInfo.skillNumRecoverTime;
            }
            this.ServerTime = mainPBRespExt.serverTime;
            this.ServerTimeFormat = mainPBRespExt.serverTimeFromat;
	        // IsPlatformPay is written onto the GenSDKHelper singleton rather than kept on this
	        // object.
	        SingletonBehaviour<GenSDKHelper>.instance.IsPlatformPay = mainPBRespExt.isPlatformPay;
	        // Callers get the live playerInfo and formation objects, not copies, so later replies
	        // that change them will show through.
	        MainPBResponse arg = new MainPBResponse();
	        arg.playerInfo = this.playerInfo;
	        arg.formation = this.wuJCache.formation;
	        this.isInited = true;
	        this.reStart = false;
	        base.StartCoroutine("RefreshTime");
	        // StartCoroutine runs RefreshTime's first CheckOrder immediately, so that check
	        // happens with the rebuilt caches and before onFinished is called.
	        if (onFinished != null)
	        {
	            onFinished(arg);
	        }
	    }, delegate
	    {
	        if (onError != null)
	        {
	            onError();
	        }
	    });
	}


	/// <summary>
	/// Wraps Main: failures go straight to onError, and isEnteredGame and the order loop are only
	/// touched after Main has rebuilt the caches.
	/// </summary>
	public void EnterGame(System.Action onError, Action<MainPBResponse> onFinished)
	{
	    // The error delegate only null-checks and forwards, so every failure Main reports reaches
	    // onError unchanged.
	    this.Main(delegate()
		{
			if (onError != null)
			{
				onError();
			}
		}, delegate(MainPBResponse resp)
	    {
	        isEnteredGame = true;
	        // The order-check loop is started only once per instance, even if EnterGame runs again
	        // after a reconnect.
	        if (!isStartCheckOrder)
	        {
	            isStartCheckOrder = true;
	            HttpWrapper.instance.StartCoroutine("CheckOrderLoop");
	        }
	        if (onFinished != null)
	        {
	            onFinished(resp);
	        }
	    });
	}

	public void SummonWuJiang(int type, int times, System.Action onError, Action<WuJiangInitResp> onFinished)
	{
	    var url = this.ExtendUrl("SummonWuJiang");
	    YaoShui.YaoShuiType yaoShuiType = YaoShui.YaoShuiType.Silver;
	    if (type != 1)
	    {
	        // Type 1 maps to Silver, type 2 to MyLove, and any other value, including 0 or a
	        // negative number, maps to YuanBao.
	        yaoShuiType = ((type != 2) ? YaoShui.YaoShuiType.YuanBao : YaoShui.YaoShuiType.MyLove);
	    }
	    // The doubled braces are format escapes, so for example type 2 with 10 times produces
	    // {"t":<MyLove value>,"times":10}.
	    var s = string.Format("{{\"t\":{0},\"times\":{1}}}", (int) yaoShuiType, times);
	    SingletonBehaviour<HttpBehaviour>.instance.InvokeString(url, "json", s, true, false, (string str) =>
	    {
	        WuJiangInitRespExt roo = LitJson.JsonMapper.ToObject<WuJiangInitRespExt>(str);
	        // The yaoshuis update runs on every success, even when onFinished is null; everything
	        // below, including the detail update and Sort, runs only when a callback was given.
	        this.wuJCache.UpdateYaoShuis(roo.resp.yaoshuis);
	        if (onFinished != null)
	        {
	            WuJiang wuJiang = null;
	            string wuJName = roo.resp.name;
	            // A reply without a name skips the lookup entirely, so detail stays unset and only
	            // yaoshuis and wujiangs are filled in the result.
	            if (wuJName != null)
	            {
	                WuJiangBase wuJiangBase = roo.infos.Find(p => p.name == wuJName);
	                // A partner hero is built from the reply's own infos list. Any other hero is
	                // looked up in the local cache, so if it is not cached, detail is left unset.
	                if (wuJiangBase != null && IsPartner(wuJiangBase))
	                {
	                    wuJiang = new WuJiang();
	                    wuJiang.summonRefresh(wuJiangBase);
	                }
	                else
	                {
	                    var wuj = this.wuJCache.FindWuJiangInfo(wuJName);
	                    if (wuj != null)
	                    {
	                        wuJiang = new WuJiang();
	                        wuJiang.summonRefresh(wuj);
	                    }
	                }
	            }

	            var resp = new WuJiangInitResp();
	            if (wuJiang != null)
	            {
	                // detail holds the cached object returned by UpdateWuJiangDetail, not the
	                // temporary WuJiang built above.
	                resp.detail = this.wuJCache.UpdateWuJiangDetail(wuJiang);
	            }
	            // yaoshuis and wujiangs in the result come from the caches rather than the reply,
	            // so they already include the update made at the top of this handler.
	            resp.yaoshuis = this.wuJCache.yaoshuis;
	            // The cache is sorted before GetSummonWuJiangs reads it, so the returned list
	            // comes out in sorted order.
	            this.wuJCache.Sort(true);
	            resp.wujiangs = GetSummonWuJiangs();

	            if (onFinished != null)
	                onFinished(resp);
	        }
        }, delegate
	    {
	        if (onError != null)
	        {
	            onError();
	        }
	    });
	}

	/// <summary>
	/// The body is a WuJiangName with only name set, serialized by LitJson. The parsed hero is
	/// swapped for the object UpdateWuJiangDetail returns, so onFinished gets the cache's instance.
	/// </summary>
	public void ViewWuJiang(string name, System.Action onError, Action<WuJiang> onFinished)
	{
	    var url = this.ExtendUrl("ViewWuJiang");
	    var wuJiangName = new WuJiangName();
	    wuJiangName.name = name;
	    var s = LitJson.JsonMapper.ToJson(wuJiangName);
	    SingletonBehaviour<HttpBehaviour>.instance.InvokeString(url, "json", s, true, false, (string str) =>
	    {
	        WuJiang resp = LitJson.JsonMapper.ToObject<WuJiang>(str);
	        resp = this.wuJCache.UpdateWuJiangDetail(resp);

	        if (onFinished != null)
	        {
	            onFinished(resp);
	        }
	    }, delegate
	    {
	        if (onError != null)
	        {
	            onError();
	        }
	    });
	}

	/// <summary>
	/// Sends the whole hero as JSON. Both the hero's detail and its base info are refreshed before
	/// onFinished gets the integer breakupStatus.
	/// </summary>
	public void WuJiangBreakup(WuJiang wuj, System.Action onError, Action<int> onFinished)
	{
	    var url = this.ExtendUrl("WuJiangBreakup");
	    var s = LitJson.JsonMapper.ToJson(wuj);
	    SingletonBehaviour<HttpBehaviour>.instance.InvokeString(url, "json", s, true, false, (string str) =>
	    {
	        WuJiangBreakupResp resp = LitJson.JsonMapper.ToObject<WuJiangBreakupResp>(str);
	        this.wuJCache.UpdateWuJiangDetail(resp.detail);
	        this.wuJCache.UpdateWuJiangInfo(resp.wuJiangBase);

	        if (onFinished != null)
	        {
	            onFinished(resp.breakupStatus);
	        }
	    }, delegate
	    {
	        if (onError != null)
	        {
	            onError();
	        }
	    });
	}

	/// <summary>
	/// Unlike WuJiangBreakup, the hero is wrapped in a WuJiangLevelupReq. The reply refreshes the
	/// hero and the single item in resp.yaoshui, then passes resp.status on.
	/// </summary>
	public void WuJiangLevelup(WuJiang wuj, System.Action onError, Action<int> onFinished)
	{
	    var url = this.ExtendUrl("WuJiangLevelup");
	    var wuJiangLevelupReq = new WuJiangLevelupReq();
	    wuJiangLevelupReq.wujiang = wuj;
	    var s = LitJson.JsonMapper.ToJson(wuJiangLevelupReq);
	    SingletonBehaviour<HttpBehaviour>.instance.InvokeString(url, "json", s, true, false, (string str) =>
	    {
	        WuJiangLevelupResp resp = LitJson.JsonMapper.ToObject<WuJiangLevelupResp>(str);
	        this.wuJCache.UpdateWuJiangDetail(resp.wuJiang);
	        this.wuJCache.UpdatePackageItem(resp.yaoshui);
	        if (onFinished != null)
	        {
	            onFinished(resp.status);
	        }
	    }, delegate
	    {
	        if (onError != null)
	        {
	            onError();
	        }
	    });
	}

    /// <summary>
    /// Sends the same WuJiangLevelupReq body as WuJiangLevelup to a different endpoint; here the
    /// reply carries a list of package items rather than one.
    /// </summary>
    public void WuJiangAutoLevelup(WuJiang wuj, System.Action onError, Action<int> onFinished)
    {
        var url = this.ExtendUrl("WuJiangAutoLevelup");
        var wuJiangLevelupReq = new WuJiangLevelupReq();
        wuJiangLevelupReq.wujiang = wuj;
        var s = LitJson.JsonMapper.ToJson(wuJiangLevelupReq);
        SingletonBehaviour<HttpBehaviour>.instance.InvokeString(url, "json", s, true, false, (string str) =>
        {
            WuJiangAutoLevelupResp resp = LitJson.JsonMapper.ToObject<WuJiangAutoLevelupResp>(str);
            this.wuJCache.UpdateWuJiangDetail(resp.wuJiang);
            this.wuJCache.UpdatePackageItems(resp.items);
            if (onFinished != null)
            {
                onFinished(resp.status);
            }
        }, delegate
        {
            if (onError != null)
            {
                onError();
            }
        });
    }

    /// <summary>
    /// Only the hero detail is refreshed; the whole reply is handed to onFinished, so the caller
    /// reads any other fields from it.
    /// </summary>
    public void UpgradeWuJiangKill(WuJiang wuj, System.Action onError, Action<UpgradeWuJiangKillResp> onFinished)
	{
	    var url = this.ExtendUrl("UpgradeWuJiangKill");
	    string s = LitJson.JsonMapper.ToJson(wuj);
	    SingletonBehaviour<HttpBehaviour>.instance.InvokeString(url, "json", s, true, false, (string str) =>
	    {
	        UpgradeWuJiangKillResp resp = LitJson.JsonMapper.ToObject<UpgradeWuJiangKillResp>(str);
	        this.wuJCache.UpdateWuJiangDetail(resp.wuJiang);
	        if (onFinished != null)
	        {
	            onFinished(resp);
	        }
	    }, delegate
	    {
	        if (onError != null)
	        {
	            onError();
	        }
	    });
	}

	/// <summary>
	/// Refreshes the hero and the one item the reply returns, then reports the integer status.
	/// </summary>
	public void UseWuJiangKillItem(WuJiang wuj, System.Action onError, Action<int> onFinished)
	{
	    var url = this.ExtendUrl("UseWuJiangKillItem");
	    var s = LitJson.JsonMapper.ToJson(wuj);
	    SingletonBehaviour<HttpBehaviour>.instance.InvokeString(url, "json", s, true, false, (string str) =>
	    {
	        UseWuJiangKillItemResp resp = LitJson.JsonMapper.ToObject<UseWuJiangKillItemResp>(str);
	        this.wuJCache.UpdateWuJiangDetail(resp.wuJiang);
	        this.wuJCache.UpdatePackageItem(resp.item);
	        if (onFinished != null)
	        {
	            onFinished(resp.status);
	        }
	    }, delegate
	    {
	        if (onError != null)
	        {
	            onError();
	        }
	    });
	}

	/// <summary>
	/// Two materials, mat1 and mat2, are refreshed one after the other once the hero detail is
	/// applied.
	/// </summary>
	public void EquipBreakup(WuJiang wuj, System.Action onError, Action<int> onFinished)
	{
	    var url = this.ExtendUrl("EquipBreakup");
	    var s = LitJson.JsonMapper.ToJson(wuj);
	    SingletonBehaviour<HttpBehaviour>.instance.InvokeString(url, "json", s, true, false, (string str) =>
	    {
	        EquipBreakupResp resp = LitJson.JsonMapper.ToObject<EquipBreakupResp>(str);
	        this.wuJCache.UpdateWuJiangDetail(resp.wuJiang);
	        this.wuJCache.UpdatePackageItem(resp.mat1);
	        this.wuJCache.UpdatePackageItem(resp.mat2);
	        if (onFinished != null)
	        {
	            onFinished(resp.status);
	        }
	    }, delegate
	    {
	        if (onError != null)
	        {
	            onError();
	        }
	    });
	}

	/// <summary>
	/// The reply's playerInfo is copied over the cached one, so the player values it carries take
	/// effect before onFinished runs.
	/// </summary>
	public void EquipLevelup(WuJiang wuj, System.Action onError, Action<int> onFinished)
	{
	    var url = this.ExtendUrl("EquipLevelup");
	    var s = LitJson.JsonMapper.ToJson(wuj);
	    SingletonBehaviour<HttpBehaviour>.instance.InvokeString(url, "json", s, true, false, (string str) =>
	    {
	        EquipLevelupResp resp = LitJson.JsonMapper.ToObject<EquipLevelupResp>(str);
	        this.wuJCache.UpdateWuJiangDetail(resp.wuJiang);
	        this.playerInfo.CopyFrom(resp.playerInfo);
	        if (onFinished != null)
	        {
	            onFinished(resp.status);
	        }
	    }, delegate
	    {
	        if (onError != null)
	        {
	            onError();
	        }
	    });
	}

	/// <summary>
	/// The reply is an EquipAutoLevelupRespExt wrapper; the hero and playerInfo are applied from it
	/// and only the inner resp goes to onFinished.
	/// </summary>
	public void EquipAutoLevelup(WuJiang wuj, System.Action onError, Action<EquipAutoLevelupResp> onFinished)
	{
	    var url = this.ExtendUrl("EquipAutoLevelup");
	    var s = LitJson.JsonMapper.ToJson(wuj);
	    SingletonBehaviour<HttpBehaviour>.instance.InvokeString(url, "json", s, true, false, (string str) =>
	    {
	        EquipAutoLevelupRespExt resp = LitJson.JsonMapper.ToObject<EquipAutoLevelupRespExt>(str);
	        this.wuJCache.UpdateWuJiangDetail(resp.wuJiang);
	        this.playerInfo.CopyFrom(resp.playerInfo);
	        if (onFinished != null)
	        {
	            onFinished(resp.resp);
	        }
	    }, delegate
	    {
	        if (onError != null)
	        {
	            onError();
	        }
	    });
	}

	public void EquipAutoLevelupAll(WuJiang wuj, System.Action onError, Action<EquipAutoLevelupResp> onFinished)
	{
	    // This uses the same endpoint as EquipAutoLevelup, but sends only the name with isAuto set
	    // instead of the whole hero.
	    var url = this.ExtendUrl("EquipAutoLevelup");
	    var wuJiangName = new WuJiangName();
	    wuJiangName.name = wuj.name;
	    wuJiangName.isAuto = true;
	    var s = LitJson.JsonMapper.ToJson(wuJiangName);
	    SingletonBehaviour<HttpBehaviour>.instance.InvokeString(url, "json", s, true, false, (string str) =>
	    {
	        EquipAutoLevelupRespExt resp = LitJson.JsonMapper.ToObject<EquipAutoLevelupRespExt>(str);
	        this.wuJCache.UpdateWuJiangDetail(resp.wuJiang);
	        this.playerInfo.CopyFrom(resp.playerInfo);
	        if (onFinished != null)
	        {
	            onFinished(resp.resp);
	        }
	    }, delegate
	    {
	        if (onError != null)
	        {
	            onError();
	        }
	    });
	}

	/// <summary>
	/// The material in resp.mat is applied only when present, so a reply without mat leaves package
	/// items unchanged.
	/// </summary>
	public void SkillBreakup(WuJiang wuj, System.Action onError, Action<int> onFinished)
	{
	    var url = this.ExtendUrl("SkillBreakup");
	    var s = LitJson.JsonMapper.ToJson(wuj);
	    SingletonBehaviour<HttpBehaviour>.instance.InvokeString(url, "json", s, true, false, (string str) =>
	    {
	        SkillBreakupResp resp = LitJson.JsonMapper.ToObject<SkillBreakupResp>(str);
	        this.wuJCache.UpdateWuJiangDetail(resp.wuJiang);
	        if (resp.mat != null)
	        {
	            this.wuJCache.UpdatePackageItem(resp.mat);
	        }
	        if (onFinished != null)
	        {
	            onFinished(resp.status);
	        }
	    }, delegate
	    {
	        if (onError != null)
	        {
	            onError();
	        }
	    });
	}

	/// <summary>
	/// Same update order as EquipLevelup: hero detail, then playerInfo, then the integer status.
	/// </summary>
	public void SkillLevelup(WuJiang wuj, System.Action onError, Action<int> onFinished)
	{
	    var url = this.ExtendUrl("SkillLevelup");
	    var s = LitJson.JsonMapper.ToJson(wuj);
	    SingletonBehaviour<HttpBehaviour>.instance.InvokeString(url, "json", s, true, false, (string str) =>
	    {
	        SkillLevelupResp resp = LitJson.JsonMapper.ToObject<SkillLevelupResp>(str);
	        this.wuJCache.UpdateWuJiangDetail(resp.wuJiang);
	        this.playerInfo.CopyFrom(resp.playerInfo);
	        if (onFinished != null)
	        {
	            onFinished(resp.status);
	        }
	    }, delegate
	    {
	        if (onError != null)
	        {
	            onError();
	        }
	    });
	}

    /// <summary>
    /// Sends no body; playerInfo is copied from the reply before onFinished receives the success
    /// flag.
    /// </summary>
    public void ResetSkillNum(System.Action onError, Action<bool> onFinished)
    {
        var url = this.ExtendUrl("ResetSkillNum");
        SingletonBehaviour<HttpBehaviour>.instance.InvokeString(url, "json", null, true, false, (string str) =>
        {
            ResetSkillNumResp resp = LitJson.JsonMapper.ToObject<ResetSkillNumResp>(str);
            this.playerInfo.CopyFrom(resp.playerInfo);
            if (onFinished != null)
            {
                onFinished(resp.success);
            }
        }, delegate
        {
            if (onError != null)
            {
                onError();
            }
        });
    }

    /// <summary>
    /// Calls the "InitPVE" endpoint, whose reply is a single DaGuanDetail that is merged into
    /// pveCache.
    /// </summary>
    public void StartPVE(System.Action onError, Action<InitPVEResp> onFinished)
	{
	    var url = this.ExtendUrl("InitPVE");
	    SingletonBehaviour<HttpBehaviour>.instance.InvokeString(url, "json", null, true, false, (string str) =>
	    {
	        DaGuanDetail val = LitJson.JsonMapper.ToObject<DaGuanDetail>(str);
	        val = this.pveCache.UpdateDaGuanDetail(val);

	        if (onFinished != null)
	        {
	            // The InitPVEResp is assembled locally from pveCache's list and indexes, with the
	            // merged cached DaGuanDetail as currentDaGuan.
	            var resp = new InitPVEResp();
	            resp.daguans = this.pveCache.daGuans;
	            resp.currentDaGuanIndex = this.pveCache.currentDaGuanIndex;
                resp.currentXiaoGuanIndex = this.pveCache.currentXiaoGuanIndex;
	            resp.currentDaGuan = val;

	            // This check repeats the outer one, so it always passes here.
	            if (onFinished != null)
                    onFinished(resp);
	        }
	    }, delegate
	    {
	        if (onError != null)
	        {
	            onError();
	        }
	    });
	}

	/// <summary>
	/// The body is {"id":&lt;id&gt;} built from the ID type; the reply is merged into pveCache and
	/// the cached instance is what onFinished receives.
	/// </summary>
	public void ViewDaGuan(int id, System.Action onError, Action<DaGuanDetail> onFinished)
	{
	    var url = this.ExtendUrl("ViewDaGuan");
	    var id2 = new ID();
	    id2.id = id;
	    string s = LitJson.JsonMapper.ToJson(id2);
	    SingletonBehaviour<HttpBehaviour>.instance.InvokeString(url, "json", s, true, false, (string str) =>
	    {
	        DaGuanDetail resp = LitJson.JsonMapper.ToObject<DaGuanDetail>(str);
	        resp = this.pveCache.UpdateDaGuanDetail(resp);
	        if (onFinished != null)
	        {
	            onFinished(resp);
	        }
	    }, delegate
	    {
	        if (onError != null)
	        {
	            onError();
	        }
	    });
	}

	/// <summary>
	/// Reports a normal stage result with t and result. The reply updates more state than the other
	/// battle-end calls here: current and optional next stage, indexes, heroes, items, formation
	/// and per-hero kill counts.
	/// </summary>
	public void PVEBattleEnd(int t, bool result, System.Action onError, Action<BattleEndResp> onFinished)
	{
	    var url = this.ExtendUrl("PVEBattleEnd");
	    var battleEndReq = new BattleEndReq();
	    battleEndReq.battleType = XiaoGuan.XiaoGuanType.Normal;
	    battleEndReq.result = result;
	    battleEndReq.t = t;
	    var s = LitJson.JsonMapper.ToJson(battleEndReq);
	    SingletonBehaviour<HttpBehaviour>.instance.InvokeString(url, "json", s, true, false, (string str) =>
	    {
	        PVEBattleResp resp = LitJson.JsonMapper.ToObject<PVEBattleResp>(str);
	        // Player, hero and item data all sit under resp.battleEndResp, while the stage and
	        // chapter data sit directly on resp.
	        this.playerInfo.CopyFrom(resp.battleEndResp.playerInfo);
	        this.pveCache.UpdateDaGuanDetailInfo(resp.currentDaGuan);
	        this.pveCache.UpdateXiaoGuan(resp.currentXiaoGuan);
	        // The next stage and new chapter can be absent in the reply. The current ones are
	        // always applied, and the indexes are overwritten afterwards.
	        if (resp.nextXiaoGuan != null)
	        {
	            this.pveCache.UpdateXiaoGuan(resp.nextXiaoGuan);
	        }
	        if (resp.newDaGuan != null)
	        {
	            this.pveCache.UpdateDaGuanDetail(resp.newDaGuan);
            }
	        this.pveCache.currentDaGuanIndex = resp.currentDaGuanIndex;
            this.pveCache.currentXiaoGuanIndex = resp.currentXiaoGuanIndex;
	        this.wuJCache.UpdateWuJiangDetails(resp.battleEndResp.wuJiangDetails);
	        this.wuJCache.UpdateWuJiangs(resp.battleEndResp.infos);
	        this.wuJCache.UpdatePackageItems(resp.battleEndResp.packageItems);
	        // The formation is copied into the existing object rather than replaced, so a
	        // formation handed out earlier by Main shows the new layout.
	        this.wuJCache.formation.CopyFrom(resp.battleEndResp.formation);
	        // Kill counts are applied by hero name from the battle result, after the detail update
	        // above, so the count set here is the one that stays.
	        foreach (BattleEndWuJiang current in resp.battleEndResp.resp.wuJiangs)
	        {
	            this.wuJCache.UpdateWuJiangKillNum(current.name, current.killNum);
	        }
	        // isInited is set to true here even if Main never finished.
	        this.isInited = true;
	        if (onFinished != null)
	        {
	            onFinished(resp.battleEndResp.resp);
	        }
	    }, delegate
	    {
	        if (onError != null)
	        {
	            onError();
	        }
	    });
	}

	/// <summary>
	/// Elite variant: sends battleType Elite and applies only playerInfo, the current stage, hero
	/// details, heroes and package items; indexes, formation, kill counts and isInited are left
	/// alone.
	/// </summary>
	public void PVEEliteBattleEnd(int t, bool result, System.Action onError, Action<BattleEndResp> onFinished)
	{
	    var url = this.ExtendUrl("PVEEliteBattleEnd");
	    var battleEndReq = new BattleEndReq();
	    battleEndReq.battleType = XiaoGuan.XiaoGuanType.Elite;
	    battleEndReq.result = result;
	    battleEndReq.t = t;
	    var s = LitJson.JsonMapper.ToJson(battleEndReq);
	    SingletonBehaviour<HttpBehaviour>.instance.InvokeString(url, "json", s, true, false, (string str) =>
	    {
	        PVEBattleResp resp = LitJson.JsonMapper.ToObject<PVEBattleResp>(str);
	        this.playerInfo.CopyFrom(resp.battleEndResp.playerInfo);
	        this.pveCache.UpdateXiaoGuan(resp.currentXiaoGuan);
	        this.wuJCache.UpdateWuJiangDetails(resp.battleEndResp.wuJiangDetails);
	        this.wuJCache.UpdateWuJiangs(resp.battleEndResp.infos);
	        this.wuJCache.UpdatePackageItems(resp.battleEndResp.packageItems);
	        if (onFinished != null)
	        {
	            onFinished(resp.battleEndResp.resp);
	        }
	    }, delegate
	    {
	        if (onError != null)
	        {
	            onError();
	        }
	    });
	}

	/// <summary>
	/// Sends battleType Normal like PVEBattleEnd, but to its own endpoint; progress goes to the
	/// LieZhuan item in wuJCache instead of pveCache.
	/// </summary>
	public void LieZhuanBattleEnd(int t, bool result, System.Action onError, Action<BattleEndResp> onFinished)
	{
	    var url = this.ExtendUrl("LieZhuanBattleEnd");
	    var battleEndReq = new BattleEndReq();
	    battleEndReq.battleType = XiaoGuan.XiaoGuanType.Normal;
	    battleEndReq.result = result;
	    battleEndReq.t = t;
	    var s = LitJson.JsonMapper.ToJson(battleEndReq);
	    SingletonBehaviour<HttpBehaviour>.instance.InvokeString(url, "json", s, true, false, (string str) =>
	    {
	        LieZhuanBattleResp resp = LitJson.JsonMapper.ToObject<LieZhuanBattleResp>(str);
	        this.playerInfo.CopyFrom(resp.battleEndResp.playerInfo);
	        this.wuJCache.UpdateLieZhuanItem(resp.lieZhuan);
	        this.wuJCache.UpdateWuJiangDetails(resp.battleEndResp.wuJiangDetails);
	        this.wuJCache.UpdateWuJiangs(resp.battleEndResp.infos);
	        this.wuJCache.UpdatePackageItems(resp.battleEndResp.packageItems);
	        if (onFinished != null)
	        {
	            onFinished(resp.battleEndResp.resp);
	        }
	    }, delegate
	    {
	        if (onError != null)
	        {
	            onError();
	        }
	    });
	}

	/// <summary>
	/// Uses QunXiongBattleEndReq with battleType Qunxiong, and applies xiaoGuanInfo and daGuanInfo
	/// to qunxiongCache before the shared hero and item updates.
	/// </summary>
	public void PVEBattleQunEnd(int t, bool result, System.Action onError, Action<BattleEndResp> onFinished)
	{
	    var url = this.ExtendUrl("QunXiongBattleEnd");
	    var qUNXIONGBattleEndReq = new QunXiongBattleEndReq();
	    qUNXIONGBattleEndReq.battleType = XiaoGuan.XiaoGuanType.Qunxiong;
	    qUNXIONGBattleEndReq.result = result;
	    qUNXIONGBattleEndReq.t = t;
	    var s = LitJson.JsonMapper.ToJson(qUNXIONGBattleEndReq);
	    SingletonBehaviour<HttpBehaviour>.instance.InvokeString(url, "json", s, true, false, (string str) =>
	    {
	        QunXiongBattleEndResp resp = LitJson.JsonMapper.ToObject<QunXiongBattleEndResp>(str);
	        this.playerInfo.CopyFrom(resp.battleEndResp.playerInfo);
	        this.qunxiongCache.UpdateXiaoGuanInfo(resp.xiaoGuanInfo);
	        this.qunxiongCache.UpdateDaGuanInfo(resp.daGuanInfo);
	        this.wuJCache.UpdateWuJiangDetails(resp.battleEndResp.wuJiangDetails);
	        this.wuJCache.UpdateWuJiangs(resp.battleEndResp.infos);
	        this.wuJCache.UpdatePackageItems(resp.battleEndResp.packageItems);
	        if (onFinished != null)
	        {
	            onFinished(resp.battleEndResp.resp);
	        }
	    }, delegate
	    {
	        if (onError != null)
	        {
	            onError();
	        }
	    });
	}

	public void SweepDaguan(int id, System.Action onError, Action<XiaoGuan> onFinished)
	{
	    var url = this.ExtendUrl("SweepXiaoguan");
	    var sweepSceneReq = new SweepSceneReq();
	    sweepSceneReq.daguanID = id;
	    var s = LitJson.JsonMapper.ToJson(sweepSceneReq);
	    // Captured here so the callback reads the value that was sent, not a field that could
	    // change later.
	    var xiaoguanID = sweepSceneReq.xiaoguanID;
	    SingletonBehaviour<HttpBehaviour>.instance.InvokeString(url, "json", s, true, false, (string str) =>
	    {
	        // The reply is a whole DaGuanDetail; it is merged into pveCache and the returned
	        // cached instance is what gets indexed below.
	        DaGuanDetail resp = LitJson.JsonMapper.ToObject<DaGuanDetail>(str);
	        resp = this.pveCache.UpdateDaGuanDetail(resp);
	        if (onFinished != null)
	        {
	            // xiaoguanID is read from the request before it is sent and SweepDaguan only sets
	            // daguanID, so it holds whatever SweepSceneReq gives it by default. The reply's
	            // xiaoGuans list is indexed from zero, so an ID of 3 reads element 2 and an ID of
	            // 0 would throw.
	            onFinished(resp.xiaoGuans[xiaoguanID - 1]);
	        }
	    }, delegate
	    {
	        if (onError != null)
	        {
	            onError();
	        }
	    });
	}

	public void SweepLieZhuanXiaoGuan(int id, System.Action onError, Action<LieZhuanXiaoGuan> onFinished)
	{
	    var url = this.ExtendUrl("SweepLieZhuanXiaoguan");
	    var id2 = new ID();
	    id2.id = id;
	    var s = LitJson.JsonMapper.ToJson(id2);
	    // The callback uses the same ID for FindXiaoGuan as the one sent, so the reply's xiaoguan
	    // and the request line up.
	    var xiaoguanID = id2.id;
	    SingletonBehaviour<HttpBehaviour>.instance.InvokeString(url, "json", s, true, false, (string str) =>
	    {
	        LieZhuanItem resp = LitJson.JsonMapper.ToObject<LieZhuanItem>(str);
	        // The merged cached LieZhuanItem, not the freshly parsed one, is searched for the
	        // stage.
	        resp = this.wuJCache.UpdateLieZhuanItem(resp);
	        if (onFinished != null)
	        {
	            onFinished(resp.FindXiaoGuan(xiaoguanID));
	        }
	    }, delegate
	    {
	        if (onError != null)
	        {
	            onError();
	        }
	    });
	}

	/// <summary>
	/// Sends no body; the reply refreshes playerInfo and one stage object in pveCache.
	/// </summary>
	public void BuyPVECount(System.Action onError, Action<bool> onFinished)
	{
	    var url = this.ExtendUrl("BuyPVECount");
	    SingletonBehaviour<HttpBehaviour>.instance.InvokeString(url, "json", null, true, false, (string str) =>
	    {
	        BuyPVECountResp resp = LitJson.JsonMapper.ToObject<BuyPVECountResp>(str);
	        this.playerInfo.CopyFrom(resp.playerInfo);
	        // The cached stage object replaces the parsed one in resp, but only success is passed
	        // to the caller.
	        resp.xiaoGuan = this.pveCache.UpdateXiaoGuan(resp.xiaoGuan);

	        if (onFinished != null)
	        {
	            onFinished(resp.success);
	        }
	    }, delegate
	    {
	        if (onError != null)
	        {
	            onError();
	        }
	    });
	}

	/// <summary>
	/// Takes onFinished before onError, the reverse of the other methods, and uses an InvokeString
	/// overload whose single callback gets an error string and the reply. A null error means
	/// success; the error "942" calls neither callback, and any other error calls onError.
	/// </summary>
	public void RequestGuideOpen(System.Action<GuideListPB> onFinished, Action onError)
	{
	    var url = this.ExtendUrl("GetGuideList");
	    SingletonBehaviour<HttpBehaviour>.instance.InvokeString(url, "json", null, true, true, delegate(string error, string str)
	    {
	        if (error == null)
	        {
	            GuideListPB resp = LitJson.JsonMapper.ToObject<GuideListPB>(str);
	            if (onFinished != null)
	            {
	                onFinished(resp);
	            }
	        }
	        else if (error != "942" && onError != null)
	        {
                onError();
	        }
        }, true, false, false, false, false);
	}

	/// <summary>
	/// Sends the locally held formation as it is now, takes no error callback, and calls onFinished
	/// after any reply that reaches this handler, whether or not it parsed to a formation.
	/// </summary>
	public void SaveFormation(System.Action onFinished)
	{
	    var url = this.ExtendUrl("SaveFormation");
	    var s = LitJson.JsonMapper.ToJson(this.wuJCache.formation);
	    SingletonBehaviour<HttpBehaviour>.instance.InvokeString(url, "json", s, true, false, (string str) =>
	    {
	        Formation resp = LitJson.JsonMapper.ToObject<Formation>(str);
	        // The server's formation is only copied in when the reply parses to a non-null object.
	        // Otherwise the local formation stays as it was.
	        if (resp != null)
	        {
	            this.wuJCache.formation.CopyFrom(resp);
	        }
	        if (onFinished != null)
	        {
	            onFinished();
	        }
        }, true, false, true, false, false);
	}

	/// <summary>
	/// The parsed PVPInfo is merged into pvpCache and onFinished gets pvpCache.pvpInfo, the cache's
	/// object, rather than the parsed one.
	/// </summary>
	public void InitPVP(System.Action onError, Action<PVPInfo> onFinished)
	{
	    string url = this.ExtendUrl("InitPVP");
	    SingletonBehaviour<HttpBehaviour>.instance.InvokeString(url, "json", null, true, false, (string str) =>
	    {
	        PVPInfo resp = LitJson.JsonMapper.ToObject<PVPInfo>(str);
	        this.pvpCache.UpdatePvpInfo(resp);
	        if (onFinished != null)
	        {
	            onFinished(this.pvpCache.pvpInfo);
	        }
	    }, delegate
	    {
	        if (onError != null)
	        {
	            onError();
	        }
	    });
	}

	/// <summary>
	/// The body lists every cached YaoShui and every hero soul as package items, converted by
	/// transToPackageItem and transSoulToPackageItem, plus the fixed noRemoveItems entries.
	/// </summary>
	public void Package(System.Action onError, Action<PackageResp> onFinished)
	{
	    var url = this.ExtendUrl("Package");
	    var packagePlayerItems = new PackagePlayerItems();
	    foreach (YaoShui current in this.wuJCache.yaoshuis)
	    {
	        packagePlayerItems.items.Add(this.transToPackageItem(current));
	    }
	    foreach (WuJiangBase current2 in this.wuJCache.wujiangs)
	    {
	        packagePlayerItems.items.Add(this.transSoulToPackageItem(current2));
	    }
	    // These type IDs are listed as items the server should not remove.
	    packagePlayerItems.noRemoveItems.Add("1_1");
	    packagePlayerItems.noRemoveItems.Add("1_2");
	    packagePlayerItems.noRemoveItems.Add("1_3");
	    packagePlayerItems.noRemoveItems.Add("1");
	    packagePlayerItems.noRemoveItems.Add("2");
	    packagePlayerItems.noRemoveItems.Add("4");
	    var s = LitJson.JsonMapper.ToJson(packagePlayerItems);
	    SingletonBehaviour<HttpBehaviour>.instance.InvokeString(url, "json", s, true, false, (string str) =>
	    {
	        PackageResp resp = LitJson.JsonMapper.ToObject<PackageResp>(str);
	        this.playerInfo.CopyFrom(resp.playerInfo);
	        this.wuJCache.UpdateWuJiangs(resp.infos);
	        this.wuJCache.UpdatePackageItems(resp.items);
	        // Fight souls are refreshed here too, along with playerInfo, heroes and package items
	        // from the same reply.
	        this.fightSoulCache.UpdateFightSouls(resp.fightSoulItems);
	        if (onFinished != null)
	        {
	            onFinished(resp);
	        }
	    }, delegate
	    {
	        if (onError != null)
	        {
	            onError();
	        }
	    });
	}

    /// <summary>
    /// Builds a PackagePlayerItems body from copies of the cached kill items, yaoshuis and
    /// package-cache items, then applies the reply's player info, items and heroes.
    /// </summary>
    public void AddIgnores(System.Action onError, Action<bool> onFinished)
    {
        var url = this.ExtendUrl("AddIgnores");
        var packagePlayerItems = new PackagePlayerItems();
        foreach (WuJiangKillItem current in this.wuJCache.wujiangkillitems)
        {
            WuJiangKillItem w = new WuJiangKillItem();
            // Copies are sent with info cleared, so the cached items keep their info and the
            // payload leaves that object out.
            w = w.CopyFrom(current);
            w.info = null;
            packagePlayerItems.wuJiangKillItems.Add(w);
        }
        foreach (YaoShui current in this.wuJCache.yaoshuis)
        {
            YaoShui y = new YaoShui();
            y = y.CopyFrom(current);
            y.info = null;
            packagePlayerItems.yaoshuis.Add(y);
        }
        PackagePlayerItem PPI;
        List<PackagePlayerItem> PPIs = new List<PackagePlayerItem>();
        // This relies on packageCache.resp having been filled in, for example by an earlier
        // Package call.
        foreach (PackagePlayerItem current in this.packageCache.resp.items)
        {
            PPI = new PackagePlayerItem();
            PPI = PPI.CopyFrom(current);
            PPIs.Add(PPI);
        }
        // items is replaced wholesale by the copied list, so the body holds exactly the
        // package-cache entries gathered above.
        packagePlayerItems.items = PPIs;
        var s = LitJson.JsonMapper.ToJson(packagePlayerItems);
        SingletonBehaviour<HttpBehaviour>.instance.InvokeString(url, "json", s, true, false, (string str) =>
        {
            PackageResp resp = LitJson.JsonMapper.ToObject<PackageResp>(str);
            this.playerInfo.CopyFrom(resp.playerInfo);
            this.wuJCache.UpdatePackageItems(resp.items);
            this.wuJCache.UpdateWuJiangs(resp.infos);

            if (onFinished != null)
            {
                onFinished(resp.success);
            }
        }, delegate
        {
            if (onError != null)
            {
                onError();
            }
        });
    }

    /// <summary>
    /// The reply refreshes playerInfo and package items only; heroes and fight souls are left as
    /// they were.
    /// </summary>
    public void PackageExchange(string typeId, System.Action onError, Action<bool> onFinished)
	{
	    var url = this.ExtendUrl("PackageExchangeTo");
	    var packagePlayerItems = new PackagePlayerItems();
	    // Each exchange always asks for a fixed quantity of 50 of the given type.
	    packagePlayerItems.items.Add(new PackagePlayerItem(typeId, 50));
	    var s = LitJson.JsonMapper.ToJson(packagePlayerItems);
	    SingletonBehaviour<HttpBehaviour>.instance.InvokeString(url, "json", s, true, false, (string str) =>
	    {
	        PackageResp resp = LitJson.JsonMapper.ToObject<PackageResp>(str);
	        this.playerInfo.CopyFrom(resp.playerInfo);
	        this.wuJCache.UpdatePackageItems(resp.items);
	        if (onFinished != null)
	        {
	            onFinished(resp.success);
	        }
	    }, delegate
	    {
	        if (onError != null)
	        {
	            onError();
	        }
	    });
	}

	/// <summary>
	/// Parses with LitJsonWrappper.Parse rather than JsonMapper.ToObject, then merges the store
	/// data into wuJCache before passing the parsed reply on.
	/// </summary>
	public void Store(System.Action onError, Action<StoreResp> onFinished)
	{
	    string url = this.ExtendUrl("Store");
	    SingletonBehaviour<HttpBehaviour>.instance.InvokeString(url, "json", null, true, false, delegate(string str)
	    {
	        StoreResp storeResp = LitJsonWrappper.Parse<StoreResp>(str);
	        this.wuJCache.UpdateStoreResp(storeResp);
	        // Unlike the other methods, onFinished is called without a null check, so the caller
	        // must pass a callback.
	        onFinished(storeResp);
	    }, delegate
	    {
	        if (onError != null)
	        {
	            onError();
	        }
	    });
	}

	/// <summary>
	/// Like Store, onFinished is called without a null check; the reply's playerInfo is applied and
	/// its nested storeResp merged before the whole StoreRefreshResp is passed on.
	/// </summary>
	public void StoreRefresh(System.Action onError, Action<StoreRefreshResp> onFinished)
	{
	    string url = this.ExtendUrl("StoreRefresh");
	    SingletonBehaviour<HttpBehaviour>.instance.InvokeString(url, "json", null, true, false, delegate(string str)
	    {
	        StoreRefreshResp storeRefreshResp = LitJsonWrappper.Parse<StoreRefreshResp>(str);
	        this.playerInfo.CopyFrom(storeRefreshResp.playerInfo);
	        this.wuJCache.UpdateStoreResp(storeRefreshResp.storeResp);
	        onFinished(storeRefreshResp);
	    }, delegate
	    {
	        if (onError != null)
	        {
	            onError();
	        }
	    });
	}
}
