/*
 * Acts as the client-side game API for the store, chat, PVP, hero-story stages, payments, endless
 * mode, daily tasks and mail. Most methods work in one of two ways. Some answer at once from local
 * caches such as payCache, wuJCache or alwaysAttackCache and pass the cached data to onFinished.
 * Others build a request, send it by name through HttpRequest, and in the reply callback copy the
 * player state and update the matching caches before telling the caller. The payment path runs Pay
 * → the SDK's pay → onPayBack → CheckOrder, then either DoCheckOrderResp (which merges the order
 * into the caches) or doOnPayStatics (which reports each item to the SDK). That path shares the
 * orderId and doPaySuccesAction fields between the calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ProtoTest;
#region api

public sealed partial class HttpWrapper
{
    #region 商店
    /// <summary>
    /// Sends the purchase by item id. onFinished only ever receives true, because it is called only
    /// inside the success branch. A rejected purchase shows the result-code message and then calls
    /// onError instead. onError is also passed to HttpRequest, so failures at the request level
    /// reach the same handler.
    /// </summary>
    public void buyStoreItem(int id, int count, Action<bool> onFinished, Action onError)
    {
        StoreBuyItemReq req = new StoreBuyItemReq();
        req.id = id;

        HttpRequest<StoreBuyItemReq, StoreBuyItemResp>("buyStoreItem", req, (resp) =>
            {
                if (resp.success)
                {
                    // The player copy comes first, then the bought item, hero, store entry and
                    // soul go to their caches; ok is what the caller receives.
                    playerInfo.CopyFrom(resp.playerInfo);
                    bool ok = resp.success;

                    wuJCache.UpdatePackageItem(resp.item);
                    wuJCache.UpdateWuJiangInfo(resp.info);
                    wuJCache.UpdateStoreItem(resp.storeItem);
                    fightSoulCache.UpdateFightSoul(resp.fightSoulItem);
                    wuJCache.UpdatePackageItem(resp.secretItem);

                    if (onFinished != null)
                    {
                        onFinished.Invoke(ok);
                    }
                }
                else
                {
                    // Errors are shown here from the result code, which is why dr is
                    // false for this request.
                    PopText.instance.Show(StrDictionary.GetFormatStr(resp.resultCode));

                    if (onError != null)
                    {
                        onError.Invoke();
                    }
                }
                
            }, onError, dr: false);
    }
    #endregion

    #region 聊天
    /// <summary>
    /// Answers synchronously from the local hero cache, with no server call. infos.wujiangIds gets
    /// each hero's name, in the order GetAllWuJiangs returns them after the cache is sorted with
    /// battledFirst false.
    /// </summary>
    public void getChatHeads(ServerAccept req, Action<ChatHeadsInfo> onFinished, Action onError)
    {
        ChatHeadsInfo infos = new ChatHeadsInfo();
        // Sort must run before GetAllWuJiangs so the portraits keep the sorted order.
        wuJCache.Sort(false);
        List<WuJiangBase> wjs = GetAllWuJiangs();
        wjs.ForEach((wj) => 
        {
            infos.wujiangIds.Add(wj.name);

        });

        if (onFinished != null)
        {
            onFinished.Invoke(infos);
        }
    }
    /// <summary>
    /// The new head is taken from the request's wuJiangId, not from the reply, but it is written
    /// only once the server answers. The chat list is cleared before AddRange, so afterwards it
    /// holds exactly the reply's detailList and no older lines.
    /// </summary>
    public void chooseChatHead(ChooseHeadReq req, Action<ChatInfo> onFinished, Action onError)
    {
        HttpRequest<ChooseHeadReq, ChatInfo>("chooseChatHead", req, (resp) =>
        {
            chatCache.currentHead = req.wuJiangId;
            playerInfo.headTexture = resp.headTex;
            chatCache.list.Clear();
            chatCache.list.AddRange(resp.detailList);

            if (onFinished != null)
            {
                onFinished.Invoke(resp);
            }
        }, onError, dr: false);
    }
    #endregion

    #region PVP
    /// <summary>
    /// Asks the server for count opponents and passes the reply straight to onFinished. Nothing is
    /// cached here.
    /// </summary>
    public void CheckOpponent(int count, Action<PVPOppResp> onFinished, Action onError)
    {
        PVPOppReq req = new PVPOppReq();
        req.count = count;
        HttpRequest<PVPOppReq, PVPOppResp>("CheckOpponent", req, onFinished, onError);
    }

    /// <summary>
    /// Builds a reward view synchronously from pvpCache with no request. Each cached reward is
    /// added to records in cache order, and myRank is read from the cached PVP info. That info must
    /// already be loaded, since pvpInfo is dereferenced without a null check.
    /// </summary>
    public CheckRewardResp GetPVPReward()
    {
        CheckRewardResp resp = new CheckRewardResp();
        foreach (var r in pvpCache.rewards)
        {
            resp.records.Add(r);
        }
        resp.myRank = pvpCache.pvpInfo.rank;
        return resp;
    }

    /// <summary>
    /// The request carries only val = 0. On success the player copy is refreshed before the PVP
    /// info, and onFinished receives true. On a failed reply the result-code message is shown and
    /// onError is called.
    /// </summary>
    public void BuyPvpCount(Action<bool> onFinished, Action onError)
    {
        BuyPvpCountReq req = new BuyPvpCountReq();
        req.val = 0;
        HttpRequest<BuyPvpCountReq, BuyPvpCountResp>("BuyPvpCount", req, (resp) =>
        {
            if (resp.success)
            {
                playerInfo.CopyFrom(resp.playerInfo);
                pvpCache.UpdatePvpInfo(resp.info);
                bool ok = resp.success;
                if (onFinished != null)
                {
                    onFinished.Invoke(ok);
                }

            }
            else
            {
                PopText.instance.Show(StrDictionary.GetFormatStr(resp.resultCode));

                if (onError != null)
                {
                    onError.Invoke();
                }
            }
        }, onError, dr: false);
    }

    /// <summary>
    /// Sends an empty ServerAccept. The success handling matches BuyPvpCount: player state, then
    /// pvpCache, then onFinished with true. A rejected reply shows its message and calls onError.
    /// </summary>
    public void PVPResetCD(Action<bool> onFinished, Action onError)
    {
        ServerAccept req = new ServerAccept();

        HttpRequest<ServerAccept, PVPResetCDResp>("PVPResetCD", req, (resp) =>
        {
            if (resp.success)
            {
                playerInfo.CopyFrom(resp.playerInfo);
                pvpCache.UpdatePvpInfo(resp.info);

                if (onFinished != null)
                {
                    onFinished.Invoke(resp.success);
                }

            }
            else
            {
                PopText.instance.Show(StrDictionary.GetFormatStr(resp.resultCode));

                if (onError != null)
                {
                    onError.Invoke();
                }
            }
        }, onError, dr: false);
    }
    /// <summary>
    /// Reports a finished PVP fight: opponent id and name, the outcome and the damage record. Here
    /// success is judged by whether the reply carries battleEnd, not by a success flag. A reply
    /// without it calls onError with no popup message.
    /// </summary>
    public void PVPBattleEnd(string oppId, string oppName, bool isWin, HurtRecord hurtRecord, Action<PVPBattleEndResp> onFinished, Action onError)
    {
        PVPBattleEndReq req = new PVPBattleEndReq();
        req.opponentId = oppId;
        req.opponentName = oppName;
        req.isWin = isWin;
        req.hurtRecord = hurtRecord;

        HttpRequest<PVPBattleEndReq, PVPBattleEndResp>("PVPBattleEnd", req, (resp) =>
        {
            if (resp.battleEnd != null)
            {
                playerInfo.CopyFrom(resp.battleEnd.playerInfo);

                // The reply's PVP info replaces the cached one, and a rank mail joins the mails.
                pvpCache.UpdatePvpInfo(resp.pvpInfo);
                if (resp.rankMail != null)
                    mailCache.UpdateMail(resp.rankMail);

                if (onFinished != null)
                {
                    onFinished.Invoke(resp);
                }
            }
            else
            {
                if (onError != null)
                {
                    onError.Invoke();
                }
            }
        }, onError);
    }

    #endregion

    #region 列传

    /// <summary>
    /// Builds the hero-story screen data. The hero list is always taken from the sorted local
    /// cache, while the stage detail comes from the cache when present and otherwise from one
    /// LieZhuanDetail request.
    /// </summary>
    public void InitLieZhuan(string wuJiangName, Action<LieZhuanInitResp> onFinished, Action onError)
    {
        // With no hero name given, the first name in the cached formation is used.
        if (string.IsNullOrEmpty(wuJiangName))
        {
            wuJiangName = wuJCache.formation.wuJiangs[0];
        }

        LieZhuanInitResp resp = new LieZhuanInitResp();
        wuJCache.Sort(battledFirst: false);
        resp.wuJiangs = GetAllWuJiangs();

        // On a cache hit onFinished runs synchronously, before this method returns. On a miss it
        // runs later, from the reply callback, with the same resp object and its hero list filled
        // in.
        LieZhuanItem item = wuJCache.FindLieZhuanItem(wuJiangName);
        if (item != null)
        {
            resp.liezhuanDetail = item;
            if (onFinished != null)
            {
                onFinished.Invoke(resp);
            }
        }
        else
        {
            LieZhuanReq req = new LieZhuanReq();
            req.wuJiangName = wuJiangName;
            HttpRequest<LieZhuanReq, LieZhuanItem>("LieZhuanDetail", req, (detail) =>
            {
                resp.liezhuanDetail = detail;
                if (onFinished != null)
                {
                    onFinished.Invoke(resp);
                }

            }, onError);
        }
    }

    /// <summary>
    /// Same cache-then-request lookup as InitLieZhuan, but it returns only the stage detail and
    /// does not touch the hero sort or hero list.
    /// </summary>
    public void LieZhuanDetail(string wuJiangName, Action<LieZhuanItem> onFinished, Action onError)
    {
        LieZhuanItem item = wuJCache.FindLieZhuanItem(wuJiangName);
        if (item != null)
        {
            if (onFinished != null)
            {
                onFinished.Invoke(item);
            }
        }
        else
        {
            LieZhuanReq req = new LieZhuanReq();
            req.wuJiangName = wuJiangName;
            HttpRequest<LieZhuanReq, LieZhuanItem>("LieZhuanDetail", req, (detail) =>
            {
                if (onFinished != null)
                {
                    onFinished.Invoke(detail);
                }

            }, onError);
        }
    }
    /// <summary>
    /// Buys extra attempts for one hero's stage, given by hero name and stage id. On success the
    /// player copy comes first and then the stage record, and onFinished gets true. On failure the
    /// result-code message is shown and onError is called.
    /// </summary>
    public void BuyLieZhuanCount(string wuJiangName, int xiaoguanID, Action<bool> onFinished, Action onError)
    {
        BuyLieZhuanCountReq req = new BuyLieZhuanCountReq();
        req.wuJiangName = wuJiangName;
        req.xiaoguanId = xiaoguanID;
        HttpRequest<BuyLieZhuanCountReq, BuyLieZhuanCountResp>("BuyLieZhuanCount", req, (resp) =>
        {
            if (resp.success)
            {
                playerInfo.CopyFrom(resp.playerInfo);
                // The stage's counts are stored per hero and stage from the reply.
                wuJCache.UpdateLieZhuanXiaoGuan(resp.xiaoGuan);
                bool ok = resp.success;
                if (onFinished != null)
                {
                    onFinished.Invoke(ok);
                }
            }
            else
            {
                PopText.instance.Show(StrDictionary.GetFormatStr(resp.resultCode));

                if (onError != null)
                {
                    onError.Invoke();
                }
            }
        }, onError, dr: false);
    }

    /// <summary>
    /// Sends the stage result: outcome, activeCount, kill items and duration. The caller receives
    /// only the inner BattleEndResp, not the whole reply.
    /// </summary>
    public void LieZhuanBattleEnd(string wuJiangName, int xiaoguanID, bool isWin, int activeCount, List<KillWuJiangItem> killItems, int duration, Action<BattleEndResp> onFinished, Action onError)
    {
        LieZhuanEndReq req = new LieZhuanEndReq();
        req.wuJiangName = wuJiangName;
        req.xiaoguanId = xiaoguanID;
        req.isWin = isWin;
        req.activeCount = activeCount;
        req.killItems = killItems;
        req.duration = duration;

        HttpRequest<LieZhuanEndReq, LieZhuanBattleResp>("LieZhuanBattleEnd", req, (resp) =>
        {
            // Success is judged by whether battleEndResp is present. AssetChange is then given the
            // same playerInfo that was just copied, together with the reply's hero infos and
            // package items.
            if (resp.battleEndResp != null)
            {
                playerInfo.CopyFrom(resp.battleEndResp.playerInfo);
                BattleEndResp result = resp.battleEndResp.resp;

                // The reply's hero-story entry, heroes and items go to the caches.
                wuJCache.UpdateLieZhuanItem(resp.lieZhuan);
                wuJCache.UpdateWuJiangDetails(resp.battleEndResp.wuJiangDetails);
                AssetChange(resp.battleEndResp.playerInfo, resp.battleEndResp.infos, resp.battleEndResp.packageItems);

                if (onFinished != null)
                {
                    onFinished.Invoke(result);
                }
            }
            else
            {
                if (onError != null)
                {
                    onError.Invoke();
                }
            }
        }, onError);
    }
    #endregion

    #region 支付数据
    /// <summary>
    /// List.Find returns the first cached gift whose giftType is 2, or null when none matches.
    /// </summary>
    public GiftItem GetGrowthFundGiftItem()
        {
          return  payCache.gifts.Find(item => item.giftType == 2);
        }

        /// <summary>
        /// Scans the cached VIP level gifts in order and stops at the first one whose status equals
        /// CanGet. An empty list returns false.
        /// </summary>
        public bool hasUnRewardVipLevelGiftItem()
        {
            for (int i = 0; i < payCache.vipLevelGiftResp.items.Count; i++)
            {
                VIPLevelGiftItem item = payCache.vipLevelGiftResp.items[i];

                if (item.status == (int)VIPLevelGiftItemStatus.CanGet)
                {
                    return true;
                }
            }
            return false;
        }
        

    /// <summary>
    /// Hands the cached gift list itself to the callback, with no request.
    /// </summary>
    public void GetGiftList(Action<List<GiftItem>> onFinished, Action onError)
        {
            if (null != onFinished)
            {
                onFinished.Invoke(payCache.gifts);
            }
        }

        /// <summary>
        /// Merges a checked order into the caches. Every gift in giftItems is updated one by one,
        /// then the player copy, then each pay sub-cache in turn.
        /// </summary>
        void DoCheckOrderResp(CheckOrderResp resp, Action onFinished)
        {
            if (resp.success)
            {
                for (int i = 0; i < resp.giftItems.Count; i++)
                {
                    payCache.UpdateGift(resp.giftItems[i]);
                }

                playerInfo.CopyFrom(resp.playerInfo);
                payCache.UpdatePayGiftResp(resp.payGiftResp);
                payCache.UpdateFirstPayGift(resp.firstPay);
                payCache.UpdateMonthCard(resp.monthCard);
                payCache.UpdateLifeTimeCard(resp.lifeTimeCardResp);
                payCache.UpdateVIPGiftResp(resp.vipGiftResp);
                payCache.UpdateVIPLevelGiftResp(resp.vipLevelGiftResp);
                payCache.UpdateGrowthFund(resp.growthFundResp);
                payCache.UpdatePayDayGiftResp(resp.payDayGiftResp);
                payCache.UpdateDailyPayGiftResp(resp.dailyPayGiftResp);
                // The broadcast comes after every cache update, so listeners that react to
                // OnPayGiftChange read the new state.
                MsgCenterT<int>.instance.Broadcast(Messages.OnPayGiftChange);
            }

            // onFinished runs whether or not resp.success is true; only the cache updates depend
            // on it.
            if (null != onFinished)
            {
                onFinished.Invoke();
            }
        }

        /// <summary>
        /// Creates an order through the "createOrder" endpoint and passes the reply to the caller
        /// unchanged.
        /// </summary>
        public void CreateBuyOrder(CreateOrderReq req, Action<CreateOrderResp> onFinished, Action onError)
        { 
            HttpRequest<CreateOrderReq,CreateOrderResp>("createOrder", req, (resp) =>
            {
                if (onFinished != null)
                {
                    onFinished.Invoke(resp);
                }
            }, onError);
        }


        /// <summary>
        /// Identical to CreateBuyOrder except that it uses the "CreateOnlyOrder" endpoint name.
        /// </summary>
        public void CreateOnlyOrder(CreateOrderReq req, Action<CreateOrderResp> onFinished, Action onError)
        { 
            HttpRequest<CreateOrderReq,CreateOrderResp>("CreateOnlyOrder", req, (resp) =>
            {
                if (onFinished != null)
                {
                    onFinished.Invoke(resp);
                }
            }, onError);

        }

        /// <summary>
        /// Coroutine that waits checkWaitTime seconds before checking. Because CheckOrder gets a
        /// null callback, its reply goes to doOnPayStatics and is not merged into the caches.
        /// </summary>
        IEnumerator CheckOrderLoop()
        {
            // The order is checked once, after checkWaitTime seconds; nothing here
            // starts it again.
            yield return new WaitForSeconds(checkWaitTime);
            CheckOrder(null);
        }

        /// <summary>
        /// Reports each gift in the checked order to the SDK, one onPay call per item. It uses the
        /// item table's name and desc1 columns and the orderId field stored by the latest Pay call.
        /// </summary>
        void doOnPayStatics(CheckOrderResp resp)
        {
            for (int i = 0; i < resp.giftItems.Count; i++)
            {
                GiftItem item = resp.giftItems[i];
                IResTable it = ResTableContainer.Get("item");
                string name = it.Get(item.itemId, "name");
                string desc = it.Get(item.itemId, "desc1");
                // The description is formatted only when it holds a {0} placeholder. For example,
                // "Get {0} gems" with count 60 becomes "Get 60 gems"; text without a placeholder
                // is passed on as is.
                if (desc.Contains("{0}"))
                {
                    desc = string.Format(desc,item.count);
                }
                GenSDKHelper.instance.onPay(serverDbName, serverName, playerInfo.playerId, playerInfo.nickName, playerInfo.Level,
                playerInfo.VipLevel, orderId, item.itemId, name, desc, item.price.ToString(), item.count);
            }

        }

        /// <summary>
        /// Checks pending payments at the URL supplied by the SDK helper. The request shape depends
        /// on the pay mode: a list of stored receipts for iOS store pay, and an empty CheckOrderReq
        /// otherwise.
        /// </summary>
        void CheckOrder(Action<CheckOrderResp> onFinished)
        {
            string checkOrderUrl = GenSDKHelper.instance.checkOrderUrl;
            // With no check URL the method returns at once and no callback is invoked.
            if (string.IsNullOrEmpty(checkOrderUrl))
            {
                return;
            }

            // On iOS store pay (platform pay, or when the web pay path is off), every stored
            // receipt is sent in one request, and the reply's order result is handled.
            if (GenSDKHelper.instance.isStandIOSPay  && 
               (GenSDKHelper.instance.IsPlatformPay || !GenSDKHelper.instance.enableAibeiWebPay ))
           {
                Orders orders = Orders.loadOrders();
                // With no stored receipts no request is sent, so onFinished is not called in this
                // case.
                if (orders.allOrders.Count > 0)
                {
                    CheckOrderIosReq req = new CheckOrderIosReq();
                    for (int i = 0; i < orders.allOrders.Count; i++)
                    {
                        req.receipts.Add(orders.allOrders[i].receipt);
                    }

                    // Sent with no error callback and no loading indicator, so a failed check
                    // gives the caller no signal.
                    HttpRequest<CheckOrderIosReq, CheckOrderIosResp>(checkOrderUrl, req, (resp) =>
                    {
                        // The reply carries one order result.
                        {
                            CheckOrderResp orderResp = resp.resp;
                            if (onFinished == null)
                            {
                             
                                doOnPayStatics(orderResp);
                            }
                            else
                            {
                             
                                // In this branch the callback receives the order result as it is;
                                // DoCheckOrderResp is not run here, unlike in the other branch.
                                onFinished(orderResp);
                            }
                        }

                    }, null, showLoading: false, dr: false);
                }   
            }
            else
            {
                // Outside iOS store pay the request carries no fields; which order is meant is
                // left to the server.
                CheckOrderReq req = new CheckOrderReq();
                HttpRequest<CheckOrderReq, CheckOrderResp>(checkOrderUrl, req, (resp) =>
                {
                    if (onFinished == null)
                    {
                        doOnPayStatics(resp);
                    }
                    else
                    {               
                        // The caches are updated through DoCheckOrderResp first, and only then
                        // does the caller's callback see the reply.
                        DoCheckOrderResp(resp, () => onFinished(resp));
                    }
                }, null);
            }
        }

        /// <summary>
        /// Callback given to the SDK's pay call. param is the SDK's result string. Both branches
        /// then check the order with the success action stored by Pay.
        /// </summary>
        public void onPayBack(string param)
        {
            if (GenSDKHelper.instance.isStandIOSPay &&
                (GenSDKHelper.instance.IsPlatformPay || !GenSDKHelper.instance.enableAibeiWebPay))
            {
                Orders orders = Orders.loadOrders();                  
                // The receipt is added and saved before CheckOrder runs, because CheckOrder
                // reloads the list with Orders.loadOrders and sends every receipt it finds.
                orders.addOrder(string.Empty, param);
                Orders.save(orders); 
               // CheckOrder receives the delegate's current value before the field is cleared, so
               // the pending request keeps its callback. A second onPayBack without a new Pay
               // passes null, and its reply goes to doOnPayStatics.
               CheckOrder(doPaySuccesAction);
               doPaySuccesAction = null;             
            }
            else
           {
               CheckOrder(doPaySuccesAction);
               doPaySuccesAction = null;            
           }
        }

        /// <summary>
        /// Logs in through the SDK helper's login URL with HttpBehaviour directly rather than
        /// HttpRequest. The reply is logged as JSON.
        /// </summary>
        public void GenLogin(GenLoginReq req, Action<UserLoginResponse> onFinished, Action onError)
        {
            string loginUrl = GenSDKHelper.instance.loginUrl;
            HttpBehaviour.instance.Request(loginUrl, req, delegate (string err, UserLoginResponse resp)
            {
                Debug.Log("genLogin " + Pathfinding.Serialization.JsonFx.JsonWriter.Serialize(resp));

                // Only a successful login replaces user, serverDbName and serverName and stores
                // the server host and database name in Prefs. Later calls such as Pay read
                // serverDbName and serverName.
                if (resp.success)
                {
                    user = resp.userId;
                    serverDbName = resp.dbName;
                    serverName = resp.serverName;

                    Prefs.Set(PrefKeys.LastServerAddress, resp.serverHost);
                    Prefs.Set(PrefKeys.LastServerDBName, resp.dbName);
                }
                // onFinished is called for failed logins too, so callers must check resp.success
                // themselves.
                if (null != onFinished)
                {
                    onFinished(resp);
                }
            }, true, true, true,false,false, false);

        }

        /// <summary>
        /// Starts an SDK payment for one gift. orderId and doPaySuccesAction are stored first,
        /// because onPayBack and doOnPayStatics read them once the SDK reports back.
        /// </summary>
        public void Pay(GiftItem item, string order, Action<CheckOrderResp> onPaySuccessAction)
        {
            ///统一后台需要的参数
            orderId = order;      
            doPaySuccesAction = onPaySuccessAction;
            IResTable it = ResTableContainer.Get("item");
            string name = it.Get(item.itemId, "name");
            // The name is formatted with the price, while the description below is formatted with
            // the count. For example, "Pack {0}" with price 30 becomes "Pack 30".
            if (name.Contains("{0}"))
            {
                name = string.Format(name, item.price);
            }

            string desc = it.Get(item.itemId, "desc1");
            if (desc.Contains("{0}"))
            {
                desc = string.Format(desc,item.count);
            }
            // Price and count are passed as strings, and onPayBack is registered as the SDK's
            // result callback.
            GenSDKHelper.instance.pay(serverDbName, serverName, playerInfo.playerId, playerInfo.nickName, playerInfo.Level, 
                playerInfo.VipLevel, order, item.itemId, name, desc, item.price.ToString(), item.count.ToString(),
                    new Action<string>(onPayBack));
        }

        /// <summary>
        /// Hands the cached silver purchase state to the caller, with no request.
        /// </summary>
        public void InitBuySilver(Action<BuySilver> onFinished, Action onError)
        {
            if (null != onFinished)
            {
                onFinished.Invoke(payCache.buySilver);
            }
         }

        /// <summary>
        /// Sends the silver purchase count. The value returned by UpdateBuySilver replaces
        /// resp.resp before the callback, so the caller sees what the cache now holds.
        /// </summary>
        public void BuySilver(int count, Action<BuySilverResp> onFinished, Action onError)
        {
            BuyReq req = new BuyReq();
            req.count = count;
            HttpRequest<BuyReq, BuySilverResp>("BuySilver", req, (resp) =>
            {
                // BuySilver does not check for success: the purchase state and the player copy
                // are taken from every reply, and the caller gets the reply.
                resp.resp = payCache.UpdateBuySilver(resp.resp);
                playerInfo.CopyFrom(resp.playerInfo);

                if (null != onFinished)
                {
                    onFinished.Invoke(resp);
                }
            }, onError, dr: false);
        }

        /// <summary>
        /// Hands the cached stamina purchase state to the caller, with no request.
        /// </summary>
        public void InitBuyPower(Action<BuyResp> onFinished, Action onError)
        {
            if (null != onFinished)
            {
                onFinished.Invoke(payCache.buyPower);
            }
        }

        /// <summary>
        /// Success is judged by whether resp.resp is present. On success the caller receives the
        /// value returned by UpdateBuyPower rather than the raw reply. On failure the result-code
        /// message is shown and onError is called.
        /// </summary>
        public void BuyPower(Action<BuyResp> onFinished, Action onError)
        {
            BuyReq req = new BuyReq();

            HttpRequest<BuyReq, BuyPowerResp>("BuyPower", req, (resp) =>
            {
                if (resp.resp != null)
                {
                    resp.resp = payCache.UpdateBuyPower(resp.resp);
                    playerInfo.CopyFrom(resp.playerInfo);
                    if (onFinished != null)
                    {
                        onFinished.Invoke(resp.resp);
                    }
                }
                else
                {
                    PopText.instance.Show(StrDictionary.GetFormatStr(resp.resultCode));
                    if (onError != null)
                    {
                        onError.Invoke();
                    }
                }
            }, onError, dr: false);
        }


        /// <summary>
        /// The player copy and the package item are updated only on success, but onFinished is
        /// called either way with the success flag. onError is reached only through HttpRequest.
        /// </summary>
        public void BuySaodangling(int count, Action<bool> onFinished, Action onError)
        {
            BuySaodanglingReq req = new BuySaodanglingReq();
            req.count = count;
            HttpRequest<BuySaodanglingReq, BuySaodanglingResp>("BuySaodangling", req, (resp) =>
            {
                if (resp.success)
                {
                    playerInfo.CopyFrom(resp.playerInfo);
                    wuJCache.UpdatePackageItem(resp.item);
                }

                if (onFinished != null)
                {
                    onFinished.Invoke(resp.success);
                }
            }, onError, dr: false);
        }

        /// <summary>
        /// Read-only view of the cached endless-mode info.
        /// </summary>
        public AlwaysAttackInfo AlwaysAttackInfo
        {
            get { return alwaysAttackCache.alwaysAttackInfo; }
        }

        /// <summary>
        /// Packs the cached endless-mode info and stage list into a new reply object and hands it
        /// over synchronously, with no request.
        /// </summary>
        public void InitAlwaysAttack(Action<AlwaysAttackInitResp> onFinished, Action onError)
        {
            AlwaysAttackInitResp resp = new AlwaysAttackInitResp();
            resp.alwaysAttackInfo = alwaysAttackCache.alwaysAttackInfo;
            resp.daguans = alwaysAttackCache.daGuans;
            if (onFinished != null)
            {
                onFinished.Invoke(resp);
            }
        }

        /// <summary>
        /// Hands the cached pay-gift state to the caller, with no request.
        /// </summary>
        public void PayGift(Action<PayGiftResp> onFinished, Action onError)
        {
            if (onFinished != null)
            {
                onFinished.Invoke(payCache.payGiftResp);
            }
        }

        /// <summary>
        /// The activity id comes from the cached payGiftResp, so that state must be loaded before a
        /// gift can be claimed. onFinished receives the success flag in both outcomes.
        /// </summary>
        public void GetPayGift(int id, Action<bool> onFinished, Action onError)
        {
            GetHuoDongGiftReq req = new GetHuoDongGiftReq();
            req.activityID = payCache.payGiftResp.activityID;
            req.giftID = id;
            HttpRequest<GetHuoDongGiftReq, GetHuoDongGiftResp>("GetPayGift", req, (resp) =>
            {
                if (resp.success)
                {
                    playerInfo.CopyFrom(resp.playerInfo);
                    // The claimed gift from the reply replaces the cached one.
                    payCache.UpdatePayGift(resp.gift);
                }

                if (onFinished != null)
                {
                    onFinished.Invoke(resp.success);
                }
            }, onError);
        }

        /// <summary>
        /// Maps a hero name to empty when the name is empty or when the blood record marks that
        /// hero dead, and otherwise returns it unchanged. For example, a hero with no blood record
        /// keeps its name.
        /// </summary>
        string alwaysAttackWuJiangName(string wuJiangName)
        {
            if (string.IsNullOrEmpty(wuJiangName) || (alwaysAttackCache.bloodWuJiangs.ContainsKey(wuJiangName) && alwaysAttackCache.bloodWuJiangs[wuJiangName].isDead))
            {
                return string.Empty;
            }
            return wuJiangName;
        }

        /// <summary>
        /// Builds the endless-mode formation view synchronously from the hero cache and the blood
        /// records. Each hero gets its full life and current blood, and the list is then sorted for
        /// display.
        /// </summary>
        public void AlwaysAttackFormation(Action<FormationResp<AlwaysAttackWuJiangEx>> onFinished, Action onError)
        {
            FormationResp<AlwaysAttackWuJiangEx> formationResp = new FormationResp<AlwaysAttackWuJiangEx>();

            AlwaysAttackInfo info = alwaysAttackCache.alwaysAttackInfo;
            // Only cache entries with isWuJiang set are listed.
            List<WuJiangBase> wjs = wuJCache.FindWuJiangs(wj => wj.isWuJiang);            
            for (int i = 0; i < wjs.Count; i++)
            {
                AlwaysAttackWuJiangEx wj = new AlwaysAttackWuJiangEx();
                wj.wuJiang = wjs[i];
                wj.totalBlood = wjs[i].life;
                // A hero with a blood record shows its life minus the recorded loss; for example,
                // life 1000 and bloodLoss 300 give currentBlood 700. A hero without a record is
                // alive at full life.
                if (alwaysAttackCache.bloodWuJiangs.ContainsKey(wjs[i].name))
                {
                    AlwaysAttackWuJiang w = alwaysAttackCache.bloodWuJiangs[wjs[i].name];
                    wj.isDead = w.isDead;
                    wj.currentBlood = wjs[i].life - w.bloodLoss;
                }
                else
                {
                    wj.isDead = false;
                    wj.currentBlood = wjs[i].life;
                }
                formationResp.wuJiangs.Add(wj);       
            }
            // The formation names are the cached endless-mode slots with empty entries dropped.
            formationResp.formationWuJiangs = info.wuJiangs.FindAll(item => !string.IsNullOrEmpty(item));

            // Living heroes sort before dead ones, then by star from high to low, then by level
            // from high to low. For example, star 5 against star 4 gives r = -(5 - 4) = -1, so the
            // 5-star hero comes first.
            formationResp.wuJiangs.Sort((AlwaysAttackWuJiangEx x, AlwaysAttackWuJiangEx y) =>
            {
                if (x.isDead && !y.isDead)
                {
                    return 1;                
                }
                if (!x.isDead && y.isDead)
                {
                    return -1;                
                }
                int r = -(x.wuJiang.star - y.wuJiang.star);
                if (r == 0)
                {
                    r = -(x.wuJiang.level - y.wuJiang.level);
                }
                return r;
            });

            if (onFinished != null)
            {
                onFinished.Invoke(formationResp);
            }
        }


        /// <summary>
        /// Reports an endless-mode fight. Success is judged by whether the inner resp is present. A
        /// missing one calls onError with no popup message.
        /// </summary>
        public void AlwaysAttackBattleEnd(AlwaysAttackBattleEndReq req, Action<AlwaysAttackBattleEndResp> onFinished, Action onError)
        {
            HttpRequest<AlwaysAttackBattleEndReq, AlwaysAttackBattleEndRespEx>("AlwaysAttackBattleEnd", req, (resp) =>
            {
                if (resp.resp != null)
                {
                    playerInfo.CopyFrom(resp.playerInfo);

                    // The run's state and the heroes' blood from the reply go to the caches; a
                    // finished run clears the cached heroes again.
                    AlwaysAttackBattleEndResp aabResp = resp.resp;
                    alwaysAttackCache.UpdateAlwaysAttackInfo(resp.alwaysAttackInfo);
                    alwaysAttackCache.UpdateAlwaysAttackWuJiangs(aabResp.wuJiangs);
                    AssetChange(resp.playerInfo, resp.infos, resp.packageItems);
                    // This check comes after UpdateAlwaysAttackWuJiangs, so on game over the
                    // heroes just written are cleared again.
                    if (aabResp.isGameOver)
                    {
                        alwaysAttackCache.ClearWuJiangs();
                    }

                    if (onFinished != null)
                    {
                        onFinished.Invoke(aabResp);
                    }
                }
                else
                {
                    if (onError != null)
                    {
                        onError.Invoke();
                    }
                }

            }, onError);
        }

        /// <summary>
        /// Hands the cached lifetime card to the caller, with no request.
        /// </summary>
        public void InitLifeTimeCard(Action<LifeTimeCardResp> onFinished, Action onError)
        {
            if (onFinished != null)
            {
                onFinished.Invoke(payCache.lifeTimeCard);
            }
        }

        /// <summary>
        /// Fetches the lifetime card fresh through the "InitLifeTimeCard" endpoint.
        /// </summary>
        public void RefreshLifeTimeCard(Action<LifeTimeCardResp> onFinished, Action onError)
        {
            ServerAccept req = new ServerAccept();
            HttpRequest<ServerAccept, LifeTimeCardResp>("InitLifeTimeCard", req, (resp) =>
            {
                if (resp != null)
                {
                    // The callback runs before the cache update, so a caller that reads
                    // payCache.lifeTimeCard inside it still sees the previous card.
                    if (onFinished != null)
                    {
                        onFinished.Invoke(resp);
                    }
                    payCache.UpdateLifeTimeCard(resp);
                }
                else
                {
                    if (onError != null)
                    {
                        onError.Invoke();
                    }
                }
            }, onError);
        }

        /// <summary>
        /// Claims the lifetime card reward. This reply marks success with status rather than
        /// success. On success the player copy is refreshed before the card.
        /// </summary>
        public void GetLifeTimeCard(Action<RewardLifeTimeCardResp> onFinished, Action onError)
        {
            ServerAccept req = new ServerAccept();
            HttpRequest<ServerAccept, RewardLifeTimeCardResp>("GetLifeTimeCard", req, (resp) =>
            {
                if (resp.status)
                {
                    playerInfo.CopyFrom(resp.playerInfo);
                    // The card state from the reply replaces the cached card.
                    payCache.UpdateLifeTimeCard(resp.lifeTimeCard);
                 
                    if (onFinished != null)
                    {
                        onFinished.Invoke(resp);
                    }
                }
                else
                {
                    PopText.instance.Show(StrDictionary.GetFormatStr(resp.resultCode));

                    if (onError != null)
                    {
                        onError.Invoke();
                    }
                }
            }, onError);
        }

        /// <summary>
        /// Same success flow as GetLifeTimeCard, but the reply's flag is success and the card comes
        /// from lifeTimeCardResp.
        /// </summary>
        public void GetLifeTimeCardGift(Action<RewardLifeTimeCardGiftResp> onFinished, Action onError)
        {
            ServerAccept req = new ServerAccept();
            HttpRequest<ServerAccept, RewardLifeTimeCardGiftResp>("GetLifeTimeCardGift", req, (resp) =>
            {
                if (resp.success)
                {
                    playerInfo.CopyFrom(resp.playerInfo);
                    payCache.UpdateLifeTimeCard(resp.lifeTimeCardResp);

                    if (onFinished != null)
                    {
                        onFinished.Invoke(resp);
                    }
                }
                else
                {
                    PopText.instance.Show(StrDictionary.GetFormatStr(resp.resultCode));
                    if (onError != null)
                    {
                        onError.Invoke();
                    }
                }
            }, onError);
        }

        /// <summary>
        /// Hands the cached month card to the caller, with no request.
        /// </summary>
        public void InitMonthCard(Action<MonthCardResp> onFinished, Action onError)
        {
            if (onFinished != null)
            {
                onFinished.Invoke(payCache.monthCard);
            }
        }

        /// <summary>
        /// Fetches the month card through "InitMonthCard". As in RefreshLifeTimeCard, the callback
        /// runs before payCache is updated.
        /// </summary>
        public void RefreshMonthCard(Action<MonthCardResp> onFinished, Action onError)
        {
            ServerAccept req = new ServerAccept();
            HttpRequest<ServerAccept, MonthCardResp>("InitMonthCard", req, (resp) =>
            {
                if (resp != null)
                {
                    if (onFinished != null)
                    {
                        onFinished.Invoke(resp);
                    }
                    payCache.UpdateMonthCard(resp);
                }
                else
                {
                    if (onError != null)
                    {
                        onError.Invoke();
                    }
                }
            }, onError);
        }

        /// <summary>
        /// The card id travels in accStr. On a status of true the player copy is refreshed first
        /// and then the month card.
        /// </summary>
        public void GetMonthCard(string id, Action<RewardMonthCardResp> onFinished, Action onError)
        {
            ServerAccept req = new ServerAccept();
            req.accStr = id;
            HttpRequest<ServerAccept, RewardMonthCardResp>("GetMonthCard", req, (resp) =>
            {
                if (resp.status)
                {
                    playerInfo.CopyFrom(resp.playerInfo);
                    payCache.UpdateMonthCard(resp.monthCard);

                    if (onFinished != null)
                    {
                        onFinished.Invoke(resp);
                    }
                }
                else
                {
                    PopText.instance.Show(StrDictionary.GetFormatStr(resp.resultCode));
                    if (onError != null)
                    {
                        onError.Invoke();
                    }
                }
            }, onError);
        }

        /// <summary>
        /// Hands the cached VIP gift state to the caller, with no request.
        /// </summary>
        public void InitVIPGift(Action<VIPGiftResp> onFinished, Action onError)
        {
            if (onFinished != null)
            {
                onFinished.Invoke(payCache.vipGiftResp);
            }
        }

        /// <summary>
        /// Claims the VIP gift, judged by the reply's status flag. A failed claim shows the
        /// result-code message and calls onError.
        /// </summary>
        public void RewardVIPGift(Action<RewardVIPGiftResp> onFinished, Action onError)
        {
            ServerAccept req = new ServerAccept();
            HttpRequest<ServerAccept, RewardVIPGiftResp>("RewardVIPGift", req, (resp) =>
            {
                if (resp.status)
                {
                    // RewardVIPGift also leaves playerInfo unchanged and only takes the gift's state
                    // from the reply.
                    payCache.UpdateVIPGiftResp(resp.vipGiftResp);

                    if (onFinished != null)
                    {
                        onFinished.Invoke(resp);
                    }
                }
                else
                {
                    PopText.instance.Show(StrDictionary.GetFormatStr(resp.resultCode));

                    if (onError != null)
                    {
                        onError.Invoke();
                    }
                }
            }, onError);
        }


        /// <summary>
        /// Hands the cached first-pay gift to the caller, with no request.
        /// </summary>
        public void FirstPayGift(Action<FirstPayGiftResp> onFinished, Action onError)
        {
            if (onFinished != null)
            {
                onFinished.Invoke(payCache.firstPayGift);
            }
        }

        /// <summary>
        /// The request carries only val = 0. Success, judged by status, refreshes the player copy
        /// and then the first-pay gift.
        /// </summary>
        public void GetFirstPayGift(Action<RewardFirstPayGiftResp> onFinished, Action onError)
        {
            RewardFirstPayGiftReq req = new RewardFirstPayGiftReq();
            req.val = 0;
            HttpRequest<RewardFirstPayGiftReq, RewardFirstPayGiftResp>("GetFirstPayGift", req, (resp) =>
            {
                if (resp.status)
                {
                    playerInfo.CopyFrom(resp.playerInfo);

                    payCache.UpdateFirstPayGift(resp.firstPayGift);

                    if (onFinished != null)
                    {
                        onFinished.Invoke(resp);
                    }
                }
                else
                {
                    PopText.instance.Show(StrDictionary.GetFormatStr(resp.resultCode));

                    if (onError != null)
                    {
                        onError.Invoke();
                    }
                }
            }, onError);
        }

        /// <summary>
        /// Claims the month-card gift. Only the month card is updated from the reply; playerInfo is
        /// not copied here.
        /// </summary>
        public void GetMonthCardGift(Action<RewardMonthCardGiftResp> onFinished, Action onError)
        {
            ServerAccept req = new ServerAccept();
            HttpRequest<ServerAccept, RewardMonthCardGiftResp>("GetMonthCardGift", req, (resp) =>
            {
                if (resp.success)
                {
                    payCache.UpdateMonthCard(resp.monthCardResp);

                    if (onFinished != null)
                    {
                        onFinished.Invoke(resp);
                    }
                }
                else
                {
                    PopText.instance.Show(StrDictionary.GetFormatStr(resp.resultCode));
                    if (onError != null)
                    {
                        onError.Invoke();
                    }
                }
            }, onError);
        }

        /// <summary>
        /// Sweeps endless mode. A null reply or a false success calls onError without a message.
        /// </summary>
        public void AlwaysAttackSaoDang(Action<AlwaysAttackSaoDangResp> onFinished, Action onError)
        {
            AlwaysAttackSaoDangReq req = new AlwaysAttackSaoDangReq();
            req.val = 0;

            HttpRequest<AlwaysAttackSaoDangReq, AlwaysAttackSaoDangResp>("AlwaysAttackSaoDang", req, (resp) =>
            {
                if (resp != null && resp.success)
                {
                    // AssetChange runs only when the reply includes player state.
                    if (resp.playerInfo != null)
                    {
                        AssetChange(resp.playerInfo, resp.infos, resp.packageItems);
                    }

                    if (resp.info != null)
                    {
                        // The cached info is replaced only when the server sends one; otherwise
                        // the previous endless-mode state is kept.
                        alwaysAttackCache.UpdateAlwaysAttackInfo(resp.info);
                    }

                    // Each returned hero's kill count is written to the hero cache by name.
                    foreach (var wuJiang in resp.wuJiangs)
                        wuJCache.UpdateWuJiangKillNum(wuJiang.name, wuJiang.killNum);

                    if (onFinished != null)
                    {
                        onFinished.Invoke(resp);
                    }
                }
                else
                {
                    if (onError != null)
                    {
                        onError.Invoke();
                    }
                }
            }, onError, dr: false);
        }

        /// <summary>
        /// On success the blood records are cleared before the new info is stored. After that,
        /// AlwaysAttackFormation shows every hero alive at full life. onFinished receives the
        /// success flag in both outcomes.
        /// </summary>
        public void AlwaysAttackRestart(Action<bool> onFinished, Action onError)
        {
            ServerAccept req = new ServerAccept();
            HttpRequest<ServerAccept, AlwaysAttackRestartResp>("AlwaysAttackRestart", req, (resp) =>
            {
                if (resp.success)
                {
                    alwaysAttackCache.bloodWuJiangs.Clear();
                    alwaysAttackCache.UpdateAlwaysAttackInfo(resp.info);

                    playerInfo.CopyFrom(resp.playerInfo);
                }

                if (onFinished != null)
                {
                    onFinished.Invoke(resp.success);
                }
            }, onError, dr: false);
        }
        #region 聊天

        /// <summary>
        /// Plain passthrough: the chat reply goes straight to the caller and nothing is cached.
        /// </summary>
        public void syncChatInfo(SysChatReq request, Action<ChatInfo> onFinished, Action onError)
        {
            HttpRequest<SysChatReq, ChatInfo>("syncChatInfo", request, onFinished, onError);
        }

        /// <summary>
        /// Sends one chat message and passes the reply straight to the caller.
        /// </summary>
        public void doChat(DoChatReq req, Action<ChatInfo> onFinished, Action onError)
        {
            HttpRequest<DoChatReq, ChatInfo>("doChat", req, onFinished, onError, dr: false);
        }

        /// <summary>
        /// Runs without a loading indicator. The caller receives only the reply's detailList.
        /// </summary>
        public void syncMainChatInfo(bool requireOne, Action<List<MainChatDetail>> onFinished,Action onError)
        {
            MainChatReq mainChatReq = new MainChatReq();
            mainChatReq.requireOne = requireOne;
            HttpRequest<MainChatReq, MainChatInfo>("syncMainChatInfo", mainChatReq, (mi) =>
            {
                if (onFinished != null)
                {
                    onFinished.Invoke(mi.detailList);
                }
            }, onError, showLoading: false, dr: false);

        }
        #endregion

        #region 日常任务
        /// <summary>
        /// Decides whether a daily task is listed. A claimed task is never listed. Tasks whose ids
        /// start with completeguanka, chapter or liezhuan must also have a DailyTask table row and
        /// pass its unlock check. Every other unclaimed task is listed.
        /// </summary>
        bool isValid(TaskContent task)
        {
            bool isCompleted = task.clickReward;
            if (isCompleted)
            {
                return false;
            }
            // A prefixed task with no table row is hidden.
            if (task.taskId.StartsWith("completeguanka") || task.taskId.StartsWith("chapter") || task.taskId.StartsWith("liezhuan"))
            {
                IResTable tbl = ResTableContainer.Get("DailyTask");
                if (!tbl.HasKey(task.taskId))
                {
                    return false;
                }
                string param1Type = tbl.Get(task.taskId, "param1Type").Trim();
                string param1 = tbl.Get(task.taskId, "param1").Trim();
                if (task.taskId.StartsWith("completeguanka") || task.taskId.StartsWith("chapter"))
                {
                    // When param1Type is "1" and param1 is set, param1 is a stage index. For
                    // example, param1 "5" lists the task only once CurrentDaGuanIndex is 5 or
                    // more. int.Parse throws if param1 is not an integer.
                    if (param1Type.Equals("1") && !string.IsNullOrEmpty(param1))
                    {
                        int level = int.Parse(param1);
                        return CurrentDaGuanIndex >= level;
                    }
                    else
                    {
                        return true;
                    }
                }
                else if (task.taskId.StartsWith("liezhuan"))
                {
                    // When param1Type is "0" or empty and param1 names a hero, the task is listed
                    // only if that hero is found in the cache with isWuJiang set. Any other case
                    // lists the task.
                    if (param1Type.Equals("0") || string.IsNullOrEmpty(param1Type))
                    {
                        if (!string.IsNullOrEmpty(param1))
                        {
                            WuJiangBase wj = wuJCache.FindWuJiangInfo(name: param1);
                            return wj != null && wj.isWuJiang;
                        }
                    }
                      
                    return true;

                }
            }
            return true;
        }

        /// <summary>
        /// Filters the cached tasks through isValid and the requested type. -1 takes every type, 1
        /// takes types 1, 2 and 3, and 0 takes type 0. Any other requested value yields an empty
        /// list.
        /// </summary>
        public void syncDailyTask(int taskType, Action<DailyTaskInfo> onFinished,Action onError)
        {
            DailyTaskInfo info = new DailyTaskInfo();
            for (int i = 0; i < taskCache.taskContents.Count; i++)
            {
                TaskContent t = taskCache.taskContents[i];

                if (isValid(t))
                {
                    if (taskType == -1 || (taskType == 1 && (t.taskType == 1 || t.taskType == 2 || t.taskType == 3)) || (taskType == 0 && t.taskType == 0))
                    {
                        info.tasks.Add(t);
                    }
                }
            }
            IResTable tbl = ResTableContainer.Get("DailyTask");
            // A task that has reached totalTime but is not yet claimed sorts before the others.
            // Claimed tasks sort after unclaimed ones. Remaining ties fall back to the table's
            // index column.
            info.tasks.Sort((task1, task2) =>

                {
                    //已完成的,排在最底部
                    if (task1.curTime >= task1.totalTime  && !task1.clickReward && (task2.curTime < task2.totalTime || task2.clickReward) )
                    {
                        return -1;
                    }
                    if(task2.curTime >= task2.totalTime && !task2.clickReward && (task1.curTime < task1.totalTime || task1.clickReward))
                    {
                        return 1;
                    }
                    bool isTask1Completed = task1.clickReward;
                    bool isTask2Completed = task2.clickReward;
                    if(isTask1Completed && !isTask2Completed)
                    {
                        return 1;
                    }
                    if(!isTask1Completed && isTask2Completed)
                    {
                        return -1;
                    }
                    string sortStr1 = tbl.Get(task1.taskId, "index");
                    string sortStr2 = tbl.Get(task2.taskId, "index");

                    // The index values are compared as strings, not numbers, so "10" sorts before
                    // "2".
                    return string.Compare(sortStr1, sortStr2);
                });



            if (onFinished != null)
            {
                onFinished.Invoke(info);
            }
        }

        /// <summary>
        /// Claims a daily task reward. On success the assets are applied and the local task is
        /// marked, and the caller receives the reply's two change flags.
        /// </summary>
        public void clickDailyTaskReward(string taskId, Action<bool, bool> onFinished, Action onError)
        {
            ServerAccept req = new ServerAccept();
            req.accStr = taskId;
            HttpRequest<ServerAccept, DailyTaskResp>("clickReward", req, (resp) =>
            {
                if (resp.success)
                {
                    AssetChange(resp.playerInfo, resp.infos, resp.packageItems);

                    TaskContent matchTask = null;
                    // Only the first cached task with a matching id is marked.
                    for (int index = 0; index < taskCache.taskContents.Count; index++)
                    {
                        TaskContent task = taskCache.taskContents[index];
                        if (task.taskId == taskId)
                        {
                            matchTask = task;
                            break;
                        }
                    }
                    if (matchTask != null)
                    {
                        //重复的任务有 2倍体力之类的,
                        matchTask.clickReward = !matchTask.reusedType;
                    }

                    if (onFinished != null)
                    {
                        onFinished.Invoke(resp.bPanelChange, resp.bMainUIChange);
                    }

                    // The read-mail flag is set after onFinished returns.
                    if (taskId.Equals(TaskType.ReadMail))
                    {
                        mailCache.readMail = true;
                    }
                }
                else
                {
                    // A failed claim opens the window named "ui_win_pay" through the UI manager;
                    // onError is not called here.
                    UIManager ui = SingletonBehaviour<UIController>.instance.uiManager;
                    ui.ShowWindow(ui.gameObject, "ui_win_pay", null, true, null);
                }

            }, onError, dr: false);
        }
        #endregion

        #region 邮件
        /// <summary>
        /// Fetches mail, merges it into mailCache, then replaces infos.mails with a filtered copy
        /// of the whole cache.
        /// </summary>
        public void getMailList(Action<PlayerMailInfo> onFinished, Action onError)
        {
            ServerAccept req = new ServerAccept();
            HttpRequest<ServerAccept, PlayerMailInfo>("RefreshMail", req, (infos) =>
                 {
                     mailCache.UpdateMails(infos.mails);
                     // A mail is kept when its status is not Status_DontShow and its condition
                     // holds. condType 0 always holds; 1 needs the player level, and 2 the VIP
                     // level, to be at least condValue; any other condType hides the mail. For
                     // example, condType 1 with condValue 30 stays hidden at level 25.
                     infos.mails = new List<PlayerMailDetail>(mailCache.FindMails(mail => (mail.status != PlayerMailDetail.Status_DontShow) && ((mail.condType == 0) || (mail.condType == 1 && PlayerInfo.Level >= mail.condValue) || (mail.condType == 2 && PlayerInfo.VipLevel >= mail.condValue))));
                     if (onFinished != null)
                     {
                         onFinished.Invoke(infos);
                     }
                 },onError, dr: false);
        }


        /// <summary>
        /// Collects all attachments. Success is judged by whether result is present. Assets are
        /// applied once for the whole batch before the per-mail updates.
        /// </summary>
        public void getAllMailItem(AllMailReq req, Action<List<MailResult>> onFinished, Action onError)
        {
            HttpRequest<AllMailReq, GetAllMailItemResp>("getAllMailAttachement", req, (resp) =>
                 {
                     if (resp.result != null)
                     {
                         AssetChange(resp.playerInfo, resp.infos, resp.packageItems);
                         for (int i = 0; i < resp.result.Count; i++)
                         {
                             MailResult result = resp.result[i];
                             // Each result's mail is cached one after another; an entry without a
                             // mail leaves the cache untouched.
                             if (result.mail != null)
                                 mailCache.UpdateMail(result.mail);
                         }
                         if (onFinished != null)
                         {
                             onFinished.Invoke(resp.result);
                         }

                     }
                     else
                     {
                         if (onError != null)
                         {
                             onError.Invoke();
                         }
                     }
                 }, onError, dr: false);
        }

        /// <summary>
        /// Any status other than Status_Fail counts as success. The caller receives that status
        /// code, and a returned mail is written back to mailCache.
        /// </summary>
        public void clickMailAttachement(bool isPersonal, long mailId, Action<int> onFinished, Action onError)
        {
            MailReq req = new MailReq();
            req.isPersonal = isPersonal;
            req.mailId = mailId;
            HttpRequest<MailReq, ClickMailAttachementResp>("clickMailAttachement", req, (resp) =>
                {
                    if (resp.mailResult.status != ClickMailAttachementResp.Status_Fail)
                    {
                        AssetChange(resp.playerInfo, resp.infos, resp.packageItems);
                        if (resp.mailResult.mail != null)
                            mailCache.UpdateMail(resp.mailResult.mail);
                        if (onFinished != null)
                        {
                            onFinished.Invoke(resp.mailResult.status);
                        }
                    }
                    else
                    {
                        if (onError != null)
                        {
                            onError.Invoke();
                        }
                    }
                }, onError, dr: false);
        }

        /// <summary>
        /// The reply is the deleted mail itself, and its presence decides between onFinished and
        /// onError.
        /// </summary>
        public void deleteOneMail(bool isPersonal, long mailId, Action<PlayerMailDetail> onFinished, Action onError)
        {
            MailReq req = new MailReq();                     
            req.isPersonal = isPersonal;
            req.mailId = mailId;
            HttpRequest<MailReq, PlayerMailDetail>("deleteMail", req, (detail) =>
            {
                // The server's copy of the deleted mail replaces the cached one only when the server confirms; on failure the cached
                // mail list is left untouched.
                if (detail != null)
                {
                    mailCache.UpdateMail(detail);

                    if (onFinished != null)
                    {
                        onFinished.Invoke(detail);
                    }

                }
                else
                {
                    if (onError != null)
                    {
                        onError.Invoke();
                    }
                }
            }, onError, dr: false);
        }

        /// <summary>
        /// Success is judged by whether listMail is present. That list is merged into mailCache and
        /// then passed to the caller unchanged.
        /// </summary>
        public void deleteAllMail(AllMailReq req, Action<List<PlayerMailDetail>> onFinished, Action onError)
        {
            HttpRequest<AllMailReq, ListPlayerMail>("deleteAllMail", req, (resp) =>
                {
                    if (resp.listMail != null)
                    {
                        mailCache.UpdateMails(resp.listMail);

                        if (onFinished != null)
                        {
                            onFinished.Invoke(resp.listMail);
                        }

                    }
                    else
                    {
                        if (onError != null)
                        {
                            onError.Invoke();
                        }
                    }
                }, onError, dr: false);
        }

        #endregion

    #endregion
}

#endregion
