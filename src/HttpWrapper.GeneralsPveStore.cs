/*
 * Sends recruiting, soul hunting, general and equipment upgrades, PVE battles and sweeps,
 * formation changes, guide steps, PVP records, bag and store requests to the server, and keeps the
 * client caches in step with the answers. Most methods build a request object and call HttpRequest
 * or DoRequest with an endpoint name. They write the reply into caches such as wuJCache, pveCache,
 * payCache and playerInfo, and only then call onFinished, so callbacks see the updated caches.
 * DoLoadMain runs the full sync while isInited is false and then starts the RefreshTime loop,
 * which calls LoadTime each period; UpdateTimeInfo then rewrites the timers and gift windows.
 * Several getters answer from a cache and ask the server only on a miss.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 跟服务器通信
/// </summary>
public sealed partial class HttpWrapper : SingletonBehaviour<HttpWrapper>
{
    ////////////////查找招将//////////////////
    public void DoLookFor(int count, bool isSilverLookFor, Action<LookForResp> onFinished, Action onError)
    {
        // Asks the server to run count recruits, silver or not. The reply is an extended answer:
        // its side fields refresh the caches first, and its inner resp is what the caller gets.
        var req = new LookForReq();
        req.count = count;
        req.isSilverLookFor = isSilverLookFor;
        HttpRequest<LookForReq, LookForRespExt>("DoLookFor",
            req, delegate(LookForRespExt resp1)
            {
                var resp = resp1.resp;
                // lookForInit is copied whole from initResp before the matching free timer below
                // is overwritten, so the cooldown from this reply wins over the copied next-free
                // time.
                lookForInit.CopyFrom(resp1.initResp);
                playerInfo.CopyFrom(resp1.playerInfo);
                wuJCache.UpdateWuJiangs(resp1.infos);
                wuJCache.UpdatePackageItems(resp1.packageItems);
                payCache.UpdateLookForCount(resp1.totalGoldLookForCount);
                // A null freePowerInfo is skipped. Otherwise its timesup is cleared on the reply
                // object before the caller sees it.
                if (resp.freePowerInfo != null)
                {
                    resp.freePowerInfo.timesup = false;
                    Debug.Log("resp.freePowerInfo.timesup: false");
                }
                // Only one free timer is restarted per call. Silver recruits move the silver
                // timer, and every other type moves the normal timer. The next free time is the
                // time left, the cooldown itself (300,000 ms shows 00:05:00), as the syncs give it.
                if (isSilverLookFor)
                {
                    lookForInit.nextSilverFreeTime = resp.silverCoolDown;
                    Debug.Log("resp.silverCoolDown: " + resp.silverCoolDown);
                }
                else
                {
                    lookForInit.nextFreeTime = resp.coolDown;
                    Debug.Log("lookForInit.nextFreeTime: " + lookForInit.nextFreeTime);
                }
                // Each GenSDKHelper notice fires only for a positive amount, so a silver, gold or
                // exp of zero reports nothing. Silver also passes levelSilver along.
                if (resp.silver > 0)
                {
                    GenSDKHelper.SilverChanged(resp.silver, resp.levelSilver);
                }
                if (resp.gold > 0)
                {
                    GenSDKHelper.GoldChanged(resp.gold);
                }
                if (resp.exp > 0)
                {
                    GenSDKHelper.ExpChanged(resp.exp);
                }
                // The caller gets the inner resp, not the extended wrapper, and only after every
                // cache write above.
                if (onFinished != null)
                {
                    onFinished(resp);
                }
            }, onError, true);
    }

    ////////////////猎魂//////////////////
    public void DoHuntSoul(int count, bool isSilverHuntSoul, Action<HuntSoulResp> onFinished, Action onError)
    {
        // Sends a soul-hunt request for count hunts, silver or not. The whole reply is both
        // applied to the caches and handed to the caller.
        var req = new HuntSoulReq();
        req.count = count;
        req.isSilverHuntSoul = isSilverHuntSoul;
        HttpRequest<HuntSoulReq, HuntSoulResp>("DoHuntSoul", req, delegate(HuntSoulResp resp)
            {
                // When hasMoney is false the handler returns at once: no cache is touched, and the
                // caller's onFinished never runs for that reply.
                if (!resp.hasMoney)
                {
                    return;
                }
                // The player is refreshed, huntSoulInit is copied from the inner resp, the new
                // fight souls are added and today's hunt count goes to payCache.
                playerInfo.CopyFrom(resp.playerInfo);
                huntSoulInit.CopyFrom(resp.resp);
                fightSoulCache.UpdateFightSouls(resp.addFightSouls);
                payCache.UpdateHuntSoulCount(resp.todayHuntSoulCount);
                if (resp.freePowerInfo != null)
                {
                    resp.freePowerInfo.timesup = false;
                }
                // The cooldown from this reply is written into lookForInit, into the same two
                // next-free fields that DoLookFor sets; the silver flag picks which one.
                if (isSilverHuntSoul)
                {
                    lookForInit.nextSilverFreeTime = resp.silverCoolDown;
                }
                else
                {
                    lookForInit.nextFreeTime = resp.coolDown;
                }
                if (resp.silver > 0)
                {
                    GenSDKHelper.SilverChanged(resp.silver, resp.levelSilver);
                }
                if (resp.gold > 0)
                {
                    GenSDKHelper.GoldChanged(resp.gold);
                }
                if (resp.exp > 0)
                {
                    GenSDKHelper.ExpChanged(resp.exp);
                }
                if (onFinished != null)
                {
                    onFinished(resp);
                }
            }, onError, true);
    }

    /// <summary>
    /// 更新时间
    /// </summary>
    IEnumerator RefreshTime()
    {
        // Runs for as long as the coroutine lives. refreshTime is read again on every pass, so a
        // new value from LoadTime or a full sync changes the next wait.
        while (true)
        {
            yield return new WaitForSeconds(refreshTime);
            // While isInited holds, DoLoadMain answers from the cache without a request, so each
            // tick's fresh server data comes from LoadTime. After StartLevel clears the flag, the
            // next tick runs a full sync instead.
            DoLoadMain(delegate(MainPBResponse resp)
            {
                // 主城主内容
                if (resp.playerInfo != null)
				{
					playerInfo.CopyFrom(resp.playerInfo);
				}
            }, null);
            // LoadTime starts without waiting for the main sync, so both may be in flight
            // together. Its onFinished is null here.
            LoadTime(null);
        }
    }

    /// <summary>
    /// Applies a loadTime reply to the shared state: free recruit timers, free-power entries, each
    /// gift window and its due flag, the secret store window, the server time, the mail day time
    /// and the player info.
    /// </summary>
    private void UpdateTimeInfo(LoadTimeResp timeInfo)
    {
        this.refreshTime = timeInfo.refreshTime;
        lookForInit.nextFreeTime = timeInfo.nextFreeTime;
        lookForInit.nextSilverFreeTime = timeInfo.nextSilverFreeTime;

        // The list is cleared and refilled so that it holds exactly the server's entries. An entry
        // counts as due when its startTime is at or below zero, its endTime is above zero and it
        // is not received. When several entries match, the last one's id and type stay.
        freePowerInit.times.Clear();
        foreach (var freePowerTime in timeInfo.freePowerTimes)
        {
            freePowerInit.times.Add(freePowerTime);
            if (freePowerTime.startTime <= 0 &&
                freePowerTime.endTime > 0 &&
                !freePowerTime.received)
            {// 免费礼包异常
                freePowerInit.id = freePowerTime.id;
                freePowerInit.freePowerType = freePowerTime.freePowerType;
                // timesup is only ever raised here, never lowered, so a due flag from earlier
                // stays set when no entry matches.
                freePowerInit.timesup = true;
            }
        }

        // 充值礼包
        payCache.payGiftResp.startTime = timeInfo.payGiftStartTime;
        // The pay, look-for and pay-day gift objects are written without a null test. They must
        // already exist, and the full sync in DoLoadMain creates them by assigning the reply's
        // objects to payCache.
        payCache.payGiftResp.endTime = timeInfo.payGiftEndTime;
        // A gift window is due when its start has run down to zero or below while its end is still
        // positive. Start 0 and end 3600 give true; start 120 gives false; end 0 gives false.
        payCache.payGiftResp.timesup = payCache.payGiftResp.startTime <= 0 && payCache.payGiftResp.endTime > 0;

        // 查找武将礼包
        payCache.lookForGiftResp.startTime = timeInfo.lookForGiftStartTime;
        payCache.lookForGiftResp.endTime = timeInfo.lookForGiftEndTime;
        payCache.lookForGiftResp.timesup = payCache.lookForGiftResp.startTime <= 0 && payCache.lookForGiftResp.endTime > 0;

        // 猎魂礼包
        if (payCache.huntSoulGiftResp != null)
        {
            // The hunt-soul, daily pay and spend-gold gifts are updated only when the full sync
            // left an object there. A null one stays null, and its times from this reply are
            // dropped.
            payCache.huntSoulGiftResp.startTime = timeInfo.huntSoulGiftStartTime;
            payCache.huntSoulGiftResp.endTime = timeInfo.huntSoulGiftEndTime;
            payCache.huntSoulGiftResp.timesup = payCache.huntSoulGiftResp.startTime <= 0 && payCache.huntSoulGiftResp.endTime > 0;
        }
        
        // 每日充值礼包
        payCache.payDayGiftResp.startTime = timeInfo.payDayGiftStartTime;
        payCache.payDayGiftResp.endTime = timeInfo.payDayGiftEndTime;
        payCache.payDayGiftResp.timesup = payCache.payDayGiftResp.startTime <= 0 && payCache.payDayGiftResp.endTime > 0;
        if (payCache.dailyPayGiftResp != null)
        {
            payCache.dailyPayGiftResp.startTime = timeInfo.dailyPayGiftStartTime;
            payCache.dailyPayGiftResp.endTime = timeInfo.dailyPayGiftEndTime;
            payCache.dailyPayGiftResp.timesup = payCache.dailyPayGiftResp.startTime <= 0 &&
                                                 payCache.dailyPayGiftResp.endTime > 0;
        }

        // 消费元宝礼包
        if (payCache.spendgoldGiftResp != null)
        {
            payCache.spendgoldGiftResp.startTime = timeInfo.spendGoldGiftStartTime;
            payCache.spendgoldGiftResp.endTime = timeInfo.spendGoldGiftEndTime;
            payCache.spendgoldGiftResp.timesup = payCache.spendgoldGiftResp.startTime <= 0 &&
                                                 payCache.spendgoldGiftResp.endTime > 0;
        }

        this.secretStoreStartTime = timeInfo.secretStoreStartTime;
        this.secretStoreEndTime = timeInfo.secretStoreEndTime;

        // 服务器时间
        this.ServerTime = timeInfo.serverTime;

        // 邮件
        mailCache.mailInfo.dayTime = timeInfo.dayTime;

        // Player info is refreshed on every time sync. Mails are merged only when hasMail is set;
        // otherwise the mail cache keeps its current list.
        playerInfo.CopyFrom(timeInfo.playerInfo);

        if (timeInfo.hasMail)
        {
            mailCache.UpdateMails(timeInfo.mails.mails);
        }
    }
    
	////////////////加载时间//////////////////
	private void LoadTime(Action onFinished)
	{
		// ServerAccept is sent as an empty request, and the server replies with the full time
		// state, packed with the daily tasks that DoRequest puts in the task cache.
		ServerAccept p = new ServerAccept();
		// No error handler is given (null), so a failed loadTime leaves the old times in place
		// until the next RefreshTime pass calls it again.
		StartCoroutine(DoRequest<ServerAccept, LoadTimeResp>(true, "loadTime", p, true, true, true, delegate(LoadTimeResp timeInfo) {

            this.UpdateTimeInfo(timeInfo);

            // 处理回调
		    if (onFinished != null)
		    {
                onFinished.Invoke();
            }
		}, null));
	}

    ////////////////加载主城//////////////////
    /// <summary>
    /// 加载主城，Optional<br/>
    /// 如果onFinished不为空，则执行，否则直接返回
    /// </summary>
    /// <param name='onFinished'>
    /// 成功完成后执行
    /// </param>
    /// <param name='onError'></param>
    private void DoLoadMain(Action<MainPBResponse> onFinished, Action onError)
    {
        // A full sync runs only while isInited is false. Once the flag is set, the call is
        // answered from the cache without any request.
        if (!isInited)
        {
            var req = new MainPBReq();
            // The request carries the channel, the platform and the Udid taken from the
            // GenSDKHelper singleton.
            req.channel = GenSDKHelper.instance.Channel;
            req.plat = GenSDKHelper.instance.Platform;
            req.udid = GenSDKHelper.instance.Udid;

            // The response arrives as MainPBRespExt; its resp is the MainPBResponse handed on. It
            // comes packed with the daily tasks that DoRequest puts in the task cache.
            StartCoroutine(DoRequest<MainPBReq, MainPBRespExt>(true, "syncMainInfo",
                req, true, true, true, delegate(MainPBRespExt resp1)
                {
                    var resp = resp1;
                    
                    // The three pve fields are set here and again inside CacheServerInfo from the
                    // same reply, so both writes give the same values.
                    pveCache.daGuans = resp.pveDaGuanIndex;
                    pveCache.currentDaGuanIndex = resp.currentDaGuanID;
                    pveCache.currentXiaoGuanIndex = resp.currentXiaoGuanID;

                    wuJCache.formation = resp.resp.formation;
                    CacheServerInfo(resp);
                    // The store item lists are assigned straight from the reply after
                    // CacheServerInfo has already passed storeRefreshItems to
                    // UpdateStoreRefreshItems. The cache therefore ends up holding the reply's own
                    // list object.
                    wuJCache.storeRefreshItems = resp.storeRefreshItems;
                    wuJCache.storeInitItems = resp.storeInitItems;
                    wuJCache.lastYaoShuiID = resp.lastYaoShuiID;

                    mailCache.UpdateMails(resp.mails.mails);

                    lookForInit.nextFreeTime = resp.lookForInit.nextFreeTime;
                    lookForInit.nextSilverFreeTime = resp.lookForInit.nextSilverFreeTime;

                    // 免费体力
                    freePowerInit.allCount = resp.freePowerResp.allCount;
                    freePowerInit.usedCount = resp.freePowerResp.usedCount;

                    freePowerInit.nextTime = resp.freePowerResp.nextTime;

                    if (resp.freePowerResp != null)
                    {
                        freePowerInit.id = resp.freePowerResp.id; ;
                        freePowerInit.freePowerType = resp.freePowerResp.freePowerType;
                        freePowerInit.timesup = resp.freePowerResp.timesup;
                    }

                    // The free-power entry list is rebuilt from the reply. A null times list
                    // leaves it empty.
                    freePowerInit.times.Clear();
                    if (resp.freePowerResp.times != null)
                    {
                        foreach (var freePowerTime in resp.freePowerResp.times)
                        {
                            freePowerInit.times.Add(freePowerTime);
                        }
                    }

                    // 充值礼包
                    payCache.payGiftResp = resp.payGiftResp;// 充值礼包

                    // 查找武将礼包
                    payCache.lookForGiftResp = resp.lookForGiftResp;

                    // 猎魂礼包
                    payCache.huntSoulGiftResp = resp.huntSoulGiftResp;

                    // 每日充值礼包
                    payCache.payDayGiftResp = resp.payDayGiftResp;
                    // The gift objects from the reply become payCache's own objects and replace
                    // whatever the Update calls in CacheServerInfo left. UpdateTimeInfo later
                    // edits the start, end and timesup of these same objects.
                    payCache.dailyPayGiftResp = resp.dailyPayGiftResp;

                    // 消费元宝礼包
                    payCache.spendgoldGiftResp = resp.spendGoldGiftResp;

					// 保存玩家信息
					playerInfo = resp.resp.playerInfo;

                    this.secretStoreStartTime = resp.secretStoreStartTime;
                    this.secretStoreEndTime = resp.secretStoreEndTime;

                    // 服务器时间
                    this.ServerTime = resp.serverTime;

                    this.refreshTime = resp.refreshTime;

                    // The flag is set only after every cache has been filled, so a failed request
                    // leaves the next call to retry the full sync. The time sync then runs every
                    // refreshTime seconds until Clear stops it by name, and the per-second
                    // countdowns run from these values: one loop of each, restarted by name on
                    // each full sync.
                    isInited = true;
                    // Unity's StopCoroutine by name stops only coroutines that were started with
                    // the same string. That is why both loops are stopped and started with strings
                    // here.
                    StopCoroutine("RefreshTime");
                    StartCoroutine("RefreshTime");
                    StopCoroutine("DoUpdate");
                    StartCoroutine("DoUpdate");
                    
                    // playerInfo took this same object a few lines above, so nulling the field
                    // keeps the cache intact. The MainPBResponse passed to onFinished then carries
                    // no player info, and LoadMain puts the cached one back.
                    resp.resp.playerInfo = null;
                    // The native side is told that loading is complete before the caller's
                    // callback runs.
                    NativeBridge.instance.OnLoadComplete();

                    // 处理回调
                    if (onFinished != null)
                    {
                        onFinished.Invoke(resp.resp);
                    }

                    // The guide UI is shown only when ServerEnv.ServerOK() holds and the current
                    // scene is the PVE scene.
                    if (ServerEnv.ServerOK() && SceneManager.CurrentScene == SceneNames.PVE)
					{
                        GuideStepCheck.instance.ShowGuideUI();
                    }
                }, onError));
        }
        else
        {
            // 已经初始化了，直接调用回调
            var resp = new MainPBResponse();
            // The cached answer fills only playerInfo and formation. Every other MainPBResponse
            // field keeps its default.
            resp.playerInfo = playerInfo;
            resp.formation = wuJCache.formation;

            if (onFinished != null)
            {
                onFinished.Invoke(resp);
            }
        }
    }

    /// <summary>
    /// Applies the rest of a full main sync (syncMainInfo) to the local caches.
    /// </summary>
    private void CacheServerInfo(MainPBRespExt resp)
    {
        // The recovery timers at the end read playerInfo and huBaoCache, so they must stay after
        // the lines that fill those two.
        this.playerInfo.CopyFrom(resp.resp.playerInfo);
        this.wuJCache.UpdateFormation(resp.resp.formation);
        this.wuJCache.UpdateWuJiangs(resp.wuJiangs);
        this.wuJCache.UpdatePackageItems(resp.packageItems);
        this.wuJCache.UpdateWuJiangDetails(resp.wuJiangDetails);
        this.wuJCache.UpdateLieZhuanItems(resp.lieZhuans);
        this.exploreCache.UpdateInitExploreResp(resp.initExploreResp);
        this.wuJCache.updateLegionTechInfos(resp.legionInfos);
        this.pveCache.daGuans = resp.pveDaGuanIndex;
        this.pveCache.UpdateDaGuanDetails(resp.pveDaGuanDetails);
        this.pveCache.currentDaGuanIndex = resp.currentDaGuanID;
        this.pveCache.currentXiaoGuanIndex = resp.currentXiaoGuanID;
        this.wuJCache.UpdateStoreRefreshItems(resp.storeRefreshItems);
        this.wuJCache.UpdateYaoShuis(resp.yaoShuis);
        this.wuJCache.UpdateWuJiangKillItems(resp.wuJiangKillItems);
        this.payCache.UpdateGifts(resp.gifts);
        this.payCache.UpdatePayGiftResp(resp.payGiftResp);
        this.payCache.UpdateLookForGiftResp(resp.lookForGiftResp);
        this.payCache.UpdateHuntSoulGiftResp(resp.huntSoulGiftResp);
        this.payCache.UpdatePayDayGiftResp(resp.payDayGiftResp);
        this.payCache.UpdateDailyPayGiftResp(resp.dailyPayGiftResp);
        this.payCache.UpdateSpendGoldGiftResp(resp.spendGoldGiftResp);
        this.payCache.UpdateOnlineGiftResp(resp.onlineGiftResp);
        this.payCache.UpdateBuyPower(resp.buyPower);
        this.payCache.UpdateBuySilver(resp.buySilver);
        this.payCache.UpdateFirstPayGift(resp.firstPayGift);
        this.payCache.UpdateMonthCard(resp.monthCard);
        this.payCache.UpdateLifeTimeCard(resp.lifeTimeCardResp);
        this.payCache.UpdateVIPGiftResp(resp.vipGiftResp);
        this.payCache.UpdateVIPLevelGiftResp(resp.vipLevelGiftResp);
        this.payCache.UpdateGrowthFunds(resp.growthFundResps);
        this.pvpCache.UpdatePvpInfo(resp.pvpInfo);
        this.pvpCache.AddRewardRecords(resp.rewards);
        this.payCache.UpdateLevelGiftResp(resp.levelGiftResp);
        this.payCache.UpdateLoginGiftResp(resp.loginGiftResp);
        this.payCache.UpdateCaiShenResp(resp.caiShenResp);
        this.payCache.UpdateFightRewardResp(resp.fightRewardResp);
        this.lookForInit.CopyFrom(resp.lookForInit);
        this.huntSoulInit.CopyFrom(resp.huntSoulInitResp);
        this.freePowerInit.CopyFrom(resp.freePowerResp);
        this.mailCache.UpdateMails(resp.mails.mails);
        this.sysInfo = resp.sysInfo;
        SingletonBehaviour<GenSDKHelper>.instance.IsPlatformPay = resp.isPlatformPay;
        this.refreshTime = resp.refreshTime;
        this.alwaysAttackCache.UpdateAlwaysAttackInfo(resp.alwaysAttackInfo);
        this.alwaysAttackCache.AddDaGuans(resp.alwaysAttackDaGuans);
        this.alwaysAttackCache.UpdateAlwaysAttackWuJiangs(resp.alwaysAttackWuJiangs);
        this.signCache.UpdateSignInitResp(resp.signInitResp);
        this.hengsaoCache.UpdateAll(resp.hengSaoInitPb);
        this.qunxiongCache.UpdateAll(resp.qunxiong);
        this.moWangCache.UpdateMoWangResp(resp.mowang);
        this.moWangCache.AddRewardRecords(resp.mowangRewards);
        this.xianRenCache.UpdateXianRenResp(resp.xianren);
        this.fightSoulCache.UpdateFightSouls(resp.fightSouls);
        this.huBaoCache.UpdateInitHuBaoResp(resp.initHuBaoResp);
        // tongTianInitResp is read twice without a null test, so a full sync reply has to carry
        // it.
        this.tongTianCache.UpdateTongTianInfo(resp.tongTianInitResp.info);
        this.tongTianCache.UpdateFloorItems(resp.tongTianInitResp.floorItems);
        this.wangZheCache.UpdateInfo(resp.wangZheInfo);
        this.ShowGoalTask = resp.showGoalTask;
        this.ShowGiftCode = resp.showGiftCode;
        // info is cleared on every full sync.
        this.info = null;
        // The weekly and new activity lists are replaced only by a non-empty list. A null or empty
        // list in the reply keeps the lists already held.
        if (resp.weekActivities != null && resp.weekActivities.Count > 0)
        {
            this.weekActivities = resp.weekActivities;
        }
        if (resp.newActivities != null && resp.newActivities.Count > 0)
        {
            this.newActivities = resp.newActivities;
        }
        this.ShowMainHuoDong = resp.showMainHuoDong;
        this.ShowMainWuJiang = resp.showMainWuJiang;
        this.ShowMainWuJiangType = resp.showMainWuJiangType;
        this.ShowMainWuJiangName = resp.showMainWuJiangName;
        this.SecretStoreMoneyId = resp.secretStoreMoneyId;
        this.SecretStoreMoneyIcon = resp.secretStoreMoneyIcon;
        this.secretStoreStartTime = resp.secretStoreStartTime;
        this.secretStoreEndTime = resp.secretStoreEndTime;
        this.NextPassRewardLevelId = resp.nextPassRewardLevelId;
        // limitBossResp is copied only when the reply has one; otherwise the earlier boss data
        // stays.
        if (resp.limitBossResp != null)
            this.limitBossResp.CopyFrom(resp.limitBossResp);
        this.showBuyGift = resp.showBuyGift;
        // A recovery countdown starts only for a resource below its cap. With power 50 and
        // maxPower 60, nextPowerTime becomes HttpWrapper.reconvertime; at 60 of 60 it keeps its
        // old value. Rob power follows the same rule with robrecovertime, and skill count uses the
        // player's own skillNumRecoverTime.
        if (this.playerInfo.power < this.playerInfo.maxPower)
        {
            this.nextPowerTime = HttpWrapper.reconvertime;
        }
        if (this.huBaoCache.resp.robPower < this.huBaoCache.resp.maxRobPower)
        {
            this.nextRobPowerTime = HttpWrapper.robrecovertime;
        }
        if (this.playerInfo.skillNum < this.playerInfo.maxSkillNum)
        {
            this.nextSkillNumTime = this.playerInfo.skillNumRecoverTime;
        }
        this.ServerTime = resp.serverTime;
        this.ServerTimeFormat = resp.serverTimeFromat;
    }

    /// <summary>
    /// Public entry for the main data. It wraps DoLoadMain and fills a null playerInfo on the
    /// response with the cached one, which a full sync's response never carries.
    /// </summary>
    public void LoadMain(Action<MainPBResponse> onFinished, Action onError)
    {
        DoLoadMain(delegate(MainPBResponse resp)
            {
			   if (resp.playerInfo == null)
				{
					resp.playerInfo = playerInfo;
				}
			   if (onFinished != null)
			   {
				   onFinished(resp);
			   }
            }, onError);
    }

    ////////////////初始化武将详情//////////////////
    public void LoadInitWuJiangDetail(string wuJiangName, Action<WuJiangInitResp> onFinished, Action onError)
    {
        // 如果没有请求武将名称，默认计算阵容里面的战力最高那个
        if (string.IsNullOrEmpty(wuJiangName))
        {
            // The comparer compares y with x, so the sort is by Fight from highest to lowest. For
            // fights 1200, 3000 and 800, the general with 3000 ends up first.
            var cmp =
            new Func<WuJiangBase, WuJiangBase, int>(
                delegate(WuJiangBase x, WuJiangBase y) { return y.Fight.CompareTo(x.Fight); });
            // Each name in the formation is mapped to its cached general. The formation needs at
            // least one entry, because the first item of the sorted list is taken.
            var selected =
                WPUtils.ConvertAll1<string, WuJiangBase>(wuJCache.formation.wuJiangs,
                    delegate(string wuJiang)
                    {
                        return wuJCache.FindWuJiangInfo(wuJiang);
                    });

            selected.Sort(Sort<WuJiangBase>.By(cmp));
            wuJiangName = selected[0].name;
        }

        // The cache is tried first. A hit builds the answer locally and returns without any
        // request.
        var wuJiang = wuJCache.FindWuJiangDetail(wuJiangName);
        if (wuJiang != null)
        {
            // Both paths build the same answer shape: the detail, the cached yaoshuis, and the
            // summon list taken after wuJCache.Sort(true).
            var res = new WuJiangInitResp();
            res.detail = wuJiang;
            res.yaoshuis = wuJCache.yaoshuis;
            wuJCache.Sort(true);
            res.wujiangs = GetSummonWuJiangs();

            if (onFinished != null)
            {
                onFinished.Invoke(res);
            }
            return;
        }
        
        var req = new WuJiangReq();
        req.wuJiangName = wuJiangName;
        HttpRequest<WuJiangReq, WuJiang>("WuJiangDetail",
            req, delegate(WuJiang wj)
            {
                // The fetched detail is stored in wuJCache before the answer is built, so the next
                // call for this general is a cache hit.
                wuJCache.UpdateWuJiangDetail(wj);

                var resp = new WuJiangInitResp();
                resp.detail = wj;
                resp.yaoshuis = wuJCache.yaoshuis;
                wuJCache.Sort(true);
                resp.wujiangs = GetSummonWuJiangs();

                if (onFinished != null)
                {
                    onFinished.Invoke(resp);
                }
            }, onError, true, true, true, true);
    }

    /// <summary>
    /// 查询武将详情
    /// </summary>
    /// <param name='wuJiangName'>
    /// 请求武将详情
    /// </param>
    public void LoadWuJiangDetail(string wuJiangName, Action<WuJiang> onFinished, Action onError)
    {
        // Cache first. Only a miss sends WuJiangDetail, and its answer is stored so that later
        // calls for the same name are answered locally.
        WuJiang wuJiang = wuJCache.FindWuJiangDetail(wuJiangName);
        if (wuJiang != null)
        {
            if (onFinished != null)
            {
                onFinished.Invoke(wuJiang);
            }
            return;
        }

        // 请求武将详细信息
        var req = new WuJiangReq();
        req.wuJiangName = wuJiangName;
        HttpRequest<WuJiangReq, WuJiang>("WuJiangDetail", req, delegate(WuJiang wj)
            {
                // 添加到缓存
                wuJCache.UpdateWuJiangDetail(wj);

                if (onFinished != null)
                {
                    onFinished.Invoke(wj);
                }
            }, onError);
    }

    ////////////////武将升星//////////////////
    /// <summary>
    /// 武将升星
    /// </summary>
    /// <param name='wuJiangName'>
    /// 武将名称
    /// </param>
    public void WuJiangStarup(string wuJiangName, int star, Action<int> onFinished, Action onError)
    {
        var req = new WuJiangBreakupReq();
        req.name = wuJiangName;
        req.star = star;
        // The star level to reach is sent together with the name. The reply's breakupStatus
        // decides whether the caches change.
        HttpRequest<WuJiangBreakupReq, WuJiangBreakupResp>("WuJiangBreakup", req, delegate(WuJiangBreakupResp resp)
            {
                // Only SUC and WUJIANG_BREAKUP_MAX_STAR update the detail and base info and call
                // back with the status. Soul or silver shortage and any other status end silently,
                // with no cache change and no onFinished.
                switch ((Command)resp.breakupStatus)
                {
                    case Command.SUC:
                    case Command.WUJIANG_BREAKUP_MAX_STAR:
                        wuJCache.UpdateWuJiangDetail(resp.detail);
                        wuJCache.UpdateWuJiangInfo(resp.wuJiangBase);
                        if (onFinished != null)
                        {
                            onFinished(resp.breakupStatus);
                        }
                        break;
                    case Command.WUJIANG_BREAKUP_SOUL_NOT_ENOUGH:
                        break;
                    case Command.WUJIANG_BREAKUP_SILVER_NOT_ENOUGH:
                        break;

                    default:
                        break;
                }
            }, onError, true, true, true, false);
    }

    /// <summary>
    /// 武将升级
    /// </summary>
    public void WuJiangLevelup(string wuJiangName, int level, int yaoshuiID, Action<int> onFinished, Action onError)
    {
        var req = new WuJiangLevelupReq();
        req.wuJiangName = wuJiangName;
        req.yaoshuiID = yaoshuiID;
        req.level = level;
        // Levels the general with the given potion id. The caches change only for SUC or
        // WUJIANG_LEVELUP_MAX_LEVEL.
        HttpRequest<WuJiangLevelupReq, WuJiangLevelupResp>("WuJiangLevelup", req, delegate(WuJiangLevelupResp resp)
            {
                // On success or max level, the detail and the used potion's bag entry are
                // refreshed before the callback gets the status. An item shortage or any other
                // status gives the caller no callback.
                switch ((Command)resp.status)
                {
                    case Command.SUC:
                    case Command.WUJIANG_LEVELUP_MAX_LEVEL:
                        wuJCache.UpdateWuJiangDetail(resp.wuJiang);
                        wuJCache.UpdatePackageItem(resp.yaoshui);
                        if (onFinished != null)
                        {
                            onFinished(resp.status);
                        }
                        break;
                    case Command.WUJIANG_LEVELUP_ITEM_NOT_ENOUGH:
                        break;

                    default:
                        break;
                }
            }, onError, true, true, true, false);
    }

    /// <summary>
    /// 一键武将升级
    /// </summary>
    public void WuJiangAutoLevelup(string wuJiangName, Action<int> onFinished, Action onError)
    {
        var req = new WuJiangAutoLevelupReq();
        req.name = wuJiangName;
        // One request levels as far as the server allows. On success or max level, the detail and
        // every changed bag item are refreshed; any other status ends without a callback.
        HttpRequest<WuJiangAutoLevelupReq, WuJiangAutoLevelupResp>("WuJiangAutoLevelup", req, delegate(WuJiangAutoLevelupResp resp)
            {
                switch ((Command)resp.status)
                {
                    case Command.SUC:
                    case Command.WUJIANG_LEVELUP_MAX_LEVEL:
					wuJCache.UpdateWuJiangDetail(resp.wuJiang);
					wuJCache.UpdatePackageItems(resp.items);
					if (onFinished != null)
					{
						onFinished(resp.status);
					}
                        break;
                    
                    default:
                        break;
                }
            }, onError, true, true, true, false);
    }

    /// <summary>
    /// 强化杀意
    /// </summary>
    public void UpgradeWuJiangKillLevel(string name, Action<UpgradeWuJiangKillResp> onFinished, Action onError)
    {
        var req = new UpgradeWuJiangKillReq();
        req.name = name;
        HttpRequest<UpgradeWuJiangKillReq, UpgradeWuJiangKillResp>("UpgradeWuJiangKillLevel", req,
            delegate(UpgradeWuJiangKillResp resp)
            {
                // The detail is refreshed and the whole reply goes to the caller, whatever status
                // it carries.
                wuJCache.UpdateWuJiangDetail(resp.wuJiang);
                if (onFinished != null)
                {
                    onFinished(resp);
                }
            }, onError, true, true, true, false);
    }

    /// <summary>
    /// 使用杀意道具
    /// </summary>
    public void UseWuJiangKillItem(string wuJiangName, int id, Action<int> onFinished, Action onError)
    {
        var req = new UseWuJiangKillItemReq();
        req.wuJiangName = wuJiangName;
        req.killItemID = id;
        HttpRequest<UseWuJiangKillItemReq, UseWuJiangKillItemResp>("UseWuJiangKillItem", req,
            delegate(UseWuJiangKillItemResp resp)
            {
                // The general's detail and the used item's bag entry are refreshed for any reply,
                // and then the status is passed on.
                wuJCache.UpdateWuJiangDetail(resp.wuJiang);
                wuJCache.UpdatePackageItem(resp.item);
                if (onFinished != null)
                {
                    onFinished(resp.status);
                }
            }, onError, true, true, true, false);
    }

    /// <summary>
    /// 装备强化
    /// </summary>
    public void EquipBreakup(string owner, int equipType, int breakLevel, Action<int> onFinished, Action onError)
    {
        var req = new EquipBreakupReq();
        req.owner = owner;
        req.equipType = equipType;
        req.breakLevel = breakLevel;
        HttpRequest<EquipBreakupReq, EquipBreakupResp>("EquipBreakup", req,
            delegate(EquipBreakupResp resp)
            {
                // SUC and WUJIANG_BREAKUP_FRAG_NOT_ENOUGH both refresh the general and both
                // material bag entries and report the status, so the caller tells them apart by
                // the value. Any other status does nothing.
                switch ((Command)resp.status)
                {
                    case Command.WUJIANG_BREAKUP_FRAG_NOT_ENOUGH:
                    case Command.SUC:
                    wuJCache.UpdateWuJiangDetail(resp.wuJiang);
                    wuJCache.UpdatePackageItem(resp.mat1);
                    wuJCache.UpdatePackageItem(resp.mat2);
                    if (onFinished != null)
                    {
                        onFinished(resp.status);
                    }
                        break;
                }
            }, onError);
    }

    /// <summary>
    /// 武将装备升级
    /// </summary>
    public void LevelupEquip(string owner, int level, int equipType, Action<int> onFinished, Action onError)
    {
        var req = new EquipLevelupReq();
        req.owner = owner;
        req.level = level;
        req.equipType = equipType;
        HttpRequest<EquipLevelupReq, EquipLevelupResp>("LevelupEquip", req,
            delegate(EquipLevelupResp resp)
            {
                // Silver shortage, max level and success all refresh the general and the player
                // and report the status. The caller reads the code to know whether anything was
                // gained.
                switch ((Command)resp.status)
                {
                    case Command.WUJIANG_LEVELUP_SILVER_NOT_ENOUGH:
                    case Command.WUJIANG_LEVELUP_MAX_LEVEL:
                    case Command.SUC:
                        wuJCache.UpdateWuJiangDetail(resp.wuJiang);
                        playerInfo.CopyFrom(resp.playerInfo);
                        if (onFinished != null)
                        {
                            onFinished(resp.status);
                        }
                        break;
                }
            }, onError, true, true, true, false);
    }

    /// <summary>
    /// 一键升级装备
    /// </summary>
    public void AutoLevelupEquip(string owner, int level, int equipType, Action<EquipAutoLevelupResp> onFinished,
        Action onError)
    {
        var req = new EquipLevelupReq();
        req.owner = owner;
        req.level = level;
        req.equipType = equipType;
        // AutoLevelupEquip reuses EquipLevelupReq. The extended reply's wuJiang and playerInfo go
        // to the caches, and its inner resp goes to the caller.
        HttpRequest<EquipLevelupReq, EquipAutoLevelupRespExt>("AutoLevelupEquip", req,
            delegate(EquipAutoLevelupRespExt resp1)
            {
                wuJCache.UpdateWuJiangDetail(resp1.wuJiang);
                playerInfo.CopyFrom(resp1.playerInfo);
                if (onFinished != null)
                {
                    onFinished(resp1.resp);
                }
            }, onError, true, true, true, false);
    }

    /// <summary>
    /// 一键升级装备
    /// </summary>
    public void AutoLevelupAllEquip(string owner, Action<EquipAutoLevelupResp> onFinished, Action onError)
    {
        // Only owner is set. level and equipType keep their defaults for the AutoLevelupAllEquip
        // endpoint.
        var req = new EquipLevelupReq();
        req.owner = owner;
        HttpRequest<EquipLevelupReq, EquipAutoLevelupRespExt>("AutoLevelupAllEquip", req,
            delegate(EquipAutoLevelupRespExt resp1)
            {
                wuJCache.UpdateWuJiangDetail(resp1.wuJiang);
                playerInfo.CopyFrom(resp1.playerInfo);
                if (onFinished != null)
                {
                    onFinished(resp1.resp);
                }
            }, onError, true, true, true, false);
    }

    ////////////////技能//////////////////
    /// <summary>
    /// 技能升星
    /// </summary>
    public void SkillBreakup(string owner, int breakLevel, int type, Action<int> onFinished, Action onError)
    {
        var req = new SkillBreakupReq();
        req.owner = owner;
        req.type = type;
        req.breakLevel = breakLevel;
        HttpRequest<SkillBreakupReq, SkillBreakupResp>("SkillBreakup", req, delegate(SkillBreakupResp resp)
            {
                // No cache is written here. SUC and fragment shortage both reach the caller with
                // the status, and other statuses end silently.
                switch ((Command)resp.status)
                {
                    case Command.WUJIANG_BREAKUP_FRAG_NOT_ENOUGH:
                    case Command.SUC:
                        if (onFinished != null)
                        {
                            onFinished(resp.status);
                        }
                        break;
                }
            }, onError, true, true, true, false);
    }

    /// <summary>
    /// 技能升级
    /// </summary>
    public void SkillLevelup(string owner, int level, int type, Action<int> onFinished, Action onError)
    {
        var req = new SkillLevelupReq();
        req.owner = owner;
        req.type = type;
        req.level = level;
        HttpRequest<SkillLevelupReq, SkillLevelupResp>("SkillLevelup", req, delegate(SkillLevelupResp resp)
            {
                // Same rule as LevelupEquip: silver shortage, max level and success refresh the
                // general and the player, then report the status.
                switch ((Command) resp.status)
                {
                    case Command.WUJIANG_LEVELUP_SILVER_NOT_ENOUGH:
                    case Command.WUJIANG_LEVELUP_MAX_LEVEL:
                    case Command.SUC:
                        wuJCache.UpdateWuJiangDetail(resp.wuJiang);
                        playerInfo.CopyFrom(resp.playerInfo);
                        if (onFinished != null)
                        {
                            onFinished(resp.status);
                        }
                        break;
                }
            }, onError, true, true, true, false);
    }

    ////////////////刷新技能强化次数//////////////////
    /// <summary>
    /// 刷新技能强化次数
    /// </summary>
    public void ResetSkillNum(Action<bool> onFinished, Action onError)
    {
        ServerAccept p = new ServerAccept();
        HttpRequest<ServerAccept, ResetSkillNumResp> ("ResetSkillNum", p, delegate(ResetSkillNumResp resp) {
            // On a failed reset the handler returns without touching playerInfo and without
            // calling onFinished, so the caller only ever receives true.
            if(!resp.success)
            {
                return;
            }
            playerInfo.CopyFrom(resp.playerInfo);
            if(onFinished != null)
            {
                onFinished.Invoke(resp.success);
            }
        }, onError, true, true, true, false);
    }

    ////////////////pve//////////////////
    /// <summary>
    /// 初始化pve
    /// </summary>
    public void InitPVE(int daGuanID, int xiaoGuanID, Action<InitPVEResp> onFinished, Action onError)
    {
        DaGuanDetail daGuan = null;
        // A positive id is looked up directly. Id 0 falls back to the current chapter when one is
        // set. Any other case, such as a negative id, or 0 with no current chapter, leaves daGuan
        // null.
        if (daGuanID > 0)
        {
            daGuan = pveCache.GetDaGuanDetail(daGuanID);
        }
        else if (daGuanID == 0 && pveCache.currentDaGuanIndex > 0)
        {
            daGuan = pveCache.GetDaGuanDetail(pveCache.currentDaGuanIndex);
        }

        // On a miss the chapter is fetched with the id as passed, and the answer is handed on as
        // the current chapter without being stored in pveCache.
        if (daGuan == null)
        {
            DaGuanDetailReq pBReq = new DaGuanDetailReq();
            pBReq.daguanID = daGuanID;
            HttpRequest<DaGuanDetailReq, DaGuanDetail>("LoadPVEDaGuanDetail", pBReq, delegate(DaGuanDetail resp)
                {
                    var res = new InitPVEResp();
                    res.daguans = pveCache.daGuans;
                    res.currentDaGuanIndex = pveCache.currentDaGuanIndex;
                    res.currentXiaoGuanIndex = pveCache.currentXiaoGuanIndex;

                    res.currentDaGuan = resp;

                    // 处理回调
                    if (onFinished != null)
                    {
                        onFinished.Invoke(res);
                    }
                }, onError);
        }
        else
        {

            // On a hit the answer is built the same way from the cache: the chapter list, the
            // current indexes and the found chapter.
            var res = new InitPVEResp();
            res.daguans = pveCache.daGuans;
            res.currentDaGuanIndex = pveCache.currentDaGuanIndex;
            res.currentXiaoGuanIndex = pveCache.currentXiaoGuanIndex;

            res.currentDaGuan = daGuan;

            // 处理回调
            if (onFinished != null)
            {
                onFinished.Invoke(res);
            }
        }
    }

    /// <summary>
    /// 加载pve大关
    /// </summary>
    public void LoadPVEDaGuanDetail(int daguanID, Action<DaGuanDetail> onFinished, Action onError)
    {
        // Id 0 means the current chapter, read through CurrentDaGuanIndex.
        if (daguanID == 0)
        {// 默认获取当前关卡
            daguanID = CurrentDaGuanIndex;
        }

        DaGuanDetail daGuan = null;
        // Only a positive id is looked up in the cache. A negative id always goes to the server,
        // and the fetched chapter is passed on without being cached.
        if (daguanID > 0)
        {
            daGuan = pveCache.GetDaGuanDetail(daguanID);
        }

        if (daGuan == null)
        {
            DaGuanDetailReq req = new DaGuanDetailReq();
            req.daguanID = daguanID;
            HttpRequest<DaGuanDetailReq, DaGuanDetail>("LoadPVEDaGuanDetail", req, delegate(DaGuanDetail daguan)
                {
                    // 处理回调
                    if (onFinished != null)
                    {
                        onFinished.Invoke(daguan);
                    }
                }, onError);
        }
        else
        {
            if (onFinished != null)
            {
                onFinished.Invoke(daGuan);
            }
        }
    }

    /// <summary>
    /// 加载阵型中的武将名
    /// </summary>
    /// <param name='formation'></param>
    /// <param name='onFinished'></param>
    /// <param name='onError'></param>
    public void LoadFormation(Formation formation, Func<WuJiangBase, bool> cond, Action<FormationResp<FormationWuJiangEx>> onFinished,
                                                  Action onError)
    {
        var resp = new FormationResp<FormationWuJiangEx>();

        // Runs without any request. The generals are sorted first, then filtered by cond, or all
        // are taken when cond is null.
        wuJCache.Sort(false);

        // Each general found is wrapped in a FormationWuJiangEx, in the sorted order.
        var wujiangs = cond != null ? wuJCache.FindWuJiangs(cond) : GetAllWuJiangs();
       
        for (var i = 0; i < wujiangs.Count; i++)
        {
            var wujiang = new FormationWuJiangEx();
            wujiang.wuJiang = wujiangs[i];
            resp.wuJiangs.Add(wujiang);
        }
        
        // The formation's names are copied into the answer beside the general list. onError is
        // never used.
        resp.formationWuJiangs.AddRange(formation.wuJiangs);

        if (onFinished != null)
        {
            onFinished(resp);
        }

    }

    /// <summary>
    /// pve战斗结束
    /// </summary>
    public void DoPVEBattleEnd(int daguanID, int xiaoguanID, bool isWin, int activeCount, List<KillWuJiangItem> killItems,
        int duration, Action<BattleEndResp> onFinished, Action onError)
    {
        PVEBattleEndReq req = new PVEBattleEndReq();
        req.daguanID = daguanID;
        req.xiaoguanID = xiaoguanID;
        req.isWin = isWin;
        req.activePlayerCount = activeCount;
        req.killItems = killItems;
        req.duration = duration;
        // Reports the battle result, kill items and duration. The caches are updated through
        // UpdatePVEInfo before the caller sees the inner battle result.
        HttpRequest<PVEBattleEndReq, PVEBattleResp>("PVEBattleEnd", req, delegate(PVEBattleResp resp)
            {
                UpdatePVEInfo(resp);
                // 处理回调
                if (onFinished != null)
                {
                    onFinished.Invoke(resp.battleEndResp.resp);
                }
            }, onError);
    }

    /// <summary>
    /// pve扫荡
    /// </summary>
    public void PVESaoDang(int daguanID, int xiaoguanID, int count, Action<BattleEndResp> onFinished, Action onError)
    {
        PVESaoDangReq req = new PVESaoDangReq();
        req.daguanID = daguanID;
        req.xiaoguanID = xiaoguanID;
        req.count = count;
        // A sweep replies with the same PVEBattleResp as a battle, so the same cache update runs
        // for it.
        HttpRequest<PVESaoDangReq, PVEBattleResp>("PVESaoDang", req, delegate(PVEBattleResp resp)
            {
                UpdatePVEInfo(resp);
                // 处理回调
                if (onFinished != null)
                {
                    onFinished.Invoke(resp.battleEndResp.resp);
                }
            }, onError, true, true, true, false);
    }

    /// <summary>
    /// The answer of a battle or a sweep goes to the caches: the player, the stage and its chapter, the frontier,
    /// the generals (with their kills) and the bag.
    /// </summary>
    private void UpdatePVEInfo(PVEBattleResp resp)
    {
        pveCache.UpdateDaGuanDetailInfo(resp.currentDaGuan);
        pveCache.UpdateXiaoGuan(resp.currentXiaoGuan);
        // The next stage and a newly opened chapter are optional in the reply and are stored only
        // when present.
        if (resp.nextXiaoGuan != null)
            pveCache.UpdateXiaoGuan(resp.nextXiaoGuan);
        if (resp.newDaGuan != null)
            pveCache.UpdateDaGuanDetail(resp.newDaGuan);
        // The current chapter and stage indexes are always overwritten, so after a win they point
        // wherever the server moved them.
        pveCache.currentDaGuanIndex = resp.currentDaGuanIndex;
        pveCache.currentXiaoGuanIndex = resp.currentXiaoGuanIndex;
        wuJCache.UpdateWuJiangDetails(resp.battleEndResp.wuJiangDetails);
        AssetChange(resp.battleEndResp.playerInfo, resp.battleEndResp.infos, resp.battleEndResp.packageItems);
        // Each general in the battle result gets its kill count written to wuJCache by name.
        foreach (BattleEndWuJiang current in resp.battleEndResp.resp.wuJiangs)
            wuJCache.UpdateWuJiangKillNum(current.name, current.killNum);
    }

    /// <summary>
    /// 猎轲扫荡
    /// </summary>
    public void LieZhuanSaoDang(string wujiangName, int xiaoguanID, int count, Action<BattleEndResp> onFinished, Action onError)
    {
        LieZhuanSaoDangReq req = new LieZhuanSaoDangReq();
        req.wuJiangName = wujiangName;
        req.xiaoguanId = xiaoguanID;
        req.count = count;
        // Sweeps one stage of the named general's biography count times.
        HttpRequest<LieZhuanSaoDangReq, LieZhuanBattleResp>("LieZhuanSaoDang", req, delegate(LieZhuanBattleResp resp)
            {
                // As after a biography battle, the stage, generals, bag and player come from the answer.
                wuJCache.UpdateLieZhuanItem(resp.lieZhuan);
                wuJCache.UpdateWuJiangDetails(resp.battleEndResp.wuJiangDetails);
                AssetChange(resp.battleEndResp.playerInfo, resp.battleEndResp.infos, resp.battleEndResp.packageItems);
                // 处理回调
                if (onFinished != null)
                {
                    onFinished.Invoke(resp.battleEndResp.resp);
                }
            }, onError, true, true, true, false);
    }

    /// <summary>
    /// 群雄扫荡
    /// </summary>
    public void QunXiongSaoDang(int daguanID, int xiaoguanID, int count, Action<BattleEndResp> onFinished, Action onError)
    {
        QunXiongSaoDangReq req = new QunXiongSaoDangReq();
        req.daguanID = daguanID;
        req.xiaoguanID = xiaoguanID;
        req.count = count;
        HttpRequest<QunXiongSaoDangReq, QunXiongBattleEndResp>("QunXiongSaoDang", req, delegate(QunXiongBattleEndResp resp)
        {
            // Sweep data goes through UpdateQunXiongInfo, then the player, generals and bag
            // through AssetChange, before the callback.
            UpdateQunXiongInfo(resp);
            AssetChange(resp.battleEndResp.playerInfo, resp.battleEndResp.infos, resp.battleEndResp.packageItems);
            // 处理回调
            if (onFinished != null)
            {
                onFinished.Invoke(resp.battleEndResp.resp);
            }
        }, onError, true, true, true, false);
    }

    /// <summary>
    /// 获取扫荡相关
    /// </summary>
    public void GetPVESaoDangInfo(int daguanID, int xiaoguanID, Action<XiaoGuan> onFinished, Action onError)
    {
        // The stage is looked up in pveCache first. On a miss the whole chapter is fetched.
        var xiaoGuan = pveCache.GetXiaoGuan(daguanID, xiaoguanID);
        if (xiaoGuan == null)
        {
            DaGuanDetailReq pBReq = new DaGuanDetailReq();
            pBReq.daguanID = daguanID;
            HttpRequest<DaGuanDetailReq, DaGuanDetail>("LoadPVEDaGuanDetail", pBReq, delegate(DaGuanDetail resp)
            {
                // List.Find gives null when no stage has that id, so the caller may get null.
                var res = resp.xiaoGuans.Find(x => x.id == xiaoguanID);
                onFinished(res);
            }, onError);
        }
        else
        {
            onFinished(xiaoGuan);
        }
    }

    /// <summary>
    /// 获取猎轲扫荡
    /// </summary>
    public void GetLieZhuanSaoDangInfo(string wujiangName, int xiaoguanID, Action<LieZhuanXiaoGuan> onFinished, Action onError)
    {
        // The cached biography is used when present. Otherwise it is fetched with LieZhuanDetail
        // and passed on without being stored.
        var item = wuJCache.FindLieZhuanItem(wujiangName);
        if (item != null)
        {
            if (onFinished != null)
            {
                onFinished(item.FindXiaoGuan(xiaoguanID));
            }
        }
        else
        {
            LieZhuanReq pBReq = new LieZhuanReq();
            pBReq.wuJiangName = wujiangName;
            HttpRequest<LieZhuanReq, LieZhuanItem>("LieZhuanDetail", pBReq, delegate(LieZhuanItem resp)
            {
                if (onFinished != null)
                {
                    onFinished(resp.FindXiaoGuan(xiaoguanID));
                }
            }, onError);    
        }
    }

    /// <summary>
    /// 获取扫荡大关信息
    /// </summary>
    /// <param name="daguanID">大关卡ID</param>
    public HengSaoDaGuanInfo GetHengSaoDaGuanInfo(int daguanID)
    {
        // A plain cache lookup with no request, so it only sees chapters already loaded into
        // hengsaoCache.
        return hengsaoCache.FindDaGuanInfo(daguanID);
    }

    /// <summary>
    /// 获取扫荡小关信息
    /// </summary>
    /// <param name="daguanID">大关卡ID</param>
    /// <param name="xiaoguanID">小关卡ID</param>
    public HengSaoXiaoGuanInfo GetHengSaoXiaoGuanInfo(int daguanID, int xiaoguanID)
    {
        return hengsaoCache.FindXiaoGuanInfo(daguanID, xiaoguanID);
    }

    /// <summary>
    /// Same as the sweep lookups: it reads qunxiongCache only and makes no request.
    /// </summary>
    public QunXiongDaGuanInfo GetQunXiongDaGuanInfo(int daguanID)
    {
        return qunxiongCache.FindDaGuanInfo(daguanID);
    }

    /// <summary>
    /// 获取群雄逐鹿扫荡小关信息
    /// </summary>
    /// <param name="daguanID">大关卡ID</param>
    /// <param name="xiaoguanID">小关卡ID</param>
    public QunXiongXiaoGuanInfo GetQunXiongXiaoGuanInfo(int daguanID, int xiaoguanID)
    {
        return qunxiongCache.FindXiaoGuanInfo(daguanID, xiaoguanID);
    }

    /// <summary>
    /// 有偿购买挑战次数
    /// </summary>
    public void BuyPVECount(int daguanID, int xiaoguanID, Action<bool> onFinished, Action onError)
    {
        var req = new BuyPVECountReq();
        req.daguanID = daguanID;
        req.xiaoguanID = xiaoguanID;
        HttpRequest<BuyPVECountReq, BuyPVECountResp>("BuyPVECount", req, delegate(BuyPVECountResp resp)
            {
                // The player and the stage are updated only on success. The callback still runs
                // with false on failure, unlike ResetSkillNum.
                if (resp.success)
                {
                    playerInfo.CopyFrom(resp.playerInfo);
                    pveCache.UpdateXiaoGuan(resp.xiaoGuan);
                }
                // 处理回调
                if (onFinished != null)
                {
                    onFinished.Invoke(resp.success);
                }
            }, onError, true, true, true, false);
    }

    ////////////////引导相关//////////////////
    public void CheckGuide(GuideListPB req, Action<GuideListPB> onFinished, Action onError)
    {
        // Goes straight through HttpBehaviour.Request instead of HttpRequest. The err string is
        // not read, so onFinished receives resp whatever err holds, and onError is never passed
        // on.
        SingletonBehaviour<HttpBehaviour>.instance.Request<GuideListPB, GuideListPB>("CheckGuide", req, delegate(string err, GuideListPB resp)
            {
                // 处理回调
                if (onFinished != null)
                {
                    onFinished.Invoke(resp);
                }
            }, true, true, true, true, false, false);
    }

    ////////////////布阵//////////////////
    /// <summary>
    /// 更换武将
    /// </summary>
    public void ChangeFormation(List<string> wuJiangs, Action onFinished, Action onError)
    {
        ChangeFormationReq req = new ChangeFormationReq();
        req.wuJiangs = wuJiangs;
        HttpRequest<ChangeFormationReq, Formation>("ChangeFormation", req, delegate(Formation resp)
            {
                // The server's formation replaces the cached one, so the cache holds what the
                // server accepted rather than the list that was sent.
                wuJCache.UpdateFormation(resp);
                // 处理回调
                if (onFinished != null)
                {
                    onFinished.Invoke();
                }
            }, onError);
    }


    ////////////////关卡加载////////////////
    IEnumerator doGuideStepFinished(GuideListPB list)
    {
        var req = new GuideFinishReq();
        req.guideList = list;

        // 保存当前进行到的引导据不
        HttpRequest<GuideFinishReq, GuideListPB>("GuideStepFinished", req, delegate(GuideListPB gl)
            {
                // On success, guideCompleted is taken from the first player guide entry's finished
                // flag. Failures run an empty handler.
                playerInfo.guideCompleted =  gl.playerGuides[0].finished;
            }, delegate()
            {

            }, false);
        // The coroutine only starts the request and yields one frame. It does not wait for the
        // reply.
        yield return null;
    }


    /// <summary>
    /// 引导结束，请求服务器引导未完成下一步
    /// </summary>
    /// <param name='list'></param>
    public void GuideStepFinished(GuideListPB list)
    {
        // Starts the guide-step coroutine and returns at once.
        StartCoroutine(doGuideStepFinished(list));
    }

    public void StartLevel<T>(string url, T request)
    {
        // Clearing isInited makes the next DoLoadMain, from LoadMain or a RefreshTime tick, run a
        // full sync before the level starts.
        isInited = false;
        SingletonBehaviour<LevelBehaviour>.instance.StartLevel<T>(url, request);
    }
    
    /// <summary>
    /// 掉落武将碎片引导
    /// </summary>
    public void DropGuide(string itemName, Action<DropGuideResp> onFinished, Action onError)
    {
        var req = new DropGuideReq();
        req.itemName = itemName;

        // The caller's callbacks go straight to HttpRequest, with no cache update in between.
        HttpRequest<DropGuideReq, DropGuideResp>("DropGuide", req, onFinished, onError);
    }

	/// <summary>
	/// 获取PVP排位日志信息
	/// </summary>
	/// <param name="onFinished"></param>
	/// <param name="onError"></param>
	public void GetPVPInfo(Action<PVPInfo> onFinished, Action onError)
	{
	    var req = new PVPReq();
        // The request carries the cached player's id.
        req.playerId = playerInfo.playerId;

        HttpRequest<PVPReq, PVPInfo>("GetPVPInfo", req, delegate(PVPInfo pvpInfo)
            {
                if (onFinished != null)
                {
                    // The cache update sits inside the null check, so it runs only when a callback
                    // is given. The caller receives what UpdatePvpInfo returns, not the raw reply.
                    onFinished(this.pvpCache.UpdatePvpInfo(pvpInfo));
                }
            }, onError, true, true, true, false);
	}

    /// <summary>
    /// 初始化竞技场排名
    /// </summary>
    /// <param name="onFinished"></param>
    /// <param name="onError"></param>
    public void InitPVPLadder(int count, Action<PVPLadderResp> onFinished, Action onError)
    {
        var req = new PVPLadderReq();
        req.count = count;

        // Passes the callbacks straight through, with no caching.
        HttpRequest<PVPLadderReq, PVPLadderResp>("InitPVPLadder", req, onFinished, onError);
    }

    public void InitPVPFightRecord(int count, Action<PVPFightRecordResp> onFinished, Action onError)
    {
        // The fight record requests reuse PVPLadderReq with only count set; the endpoint name
        // alone tells them apart.
        var req = new PVPLadderReq();
        req.count = count;

        HttpRequest<PVPLadderReq, PVPFightRecordResp>("InitPVPFightRecord", req, onFinished, onError);
    }

    public void InitCrossPVPFightRecord(int count, Action<PVPFightRecordResp> onFinished, Action onError)
    {
        var req = new PVPLadderReq();
        req.count = count;

        HttpRequest<PVPLadderReq, PVPFightRecordResp>("InitCrossPVPFightRecord", req, onFinished, onError);
    }

    /// <summary>
    /// 初始化王者战报
    /// </summary>
    public void InitWangZheFightRecord(int count, Action<PVPFightRecordResp> onFinished, Action onError)
    {
        var req = new PVPLadderReq();
        req.count = count;

        HttpRequest<PVPLadderReq, PVPFightRecordResp>("InitWangZheFightRecord", req, onFinished, onError);
    }

    /// <summary>
    /// 获取背包中所有物品（碎片+道具+等级装备+将灵碎片）
    /// </summary>
    public void listPackageItems(Action<PackagePlayerItems> onFinished, Action onError)
    {
        var items = new PackagePlayerItems();
        // Starts from the bag items returned by GetPackageItems(null), then adds one entry for
        // every general holding souls.
        items.items = GetPackageItems(null);

        // Only generals with soulCount above zero become bag entries. Runs without any request,
        // and onError is not used.
        var fragments = wuJCache.FindWuJiangs(delegate(WuJiangBase wujiang) { return wujiang.soulCount > 0; });
        fragments.ForEach(delegate(WuJiangBase wuJiang)
        {
            items.items.Add(transSoulToPackageItem(wuJiang));
        });

        if (onFinished != null)
        {
            onFinished(items);
        }
    }

    public PackageItemInfo transSoulToPackageItem(WuJiangBase wuJiang)
    {
        var packageItem = new PackageItemInfo();

        // A general named X with soulCount 12 becomes item "soul_X" with count 12, type soul, and
        // the general's price.
        packageItem.itemId = "soul_" + wuJiang.name;
        packageItem.count = wuJiang.soulCount;
        packageItem.itemType = (int) PackageItemType.soul;
        packageItem.price = wuJiang.price;

        return packageItem;
    }

    /// <summary>
    /// 使用物品
    /// </summary>
    public void useItem(string itemId, bool isBatchUse, Action<PackageResp> onFinished, Action onError)
    {
        var req = new PackageUseItem();
        req.itemId = itemId;
        req.isBatchUse = isBatchUse;

        HttpRequest<PackageUseItem, PackageResp>("useItem", req, delegate(PackageResp pkResp)
            {
                // Player, generals and bag are refreshed from the reply before the caller gets the
                // whole reply.
                AssetChange(pkResp.playerInfo, pkResp.infos, pkResp.items);
                if (onFinished != null)
                {
                    onFinished(pkResp);
                }
            }, onError, true, true, true, false);
    }

    /// <summary>
    /// 出售物品
    /// </summary>
    public void sellItem(string itemId, int count, Action<bool> onFinished, Action onError)
    {
        var req = new PackageSellItem();
        req.itemId = itemId;
        req.sellCount = count;

        // Same cache update as useItem, but the caller receives only the success flag.
        HttpRequest<PackageSellItem, PackageResp>("sellItem", req, delegate(PackageResp pkResp)
            {
                AssetChange(pkResp.playerInfo, pkResp.infos, pkResp.items);
                if (onFinished != null)
                {
                    onFinished(pkResp.success);
                }
            }, onError, true, true, true, false);
    }

    /// <summary>
    /// 批量出售物品
    /// </summary>
    public void sellItems(PackageSellItems req, Action<bool> onFinished, Action onError)
    {
        // The caller builds the batch request. The handling matches sellItem.
        HttpRequest<PackageSellItems, PackageResp>("sellItems", req, delegate(PackageResp pkResp)
            {
                AssetChange(pkResp.playerInfo, pkResp.infos, pkResp.items);
                if (onFinished != null)
                {
                    onFinished(pkResp.success);
                }
            }, onError, true, true, true, false);
    }

    ////////////////商店//////////////////
    
    public void InitStore(string typeId, Action<StoreResp> onFinished, Action onError)
    {
        var req = new StoreReq();
        req.typeId = typeId;
        HttpRequest<StoreReq, StoreResp>("InitStore", req, delegate(StoreResp resp)
        {
            // The store reply is stored in wuJCache before the caller sees it.
            wuJCache.UpdateStoreResp(resp);
            // 处理回调
            if (onFinished != null)
            {
                onFinished.Invoke(resp);
            }
        }, onError, true, true, true, false);
    }

    public void RefreshStore(string typeId, Action<StoreRefreshResp> onFinished, Action onError)
    {
        var req = new StoreReq();
        req.typeId = typeId;
        // Unlike InitStore, the refresh reply is passed on without any cache write.
        HttpRequest<StoreReq, StoreRefreshResp>("RefreshStore", req, delegate(StoreRefreshResp resp)
        {
            // 处理回调
            if (onFinished != null)
            {
                onFinished.Invoke(resp);
            }
        }, onError, true, true, true, false);
    }

    /// <summary>
    /// 获取刷新商店的物品
    /// </summary>
    /// <returns>刷新商店的物品列表</returns>
    /// <param name="typeId">商店类型</param>
    public List<StoreRefreshItem> GetStoreRefreshItemList(string typeId)
    {
        // Filters the cached refresh items by store type. When no item matches, the result is an
        // empty list, never null.
        return wuJCache.storeRefreshItems.FindAll(item => item.typeId == typeId);
    }
}
