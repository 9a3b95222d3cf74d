/*
 * Wraps each game request in a method that sends it through m_httpManager.Send with a request
 * object and a typed callback, then folds the reply into shared client state before telling the
 * caller. In most handlers the player snapshot is copied into playerInfo first. Generals, package
 * items and mode data are then merged into caches such as wuJCache, payCache, mailCache, pvpCache
 * and alwaysAttackCache. The optional onFinished runs last, so callers read state that is already
 * updated. Battle-end handlers also set isInited, some handlers do nothing while isEnteredGame is
 * false, and payment checks pass through doOnPayStatics and DoCheckOrderResp before the caller
 * hears back.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public sealed partial class HttpWrapper : SingletonBehaviour<HttpWrapper>
{
    /// <summary>
    /// Buys one store item by type id. The player snapshot is applied first, then the bought item,
    /// general info, store entry, fight soul and secret item are merged into their caches.
    /// onFinished receives the server's success flag only after all of these updates.
    /// </summary>
    public void doBuyStoreGoodItem(string typeId, System.Action<bool> onFinished = null)
    {
        m_httpManager.Send(ServiceRequestAction.STORE_USER_BUY, new StoreBuyItemReq(typeId), (StoreBuyItemResp resp) => {
            playerInfo.CopyFrom(resp.playerInfo);

            wuJCache.UpdatePackageItem(resp.item);
            wuJCache.UpdateWuJiangInfo(resp.info);
            wuJCache.UpdateStoreItem(resp.storeItem);

            fightSoulCache.UpdateFightSoul(resp.fightSoulItem);

            // secretItem goes through the same UpdatePackageItem call as resp.item, so both end up
            // in the package cache.
            wuJCache.UpdatePackageItem(resp.secretItem);
            if (onFinished != null)
            {
                onFinished(resp.success);
            }
        });

    }

    /// <summary>
    /// The typeId is not part of the request. The refresh returns a list of items, and only the
    /// entry whose typeId matches is handed to onFinished; no cache is updated.
    /// </summary>
    public void doRefreshStoreItemByType(string typeId, System.Action<StoreRefreshItem> onFinished = null)
    {
        m_httpManager.Send(ServiceRequestAction.STORE_USER_REFRESH, new StoreRefreshItemReq(), (StoreRefreshItemResp resp) => {
            StoreRefreshItem item = resp.items.Find(x => x.typeId == typeId);
            if (onFinished != null)
            {
                onFinished(item);
            }
        });
    }

    //获取武将快照
    public void doGetChatHeads(Dictionary<int, BloodWuJiangInfo> wujiangs, int worldChatBeginId, System.Action<ChatHeadsResp> onFinished = null)
    {
        // Builds the request from the names of every general in wuJCache, followed by the names in
        // the optional wujiangs map. A null map just skips the second pass.
        ChatHeadsInfo infos = new ChatHeadsInfo();

        wuJCache.forEachWuJiang(x =>
        {
            infos.wujiangIds.Add(x.name);
        });

        if (wujiangs != null)
        {
            foreach (BloodWuJiangInfo bloodWuJiangInfo in wujiangs.Values)
            {
                infos.wujiangIds.Add(bloodWuJiangInfo.name);
            }
        }

        // SendBeginId comes from the caller's world-chat start id and SendLastId from the last
        // socket message id kept in playerInfo, so the server gets both ends of the range.
        infos.SendBeginId = worldChatBeginId;
        infos.SendLastId = playerInfo.LastSocketMsgId;

        // onFinished is handed straight to Send, so nothing is cached and the caller receives the
        // raw ChatHeadsResp.
        m_httpManager.Send(ServiceRequestAction.SERVER_GET_HEAD_WUJIANG, infos, onFinished);
    }

    public void doGetChatByHeadUrl(string headUrl, System.Action<ChatInfo> onFinished = null)
    {
        // The two zero arguments go to ChatReq as given. The returned head texture is stored on
        // playerInfo before onFinished sees the reply.
        m_httpManager.Send(ServiceRequestAction.SERVER_GET_TXCHAT_DATA, new ChatReq(headUrl, 0, 0), (ChatInfo resp) => {
            playerInfo.headTexture = resp.headTex;
            if (onFinished != null)
            {
                onFinished(resp);
            }
        });
    }

    public void doBuyPvpCount(int count, System.Action<bool> onFinished = null)
    {
        // Buys PvP attempts. The updated player and PvP info are applied before onFinished gets
        // the success flag.
        m_httpManager.Send(ServiceRequestAction.PVP_USER_BUY_PVPCOUNT, new BuyPvpCountReq(count), (BuyPvpCountResp resp) => {
            playerInfo.CopyFrom(resp.playerInfo);
            pvpCache.UpdatePvpInfo(resp.info);
            if (onFinished != null)
            {
                onFinished(resp.success);
            }
        });
    }

    public void doPVPResetCD(System.Action<bool> onFinished = null)
    {
        // Same pattern as doBuyPvpCount: player and PvP state from the reply are applied, then
        // success is reported.
        m_httpManager.Send(ServiceRequestAction.PVP_USER_RESTAR_CD, new PVPResetCDReq(), (PVPResetCDResp resp) => {
            playerInfo.CopyFrom(resp.playerInfo);
            pvpCache.UpdatePvpInfo(resp.info);
            if (onFinished != null)
            {
                onFinished(resp.success);
            }
        });
    }

    public void doPVPechallengeUsers(System.Action<PVPBattleEndResp> onFinished = null)
    {
        // Sends a PVPBattleEndReq under the challenge-user-list action. The player snapshot sits
        // inside resp.battleEnd rather than at the top level of the reply.
        m_httpManager.Send(ServiceRequestAction.PVP_USER_CHALLENGE_USERLIST, new PVPBattleEndReq(), (PVPBattleEndResp resp) => {
            playerInfo.CopyFrom(resp.battleEnd.playerInfo);
            pvpCache.UpdatePvpInfo(resp.pvpInfo);
            // A rank mail is merged only when the reply carries one; a null rankMail leaves
            // mailCache untouched.
            if (resp.rankMail != null)
            {
                mailCache.UpdateMail(resp.rankMail);
            }
            // isInited is set after the caches are updated and before onFinished, as in the other
            // battle-end handlers in this class.
            isInited = true;
            if (onFinished != null)
            {
                onFinished(resp);
            }
        });
    }

    /// <summary>
    /// When the reply names a general, only that general's item is updated and onFinished runs once.
    /// Otherwise every cached item is refreshed, and onFinished runs once per item with
    /// resp.liezhuanDetail set to that item.
    /// </summary>
    public void doGetLieZhuanInitResp(System.Action<LieZhuanInitResp> onFinished)
    {
        // The request body is null and the trailing argument is false. In the else branch the same
        // resp object is reused for every item, so after the loop a caller holding resp sees
        // liezhuanDetail set to the last item.
        m_httpManager.Send(ServiceRequestAction.LIEZHUAN_USER_INIT, null, (LieZhuanInitResp resp) => {
            if (!System.String.IsNullOrEmpty(resp.liezhuanDetail.wjName))
            {
                wuJCache.UpdateLieZhuanItem(resp.liezhuanDetail);
                // The single named general also becomes LieZhuanInfo.instance.curWuJiangName.
                LieZhuanInfo.instance.curWuJiangName = resp.liezhuanDetail.wjName;
                if (onFinished != null)
                {
                    onFinished(resp);
                }
            }
            else
            {
                wuJCache.forEachLieZhuanItem(liezhuanItem =>
                {
                    // Whatever UpdateLieZhuanItem returns replaces liezhuanDetail, so onFinished
                    // sees that value for each item rather than the cached item passed in.
                    resp.liezhuanDetail = wuJCache.UpdateLieZhuanItem(liezhuanItem);
                    if (onFinished != null)
                    {
                        onFinished(resp);
                    }
                });
            }
        }, false);
    }

    public void doDispatchWuJiang(string wjName, int type, int xiaoGuanType, System.Action<LieZhuanItem> onFinished)
    {
        m_httpManager.Send(ServiceRequestAction.LIEZHUAN_USER_DISPATCH, new DispatchWuJiangReq(wjName, type, xiaoGuanType), (LieZhuanItem resp) => {
            // The reply is replaced by the value UpdateLieZhuanItem returns, so onFinished gets
            // that value rather than the raw server item.
            resp = wuJCache.UpdateLieZhuanItem(resp);
            if (onFinished != null)
            {
                onFinished(resp);
            }
        });
    }

    public void doBuyLieZhuanCount(System.Action<bool> onFinished)
    {
        // Buying attempts refreshes the player snapshot and the stage data given to
        // UpdateLieZhuanXiaoGuan before success is reported.
        m_httpManager.Send(ServiceRequestAction.LIEZHUAN_USER_BUY_COUNT, new BuyLieZhuanCountReq(), (BuyLieZhuanCountResp resp) => {
            playerInfo.CopyFrom(resp.playerInfo);
            wuJCache.UpdateLieZhuanXiaoGuan(resp.xiaoGuan);
            if (onFinished != null)
            {
                onFinished(resp.success);
            }
        });
    }

    public void doHandleLieZhuanResult(List<BitBuffer> videoDatas, string randval, System.Action<BattleEndResp> onFinished)
    {
        // Submits the recorded battle data and the random value. The reply wraps a general
        // battle-end response; its player info, formation, general details, general list and
        // package items are merged, along with the returned LieZhuan item.
        m_httpManager.Send(ServiceRequestAction.LIEZHUAN_USER_BATTLEEND, new LieZhuanBattleReq(videoDatas, randval), (LieZhuanBattleResp resp) => {
            playerInfo.CopyFrom(resp.battleEndResp.playerInfo);
            wuJCache.formation.CopyFrom(resp.battleEndResp.formation);
            wuJCache.UpdateLieZhuanItem(resp.lieZhuan);
            wuJCache.UpdateWuJiangDetails(resp.battleEndResp.wuJiangDetails);
            wuJCache.UpdateWuJiangs(resp.battleEndResp.infos);
            wuJCache.UpdatePackageItems(resp.battleEndResp.packageItems);

            // Kill counts are written per general by name from the inner battle result. An empty
            // wuJiangs list updates nothing.
            foreach (var wujiang in resp.battleEndResp.resp.wuJiangs)
            {
                wuJCache.UpdateWuJiangKillNum(wujiang.name, wujiang.killNum);
            }

            isInited = true;
            if (onFinished != null)
            {
                // onFinished receives only the inner BattleEndResp, not the LieZhuan wrapper.
                onFinished(resp.battleEndResp.resp);
            }
        }, false);
    }

    public void doCreateOrderIOS(PayGood order, System.Action<CreateOrderResp> onFinished = null)
    {
        // The last argument to Send here is the result of gameLanguageIsChinese(), whereas
        // doCreateOrder passes false. The reply is forwarded unchanged, with no cache update.
        m_httpManager.Send(ServiceRequestAction.PAY_USER_CREATE_ORDER, new CreateOrderReq(order), (CreateOrderResp resp) =>
            {
                if (onFinished != null)
                {
                    onFinished(resp);
                }
            }, AppEngine.getInstance().gameLanguageIsChinese());
    }

    public void doCreateOrder(OrderGoodResp order, System.Action<CreateOrderResp> onFinished = null)
    {
        // Same action as doCreateOrderIOS, but the request is built from an OrderGoodResp and the
        // trailing argument is fixed to false.
        m_httpManager.Send(ServiceRequestAction.PAY_USER_CREATE_ORDER, new CreateOrderReq(order), (CreateOrderResp resp) =>
            {
                if (onFinished != null)
                {
                    onFinished(resp);
                }
            }, false);
    }

    public void doCheckOrder(PayInfo order, System.Action<CheckOrderResp> onFinished = null)
    {
        m_httpManager.Send(ServiceRequestAction.PAY_USER_CHECK_ORDER, new CheckOrderReq(order, true), (CheckOrderResp resp) =>
            {
                // Payment statistics are recorded from the reply first. onFinished is wrapped as
                // the continuation given to DoCheckOrderResp, so it runs only if and when that
                // method calls it.
                doOnPayStatics(resp);
                DoCheckOrderResp(resp, () =>
                    {
                        if (onFinished != null)
                        {
                            onFinished(resp);
                        }
                    });
            }, false);
    }

    public void doCheckOrderIOS(Orders orders, System.Action<CheckOrderResp> onFinished = null)
    {
        m_httpManager.Send(ServiceRequestAction.PAY_USER_CHECK_ORDER_IOS, new CheckOrderIosReq(orders), (CheckOrderIosResp resp) =>
            {
                // Statistics are recorded for every reply. When isEnteredGame is false, the saved
                // orders are left as they are and onFinished is never called.
                doOnPayStatics(resp.resp);
                if (isEnteredGame)
                {
                    // Each receipt the server returned is removed from the locally saved orders,
                    // which are then saved back before the shared order-check handling runs. An
                    // empty receipts list saves the orders unchanged.
                    Orders save = Orders.loadOrders();

                    for (int i = 0; i < resp.receipts.Count; i++)
                    {
                        save.deleteOrder(resp.receipts[i]);
                    }

                    Orders.save(save);
                    DoCheckOrderResp(resp.resp, () =>
                        {
                            if (onFinished != null)
                            {
                                onFinished(resp.resp);
                            }
                        });
                }
            }, false);
    }

    public void doUserLogin(string userId, string sessionId, string plat, System.Action<UserLoginResponse> onFinished, System.Action onError)
    {
        // Login uses the Send overload that also takes the client id and reports an error string
        // to the callback alongside the typed data.
        m_httpManager.Send(ServiceRequestAction.USER_LOGIN, ClientEngine.getClientId(), new UserLoginRequest(userId, sessionId, plat), (string error, UserLoginResponse data) =>
        {
            // A null error means success, and data goes to onFinished. Otherwise the error goes to
            // ShowError with onError and a false flag, and onFinished is not called.
            if (error == null)
            {
                if (onFinished != null)
                {
                    onFinished(data);
                }
            }
            else
            {
                ShowError(error, onError, false);
            }
        }, false);
    }

    public void doBuySilver(int count, System.Action<BuySilverResp> onFinished)
    {
        m_httpManager.Send(ServiceRequestAction.USER_TASK_BUY_SILVER, new BuySilverReq(count), (BuySilverResp resp) =>
        {
            // resp.resp is replaced with what payCache.UpdateBuySilver returns before the player
            // snapshot is applied, so onFinished sees that value inside resp.
            resp.resp = payCache.UpdateBuySilver(resp.resp);
            playerInfo.CopyFrom(resp.playerInfo);
            if (onFinished != null)
            {
                onFinished(resp);
            }
        });
    }

    public void doBuyPower(int count, System.Action<BuyResp> onFinished = null)
    {
        m_httpManager.Send(ServiceRequestAction.USER_TASK_BUY_POWER, new BuyPowerReq(count), (BuyPowerResp resp) =>
        {
            // As in doBuySilver, the inner reply is swapped for the cache's return value, but here
            // only that inner BuyResp is passed on.
            resp.resp = payCache.UpdateBuyPower(resp.resp);
            playerInfo.CopyFrom(resp.playerInfo);
            if (onFinished != null)
            {
                onFinished(resp.resp);
            }
        });
    }

    public void doBuyQunXiongSaoDang(QunXiongXiaoGuanInfo curInfo, System.Action<bool> onFinished = null)
    {
        // Buys sweep uses for the given stage. The player snapshot and the returned item are
        // applied before success is reported.
        m_httpManager.Send(ServiceRequestAction.USER_TASK_QUNXIONG_BUY_SAODANGCOUNT, new BuySaodanglingReq(curInfo), (BuySaodanglingResp resp) =>
        {
            playerInfo.CopyFrom(resp.playerInfo);
            wuJCache.UpdatePackageItem(resp.item);

            if (onFinished != null)
            {
                onFinished(resp.success);
            }
        });
    }

    public void doGetHuoDongGift(string typeId, System.Action<bool> onFinished = null)
    {
        // Claims an event gift: the gift state goes to payCache, then player, generals and package
        // items are refreshed, then success is reported.
        m_httpManager.Send(ServiceRequestAction.PAY_USER_GET_HUODONGGIFT, new GetHuoDongGiftReq(typeId), (GetHuoDongGiftResp resp) =>
        {
            payCache.UpdatePayGift(resp.gift);
            playerInfo.CopyFrom(resp.playerInfo);
            wuJCache.UpdateWuJiangs(resp.infos);
            wuJCache.UpdatePackageItems(resp.packageItems);
            if (onFinished != null)
            {
                onFinished(resp.success);
            }
        });
    }

    public void doGetAlwaysAttackWuJiangs(AlwaysAttackInfo info, string NoteWuJiangName, System.Action<List<WuJiangBase>> onFinished)
    {
        // Eligible generals must have isWuJiang set and a level at or above info.minWuJiangLevel,
        // and they are sorted by power from highest to lowest. For example, powers 100, 300 and
        // 200 come back as 300, 200, 100. onFinished is called without a null check, so callers
        // must pass one.
        if (!string.IsNullOrEmpty(NoteWuJiangName))
        {
            WuJiangBase wuj = wuJCache.GetWuJiang(NoteWuJiangName);

            // A named general must exist in wuJCache and pass the same filter. Its details are
            // refreshed through doGetWuJiangDetails first, and the list is built only inside that
            // callback.
            if (wuj != null && wuj.isWuJiang && wuj.level >= info.minWuJiangLevel)
            {
                doGetWuJiangDetails(NoteWuJiangName, (_) =>
                    {
                        List<WuJiangBase> wujList = wuJCache.FindWuJiang(x => x.isWuJiang && x.level >= info.minWuJiangLevel);

                        wujList.Sort((WuJiangBase A, WuJiangBase B) =>
                            {
                                return B.power.CompareTo(A.power);
                            });

                        onFinished(wujList);
                    });
            }
            else
            {
                // When the named general fails the check, only an error is logged and onFinished
                // is never called.
                LogHelper.LogError("NoteWuJiangName error:" + NoteWuJiangName);
            }
        }
        else
        {
            List<WuJiangBase> wujList = wuJCache.FindWuJiang(x => x.isWuJiang && x.level >= info.minWuJiangLevel);

            wujList.Sort((WuJiangBase A, WuJiangBase B) =>
                {
                    return B.power.CompareTo(A.power);
                });

            onFinished(wujList);
        }
    }

    public void doAlwaysAttackBattleEnd(bool autoGotoNext, float totalTime, List<BitBuffer> videoDatas, string randval, int talentFactor, System.Action<AlwaysAttackBattleEndResp> onFinished = null)
    {

        // The mode's generals are cleared and set again from info.wujiangs before the request is
        // built from bloodWuJiangs below.
        alwaysAttackCache.ClearWuJiangs();
        alwaysAttackCache.SetAlwaysAttackWuJiangs(alwaysAttackCache.info.wujiangs, true);

        List<WuJiangCroResp> bloodWuJiangs = new List<WuJiangCroResp>();
        // Only generals present in bloodWuJiangs and not dead are sent, each with its battle state
        // copied field by field into a WuJiangCroResp. For example, with wujiangs A, B and C,
        // where B is dead and C has no entry, only A is sent.
        foreach (string wuJiangName in alwaysAttackCache.info.wujiangs)
        {
            if (alwaysAttackCache.bloodWuJiangs.ContainsKey(wuJiangName) && !alwaysAttackCache.bloodWuJiangs[wuJiangName].isDead)
            {
                WuJiangCroResp wujiang = new WuJiangCroResp();
                wujiang.name = wuJiangName;
                wujiang.hpPercent = alwaysAttackCache.bloodWuJiangs[wuJiangName].hpPercent;
                wujiang.tempVar = alwaysAttackCache.bloodWuJiangs[wuJiangName].tempVar;
                wujiang.candanTemp = alwaysAttackCache.bloodWuJiangs[wuJiangName].candanTemp;
                wujiang.candanPercent = alwaysAttackCache.bloodWuJiangs[wuJiangName].candanPercent;
                wujiang.candanRage = alwaysAttackCache.bloodWuJiangs[wuJiangName].candanRage;
                wujiang.candanInitRage = alwaysAttackCache.bloodWuJiangs[wuJiangName].candanInitRage;
                wujiang.candanMaxRage = alwaysAttackCache.bloodWuJiangs[wuJiangName].candanMaxRage;
                wujiang.bingFaLeftTime = alwaysAttackCache.bloodWuJiangs[wuJiangName].bingFaLeftTime;
                wujiang.heartScore = alwaysAttackCache.bloodWuJiangs[wuJiangName].heartScore;
                wujiang.bufferList = alwaysAttackCache.bloodWuJiangs[wuJiangName].bufferList;
                wujiang.power = alwaysAttackCache.bloodWuJiangs[wuJiangName].power;
                wujiang.equipList = alwaysAttackCache.bloodWuJiangs[wuJiangName].equipList;
                wujiang.chenghaoList = alwaysAttackCache.bloodWuJiangs[wuJiangName].chenghaoList;
                wujiang.lastSilverPercent = alwaysAttackCache.bloodWuJiangs[wuJiangName].lastSilverPercent;
                wujiang.hpPercent2 = alwaysAttackCache.bloodWuJiangs[wuJiangName].hpPercent2;
                wujiang.modelId = alwaysAttackCache.bloodWuJiangs[wuJiangName].modelId;
                wujiang.camp = alwaysAttackCache.bloodWuJiangs[wuJiangName].camp;
                wujiang.inner = alwaysAttackCache.bloodWuJiangs[wuJiangName].inner;
                bloodWuJiangs.Add(wujiang);
            }
        }

        // bloodWuJiangs may be empty when no listed general qualifies; the request is still sent.
        AlwaysAttackBattleEndReq request = new AlwaysAttackBattleEndReq(autoGotoNext, totalTime, videoDatas, randval, talentFactor, bloodWuJiangs);

        m_httpManager.Send(ServiceRequestAction.ALWAYS_ATTACK_BATTLEEND, request, (AlwaysAttackBattleEndRespEx resp) =>
        {
            // Mode info and per-general results go to alwaysAttackCache, then generals, packages
            // and kill counts go to wuJCache.
            this.playerInfo.CopyFrom(resp.playerInfo);
            alwaysAttackCache.UpdateAlwaysAttackInfo(resp.alwaysAttackInfo);
            alwaysAttackCache.UpdateAlwaysAttackWuJiangs(resp.resp.wuJiangs);

            wuJCache.UpdateWuJiangs(resp.infos);
            wuJCache.UpdatePackageItems(resp.packageItems);
            foreach (var wuJiang in resp.resp.wuJiangs)
                wuJCache.UpdateWuJiangKillNum(wuJiang.name, wuJiang.killNum);

            // When the run is over, the mode's generals are cleared again after the update above.
            if (resp.resp.isGameOver)
            {
                alwaysAttackCache.ClearWuJiangs();
            }

            isInited = true;
            if (onFinished != null)
            {
                onFinished(resp.resp);
            }
        }, false);
    }

    public void doGainLifeTimeCardReward(LifeTimeCardResp card, System.Action<LifeTimeCardResp> onFinished = null)
    {
        // The card from the reply is merged into payCache, and onFinished gets
        // payCache.lifeTimeCard, the cached state after the merge rather than the raw reply.
        m_httpManager.Send(ServiceRequestAction.PAY_USER_GETLIFETIMECARDREWARD, new LifeTimeCardReq(card), (LifeTimeCardResp resp) =>
        {
            payCache.UpdateLifeTimeCard(resp);
            if (onFinished != null)
            {
                onFinished(payCache.lifeTimeCard);
            }
        }, false);
    }

    public void doRewardLifeTimeCard(int index, CurrentPriceInfo currentPriceInfo, System.Action<RewardLifeTimeCardResp> onFinished = null)
    {
        // Claims the lifetime-card reward at index with the given price info. The card, player,
        // generals and package items are all refreshed before onFinished gets the full reply.
        m_httpManager.Send(ServiceRequestAction.PAY_USER_REWARDLIFETIMECARD, new RewardLifeTimeCardReq(index, currentPriceInfo), (RewardLifeTimeCardResp resp) =>
        {
            payCache.UpdateLifeTimeCard(resp.lifeTimeCard);
            playerInfo.CopyFrom(resp.playerInfo);
            wuJCache.UpdateWuJiangs(resp.infos);
            wuJCache.UpdatePackageItems(resp.packageItems);
            if (onFinished != null)
            {
                onFinished(resp);
            }
        });
    }

    public void doRewardLifeTimeCardGift(int days, System.Action<RewardLifeTimeCardGiftResp> onFinished)
    {
        // Same update order as doRewardLifeTimeCard, keyed by a day count instead of an index.
        m_httpManager.Send(ServiceRequestAction.PAY_USER_REWARDLIFETIMECARDGIFT, new RewardLifeTimeCardGiftReq(days), (RewardLifeTimeCardGiftResp resp) =>
        {
            payCache.UpdateLifeTimeCard(resp.lifeTimeCardResp);
            playerInfo.CopyFrom(resp.playerInfo);
            wuJCache.UpdateWuJiangs(resp.infos);
            wuJCache.UpdatePackageItems(resp.packageItems);
            if (onFinished != null)
            {
                onFinished(resp);
            }
        });
    }

    public void doGainMonthCardReward(MonthCardResp card, System.Action<MonthCardResp> onFinished = null)
    {
        // Month-card counterpart of doGainLifeTimeCardReward: onFinished gets payCache.monthCard
        // after the merge.
        m_httpManager.Send(ServiceRequestAction.PAY_USER_GETMONTHCARDREWARD, new MonthCardReq(card), (MonthCardResp resp) =>
        {
            payCache.UpdateMonthCard(resp);
            if (onFinished != null)
            {
                onFinished(payCache.monthCard);
            }
        }, false);
    }

    public void doRewardMonthCard(int index, CurrentPriceInfo currentPriceInfo, System.Action<RewardMonthCardResp> onFinished = null)
    {
        // Month-card counterpart of doRewardLifeTimeCard, with the same update order.
        m_httpManager.Send(ServiceRequestAction.PAY_USER_REWARDMONTHCARD, new RewardMonthCardReq(index, currentPriceInfo), (RewardMonthCardResp resp) =>
        {
            payCache.UpdateMonthCard(resp.monthCard);
            playerInfo.CopyFrom(resp.playerInfo);
            wuJCache.UpdateWuJiangs(resp.infos);
            wuJCache.UpdatePackageItems(resp.packageItems);
            if (onFinished != null)
            {
                onFinished(resp);
            }
        });
    }

    public void doRewardVipGift(int vipLevel, System.Action<RewardVIPGiftResp> onFinished = null)
    {
        // VIP gift state, player snapshot and package items are refreshed; unlike the card
        // rewards, generals are not updated here.
        m_httpManager.Send(ServiceRequestAction.PAY_USER_REWARDVIPGIFT, new RewardVIPGiftReq(vipLevel), (RewardVIPGiftResp resp) =>
        {
            payCache.UpdateVIPGiftResp(resp.vipGiftResp);
            playerInfo.CopyFrom(resp.playerInfo);
            wuJCache.UpdatePackageItems(resp.packageItems);
            if (onFinished != null)
            {
                onFinished(resp);
            }
        });
    }

    public void doRewardFirstPayGift(string type, System.Action<RewardFirstPayGiftResp> onFinished)
    {
        m_httpManager.Send(ServiceRequestAction.PAY_USER_REWARDFIRSTPAYGIFT, new RewardFirstPayGiftReq(type), (RewardFirstPayGiftResp resp) =>
        {
            payCache.UpdateFirstPayGift(resp.firstPayGift);
            playerInfo.CopyFrom(resp.playerInfo);
            wuJCache.UpdateWuJiangs(resp.infos);
            wuJCache.UpdatePackageItems(resp.packageItems);
            if (onFinished != null)
            {
                onFinished(resp);
            }
        });
    }

    public void doRewardMonthCardGift(string type, System.Action<RewardMonthCardGiftResp> onFinished)
    {
        // The gift reply also goes through UpdateMonthCard, so both month-card reward paths feed
        // the same payCache entry.
        m_httpManager.Send(ServiceRequestAction.PAY_USER_REWARDMONTHCARDGIFT, new RewardMonthCardGiftReq(type), (RewardMonthCardGiftResp resp) =>
        {
            payCache.UpdateMonthCard(resp.monthCardResp);
            playerInfo.CopyFrom(resp.playerInfo);
            wuJCache.UpdateWuJiangs(resp.infos);
            wuJCache.UpdatePackageItems(resp.packageItems);
            if (onFinished != null)
            {
                onFinished(resp);
            }
        });
    }

    public void doAlwaysAttackSaoDang(int times, System.Action<AlwaysAttackSaoDangResp> onFinished)
    {
        // Sweeps the mode the given number of times. Player, mode info, generals, packages and
        // each general's kill count are updated before the reply is forwarded.
        m_httpManager.Send(ServiceRequestAction.ALWAYS_ATTACK_SAODANG, new AlwaysAttackSaoDangReq(times), (AlwaysAttackSaoDangResp resp) =>
        {
            playerInfo.CopyFrom(resp.playerInfo);
            alwaysAttackCache.UpdateAlwaysAttackInfo(resp.info);
            wuJCache.UpdateWuJiangs(resp.infos);
            wuJCache.UpdatePackageItems(resp.packageItems);

            foreach (var wuJiang in resp.wuJiangs)
                wuJCache.UpdateWuJiangKillNum(wuJiang.name, wuJiang.killNum);

            if (onFinished != null)
            {
                onFinished(resp);
            }
        });
    }

    public void doAlwaysAttackReStart(System.Action<bool> onFinished)
    {
        // Restarting applies the new mode info and then clears the mode's generals, as
        // doAlwaysAttackBattleEnd does when a run is over.
        m_httpManager.Send(ServiceRequestAction.ALWAYS_ATTACK_RESTART, new AlwaysAttackRestartReq(), (AlwaysAttackRestartResp resp) =>
        {
            playerInfo.CopyFrom(resp.playerInfo);
            alwaysAttackCache.UpdateAlwaysAttackInfo(resp.info);
            alwaysAttackCache.ClearWuJiangs();
            if (onFinished != null)
            {
                onFinished(resp.success);
            }
        });
    }

    public void doGetMainChatDetails(long index, int beginId, int lastId, System.Action<List<MainChatDetail>> onFinished)
    {
        // Only resp.detailList reaches the caller and nothing is cached. onFinished is called
        // without a null check.
        m_httpManager.Send(ServiceRequestAction.CHAT_USER_MAINCHAT, new MainChatReq(index, beginId, lastId), (MainChatInfo resp) =>
        {
            onFinished(resp.detailList);
        });
    }

    public void doDailyTask(System.Action<bool, bool> onFinished)
    {
        // After player, generals and packages are refreshed, onFinished gets two flags: success
        // and resp.levelup.
        m_httpManager.Send(ServiceRequestAction.USER_TASK_DAILYTASK, new DailyTaskReq(), (DailyTaskResp resp) =>
        {
            playerInfo.CopyFrom(resp.playerInfo);
            wuJCache.UpdateWuJiangs(resp.infos);
            wuJCache.UpdatePackageItems(resp.packageItems);
            if (onFinished != null)
            {
                onFinished(resp.success, resp.levelup);
            }
        });
    }

    //根据sort排序
    private int comparer(TaskContent x, TaskContent y, IResTable tbl)
    {
        // A task whose curTime has reached totalTime sorts before one that has not. For example, x
        // at 5 of 5 and y at 2 of 5 give xNum 0 and yNum -3, so -1 is returned and x comes first.
        int xNum = x.curTime - x.totalTime;
        int yNum = y.curTime - y.totalTime;

        if ((xNum >= 0) && (yNum < 0))
        {
            return -1;
        }
        else
        {
            if ((xNum < 0) && (yNum >= 0))
            {
                return 1;
            }
            else
            {
                if ((xNum < 0) && (yNum < 0))
                {
                    // When both tasks are short, the sort column from tbl decides in ascending
                    // order, with an empty value counted as 0.
                    string xsort = tbl.Get(x.taskId, "sort");
                    string ysort = tbl.Get(y.taskId, "sort");

                    int s1 = String.IsNullOrEmpty(xsort) ? 0 : Convert.ToInt32(xsort);
                    int s2 = String.IsNullOrEmpty(ysort) ? 0 : Convert.ToInt32(ysort);

                    return s1.CompareTo(s2);
                }
                else
                {
                    // When both have reached their total, yNum - xNum puts the larger overshoot
                    // first: xNum 2 and yNum 0 return -2, so x comes first.
                    return yNum - xNum;
                }
            }
        }
    }

    public void doPlayerMail(System.Action<PlayerMailInfo> onFinished = null)
    {
        m_httpManager.Send(ServiceRequestAction.USER_MAIL_INIT, new PlayerMailInfoReq(), (PlayerMailInfo resp) =>
        {
            // All mails from the reply go into mailCache, but onFinished receives a new
            // PlayerMailInfo holding only the cached mails that pass the filter below.
            mailCache.UpdateMails(resp.mails);

            PlayerMailInfo mailInfo = new PlayerMailInfo();
            // A mail is kept when its status is not 3 and its condition holds. condType 0 always
            // passes, 1 needs a player level of at least condValue, and 2 needs a VIP level of at
            // least condValue. For example, condType 1 with condValue 20 is kept at level 25 and
            // dropped at level 15, and any other condType is dropped.
            var mails = mailCache.FindMails(mail => (mail.status != 3) && ((mail.condType == 0) || (mail.condType == 1 && playerInfo.Level >= mail.condValue) || (mail.condType == 2 && playerInfo.VipLevel >= mail.condValue)));
            for (int i = 0; i < mails.Length; i++)
                mailInfo.mails.Add(mails[i]);

            if (onFinished != null)
            {
                onFinished(mailInfo);
            }
        });
    }

    public void doGetAllMailsItems(System.Action<List<MailResult>> onFinished)
    {
        m_httpManager.Send(ServiceRequestAction.USER_MAIL_GET_ALLMAILITEMS, new GetAllMailItemReq(), (GetAllMailItemResp resp) =>
        {
            playerInfo.CopyFrom(resp.playerInfo);
            wuJCache.UpdateWuJiangs(resp.infos);
            wuJCache.UpdatePackageItems(resp.packageItems);


            // Only results that carry a mail update mailCache, but the full result list, including
            // entries without a mail, is still passed to onFinished.
            int i = 0;
            for (; i < resp.result.Count; i++)
            {
                if (resp.result[i].mail != null)
                {
                    mailCache.UpdateMail(resp.result[i].mail);
                }
            }
            if (onFinished != null)
            {
                onFinished(resp.result);
            }
        });
    }

    public void doClickMailAttachement(string mailId, System.Action<int> onFinished)
    {
        // Claiming an attachment refreshes player, generals and packages, merges the returned mail
        // when present, and reports mailResult.status as an int.
        m_httpManager.Send(ServiceRequestAction.USER_MAIL_UPDATE, new ClickMailAttachementReq(mailId), (ClickMailAttachementResp resp) =>
        {
            playerInfo.CopyFrom(resp.playerInfo);
            wuJCache.UpdateWuJiangs(resp.infos);
            wuJCache.UpdatePackageItems(resp.packageItems);

            if (resp.mailResult.mail != null)
            {
                mailCache.UpdateMail(resp.mailResult.mail);
            }

            if (onFinished != null)
            {
                onFinished(resp.mailResult.status);
            }
        });
    }

    public void doLookMail(string mailId, System.Action<PlayerMailDetail> onFinished)
    {
        m_httpManager.Send(ServiceRequestAction.USER_MAIL_LOOK, new LookMailReq(mailId), (PlayerMailDetail resp) =>
        {
            // A null reply skips the cache update but is still passed to onFinished.
            if (resp != null)
            {
                mailCache.UpdateMail(resp);
            }
            if (onFinished != null)
            {
                onFinished(resp);
            }
        });
    }

    public void doListPlayerMail(System.Action<List<PlayerMailDetail>> onFinished)
    {
        m_httpManager.Send(ServiceRequestAction.USER_MAIL_LIST, new ListMailReq(), (ListPlayerMail resp) =>
        {
            if (resp != null)
            {
                mailCache.UpdateMails(resp.listMail);
            }
            if (onFinished != null)
            {
                onFinished(resp.listMail);
            }
        });
    }

    public void doMarkMail(PlayerMailDetail mail, System.Action onFinished)
    {
        // Only mail.mailId is sent. A non-null returned mail is merged into mailCache, and
        // onFinished takes no arguments.
        m_httpManager.Send(ServiceRequestAction.USER_MAIL_MARK, new MarkMailReq(mail.mailId), (PlayerMailDetail resp) =>
        {
            if (resp != null)
            {
                mailCache.UpdateMail(resp);
            }
            if (onFinished != null)
            {
                onFinished();
            }
        });
    }

    //获取系统公告
    public void doGetSysNotice(System.Action<SysNotice> onFinished)
    {
        m_httpManager.Send(ServiceRequestAction.ACCESS_NOTICE, new SysNoticeReq(), (SysNoticeEx resp) =>
        {
            // Nothing happens unless isEnteredGame is true. Server time and the player snapshot
            // are applied only when resp.success is true, but the notice is passed on either way.
            if (isEnteredGame)
            {
                if (resp.success == true)
                {
                    UpdateTimeInfo(resp.time);
                    playerInfo.CopyFrom(resp.playerInfo);
                }
                if (onFinished != null)
                {
                    onFinished(resp.notice);
                }
            }
        }, false);
    }

    public void doSign(int day, System.Action<bool> onFinished)
    {
        // The day goes both into the request and, with the reply, into
        // signCache.UpdateSignInitResp, after the player, general and package updates.
        m_httpManager.Send(ServiceRequestAction.USER_TASK_SIGN, new SignReq(day), (SignResp resp) =>
        {
            playerInfo.CopyFrom(resp.playerInfo);
            wuJCache.UpdateWuJiangInfo(resp.info);
            wuJCache.UpdatePackageItem(resp.packageItem);

            signCache.UpdateSignInitResp(day, resp);
            if (onFinished != null)
            {
                onFinished(resp.success);
            }
        });
    }

    public void doGetTotalSignReward(int num, System.Action<bool> onFinished)
    {
        // Player, generals and packages are refreshed first, then signCache records
        // totalSignReward before success is reported.
        m_httpManager.Send(ServiceRequestAction.USER_TASK_TOTALSIGN_REWARD, new GetTotalSignRewardReq(num), (GetTotalSignRewardResp resp) =>
        {
            playerInfo.CopyFrom(resp.playerInfo);

            wuJCache.UpdateWuJiangs(resp.infos);
            wuJCache.UpdatePackageItems(resp.packageItems);

            signCache.UpdateTotalSignReward(resp.totalSignReward);
            if (onFinished != null)
            {
                onFinished(resp.success);
            }
        });
    }

    public void doGetPlayerLevelupReward(System.Action<PlayerLevelUpInfo> onFinished)
    {
        m_httpManager.Send(ServiceRequestAction.USER_TASK_LEVEL_REWARD, new GetPlayerLevelupInfoReq(), (PlayerLevelupInfoExt resp) =>
        {
            // The reply is ignored unless isEnteredGame is true. Otherwise player, generals and
            // packages are refreshed and only levelupInfo is passed on.
            if (isEnteredGame == true)
            {
                playerInfo.CopyFrom(resp.playerInfo);
                wuJCache.UpdateWuJiangs(resp.infos);
                wuJCache.UpdatePackageItems(resp.packageItems);
                if (onFinished != null)
                {
                    onFinished(resp.levelupInfo);
                }
            }
        });
    }

    public void doSummon(System.Action<bool> onFinished)
    {
        // Only the summoned general's info is merged; the player snapshot is not touched here.
        m_httpManager.Send(ServiceRequestAction.USER_TASK_SUMMON, new SummonReq(), (SummonResp resp) =>
        {
            wuJCache.UpdateWuJiangInfo(resp.wuJiangBase);
            if (onFinished != null)
            {
                onFinished(resp.success);
            }
        });
    }

    public void doDailyFreePower(System.Action<GetFreePowerResp> onFinished)
    {
        m_httpManager.Send(ServiceRequestAction.USER_TASK_GETFREE_POWER, new GetFreePowerReq(), (GetFreePowerResp resp) =>
        {
            // The free-power state is copied into freePowerInit before the player snapshot, and
            // onFinished gets the whole reply.
            freePowerInit.CopyFrom(resp.freePowerResp);
            playerInfo.CopyFrom(resp.playerInfo);
            if (onFinished != null)
            {
                onFinished(resp);
            }
        });
    }

    public void doHengSaoBattleEnd(List<BitBuffer> videoDatas, string randval, int fastId, System.Action<HengSaoBattleEnd> onFinished)
    {
        // General details and packages go to wuJCache, stage data to hengsaoCache, then kill
        // counts per general. Unlike the QunXiong handler, the general list itself is not updated.
        m_httpManager.Send(ServiceRequestAction.USER_TASK_HENGSAO_BATTLEEND, new HengSaoBattleEndReq(videoDatas, randval, fastId), (HengSaoBattleEndResp resp) =>
        {
            playerInfo.CopyFrom(resp.playerInfo);

            wuJCache.UpdateWuJiangDetails(resp.wuJiangDetails);

            wuJCache.UpdatePackageItems(resp.packageItems);

            hengsaoCache.UpdateDaGuanInfo(resp.daGuanInfo);
            hengsaoCache.UpdateXiaoGuanInfo(resp.xiaoGuanInfo);
            foreach (var wuJiang in resp.battleEnd.wuJiangs)
                wuJCache.UpdateWuJiangKillNum(wuJiang.name, wuJiang.killNum);

            isInited = true;

            if (onFinished != null)
            {
                onFinished(resp.battleEnd);
            }
        }, false);

    }

    public void doDoQunxiongBattleEnd(int fastId, List<BitBuffer> videoDatas, string randval, int silverPercent, bool auto, int talentFactor, System.Action<BattleEndResp> onFinished)
    {
        // Player, general details, general list and packages come from the nested battle-end
        // response, stage data goes to qunxiongCache, and onFinished receives the innermost
        // BattleEndResp.
        m_httpManager.Send(ServiceRequestAction.USER_TASK_QUNXIONG_BATTLEEND, new QunXiongBattleEndReq(fastId, videoDatas, randval, silverPercent, auto, talentFactor), (QunXiongBattleEndResp resp) =>
        {
            playerInfo.CopyFrom(resp.battleEndResp.playerInfo);

            wuJCache.UpdateWuJiangDetails(resp.battleEndResp.wuJiangDetails);
            wuJCache.UpdateWuJiangs(resp.battleEndResp.infos);
            wuJCache.UpdatePackageItems(resp.battleEndResp.packageItems);

            qunxiongCache.UpdateDaGuanInfo(resp.daGuanInfo);
            qunxiongCache.UpdateXiaoGuanInfo(resp.xiaoGuanInfo);
            foreach (var wuJiang in resp.battleEndResp.resp.wuJiangs)
                wuJCache.UpdateWuJiangKillNum(wuJiang.name, wuJiang.killNum);

            isInited = true;

            if (onFinished != null)
            {
                onFinished(resp.battleEndResp.resp);
            }
        }, false);

    }

    public void doGetMoWangInfo(System.Action<MoWangResp> onFinished)
    {
        // The whole reply is merged into moWangCache, and onFinished gets moWangCache.resp rather
        // than the raw reply.
        m_httpManager.Send(ServiceRequestAction.USER_TASK_MOWANG, new MoWangReq(), (MoWangResp resp) =>
        {
            moWangCache.UpdateMoWangResp(resp);
            if (onFinished != null)
            {
                onFinished(moWangCache.resp);
            }
        });
    }
}
