/*
 * Builds and posts typed server requests, one method per server call name. Each method creates a
 * SendPackage pairing a request type with its response type, sets the call name and request
 * fields, and attaches an onFinished delegate. That delegate copies the response into shared
 * caches (playerInfo, payCache, wuJCache, rouletteCache, limitWuJiangCache, bigMillionaireCache,
 * exploreCache) and only then invokes the caller's callback, so callers reading those caches
 * inside their callback see the updated values. PostPackage sends the package, and a few methods
 * first hand the same package to PostPopIconRequest.
 */
using System;
using UnityEngine;
using ProtoBuf.Meta;



public sealed partial class HttpWrapper : SingletonBehaviour<HttpWrapper>
{
    /// <summary>
    /// Unity calls this when the app is paused or resumed; the flag is passed unchanged to the
    /// scheduler owned by the UIController singleton.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        SingletonBehaviour<UIController>.instance.scheduler.OanApplicationPause(pauseStatus);
    }


    /// <summary>
    /// The nested resp.resp goes to payCache's CaiShen update and resp.playerInfo is copied into
    /// playerInfo before the optional onFinished receives the whole response.
    /// </summary>
    public void RewardCaiShen(Action<RewardCaiShenResp> onFinished, ErrorCallback onError)
    {
        SendPackage<RewardCaiShenReq, RewardCaiShenResp> package = new SendPackage<RewardCaiShenReq, RewardCaiShenResp>();
        package.name = "rewardCaiShen";
        package.req = new RewardCaiShenReq();
        package.onError = onError;
        package.onFinished = delegate(RewardCaiShenResp resp) {
            payCache.UpdateCaiShenResp(resp.resp);
            playerInfo.CopyFrom(resp.playerInfo);
            if (onFinished != null)
            {
                onFinished(resp);
            }
        };
        // The package is handed to PostPopIconRequest before it is posted; RewardJuBaoPen and
        // JuBaoPen keep the same order.
        PostPopIconRequest(package);
        PostPackage(package);
    }

    public void RewardJuBaoPen(Action<RewardJuBaoPenResp> onFinished, ErrorCallback onError)
    {
        SendPackage<RewardJuBaoPenReq, RewardJuBaoPenResp> package = new SendPackage<RewardJuBaoPenReq, RewardJuBaoPenResp>();
        package.name = "rewardJuBaoPen";
        package.req = new RewardJuBaoPenReq();
        package.onError = onError;
        package.onFinished = delegate(RewardJuBaoPenResp resp)
        {
            payCache.UpdateJuBaoPenResp(resp.resp);
            playerInfo.CopyFrom(resp.playerInfo);
            if (onFinished != null)
            {
                onFinished(resp);
            }
        };
        PostPopIconRequest(package);
        PostPackage(package);
    }

    /// <summary>
    /// Unlike RewardJuBaoPen, the whole response goes into payCache, and the caller receives
    /// payCache.juBaoPenResp instead of resp, so it sees whatever the cache holds after the update.
    /// </summary>
    public void JuBaoPen(Action<JuBaoPenResp> onFinished, ErrorCallback onError)
    {
        SendPackage<JuBaoPenReq, JuBaoPenResp> package = new SendPackage<JuBaoPenReq, JuBaoPenResp>();
        package.name = "juBaoPen";
        package.req = new JuBaoPenReq();
        package.onError = onError;
        package.onFinished = delegate(JuBaoPenResp resp)
        {
            payCache.UpdateJuBaoPenResp(resp);
            if (onFinished != null)
            {
                onFinished(payCache.juBaoPenResp);
            }
        };
        PostPopIconRequest(package);
        PostPackage(package);
    }

    /// <summary>
    /// No onFinished or onError is set, so the caller gets no result or failure notice; EmptyResp
    /// means no reply fields are applied.
    /// </summary>
    public void ActivityReset(int actId)
    {
        SendPackage<ActivityResetReq, EmptyResp> package = new SendPackage<ActivityResetReq, EmptyResp>();
        package.name = "activityReset";
        package.req = new ActivityResetReq();
        package.req.actId = actId;
        PostPackage(package);
    }

    /// <summary>
    /// Only resp.status reaches the caller. Before that, allReceived is written straight onto
    /// payCache.fightRewardResp, so that object must already exist or a NullReferenceException is
    /// thrown. The reward item, player fields, wuJiangs and package items then go to their caches.
    /// </summary>
    public void GetFightReward(int type, Action<int> onFinished)
    {
        SendPackage<GetFightRewardReq, GetFightRewardResp> package = new SendPackage<GetFightRewardReq, GetFightRewardResp>();
        package.name = "getFightReward";
        package.req = new GetFightRewardReq();
        package.req.type = type;
        package.onFinished = delegate(GetFightRewardResp resp) {
            payCache.fightRewardResp.allReceived = resp.allReceived;
            payCache.UpdateFightRewardItem(resp.item);

            playerInfo.CopyFrom(resp.playerInfo);
            wuJCache.UpdateWuJiangs(resp.infos);
            wuJCache.UpdatePackageItems(resp.packageItems);
            if (onFinished != null)
            {
                onFinished(resp.status);
            }
        };
        PostPackage(package);
    }

    /// <summary>
    /// The response is passed to exploreCache.UpdateInitExploreResp before the optional callback
    /// receives the same response object.
    /// </summary>
    public void ChangeExploreLevelId(Action<ChangeExploreLevelIdResp> onFinished)
    {
        SendPackage<ChangeExploreLevelIdReq, ChangeExploreLevelIdResp> package = new SendPackage<ChangeExploreLevelIdReq, ChangeExploreLevelIdResp>();
        package.name = "changeExploreLevelId";
        package.req = new ChangeExploreLevelIdReq();
        package.onFinished = delegate(ChangeExploreLevelIdResp resp){
            exploreCache.UpdateInitExploreResp(resp);
            if (onFinished != null)
            {
                onFinished(resp);
            }
        };
        PostPackage(package);
    }

    /// <summary>
    /// Posted without callbacks; the id is sent as req.city.
    /// </summary>
    public void ChangeCity(int id)
    {
        SendPackage<ChangeCityReq, EmptyResp> package = new SendPackage<ChangeCityReq, EmptyResp>();
        package.name = "changeCity";
        package.req = new ChangeCityReq();
        package.req.city = id;
        PostPackage(package);
    }

    /// <summary>
    /// Posted without callbacks; the id is sent as req.type.
    /// </summary>
    public void ChangeExploreType(int id)
    {

        SendPackage<ChangeExploreTypeReq, EmptyResp> package = new SendPackage<ChangeExploreTypeReq, EmptyResp>();
        package.name = "changeExploreType";
        package.req = new ChangeExploreTypeReq();
        package.req.type = id;
        PostPackage(package);
    }

    #region 摇摇大转盘
    /// <summary>
    /// onFinished is invoked without a null check, so a delegate must be passed. The caller gets
    /// rouletteCache.resp, not the raw response.
    /// </summary>
    public void Roulette(Action<RouletteResp> onFinished)
    {
        SendPackage<RouletteReq, RouletteResp> package = new SendPackage<RouletteReq, RouletteResp>();
        package.name = "roulette";
        package.req = new RouletteReq();
        package.onFinished = delegate(RouletteResp resp)
        {
            rouletteCache.UpdateRouletteResp(resp);
            onFinished(rouletteCache.resp);
        };
        PostPackage(package);
    }

    public void RefreshRoulette(Action<RouletteRefreshResp> onFinished)
    {
        SendPackage<RouletteRefreshReq, RouletteRefreshResp> package = new SendPackage<RouletteRefreshReq, RouletteRefreshResp>();
        package.name = "refreshRoulette";
        package.req = new RouletteRefreshReq();
        package.onFinished = delegate(RouletteRefreshResp resp)
        {
			playerInfo.CopyFrom(resp.playerInfo);
            rouletteCache.UpdateRouletteResp(resp.resp);
            // The nested response is swapped for the cached object after the update, so the caller
            // reads the cache's state through resp.resp.
            resp.resp = rouletteCache.resp;
            onFinished(resp);
        };
        PostPackage(package);
    }

    /// <summary>
    /// free is sent as req.usedFree. Player fields, wuJiangs, package items and roulette state are
    /// all applied before resp.resp is replaced with the cached response.
    /// </summary>
    public void StartRoulette(int free, int type, Action<StartRouletteResp> onFinished)
    {
        SendPackage<StartRouletteReq, StartRouletteResp> package = new SendPackage<StartRouletteReq, StartRouletteResp>();
        package.name = "startRoulette";
        package.req = new StartRouletteReq();
        package.req.usedFree = free;
        package.req.type = type;
        package.onFinished = delegate(StartRouletteResp resp) {
            playerInfo.CopyFrom(resp.playerInfo);
            wuJCache.UpdateWuJiangs(resp.infos);
            wuJCache.UpdatePackageItems(resp.packageItems);
            rouletteCache.UpdateRouletteResp(resp.resp);
            resp.resp = rouletteCache.resp;
            onFinished(resp);
        };
        PostPackage(package);
    }

    public void RewardRoulette(Action<RewardRouletteResp> onFinished)
    {
        SendPackage<RewardRouletteReq, RewardRouletteResp> package = new SendPackage<RewardRouletteReq, RewardRouletteResp>();
        package.name = "rewardRoulette";
        package.req = new RewardRouletteReq();
        package.onFinished = delegate(RewardRouletteResp resp) {
            playerInfo.CopyFrom(resp.playerInfo);  
            wuJCache.UpdateWuJiangs(resp.infos);
            wuJCache.UpdatePackageItems(resp.packageItems);
            // The reward item is stored in rouletteCache after the player, wuJiang and package
            // caches are updated.
            rouletteCache.UpdateRewardItem(resp.item);
            onFinished(resp);
        };
        PostPackage(package);
    }

    public void CheckRouletteReward(Action<CheckRewardResp> onFinished)
    {
        SendPackage<CheckRouletteRewardReq, CheckRewardResp> package = new SendPackage<CheckRouletteRewardReq, CheckRewardResp>();
        package.name = "checkRouletteReward";
        package.req = new CheckRouletteRewardReq();
        package.onFinished = delegate(CheckRewardResp resp)
        {
            // The returned records replace rouletteCache.rewards. myRank is copied from the cached
            // roulette response, so that response must already be loaded (for example by
            // Roulette); if it is null, a NullReferenceException is thrown.
            rouletteCache.rewards = resp.records;
            resp.myRank = rouletteCache.resp.myRank;
            onFinished(resp);
        };
        PostPackage(package);
    }
    #endregion
    #region 限时武将
    /// <summary>
    /// This follows the same pattern as Roulette, using limitWuJiangCache. onFinished is required,
    /// and the caller receives the cached response.
    /// </summary>
    public void LimitWuJiang(Action<LimitWuJiangResp> onFinished)
    {
        SendPackage<LimitWuJiangReq, LimitWuJiangResp> package = new SendPackage<LimitWuJiangReq, LimitWuJiangResp>();
        package.name = "limitWuJiang";
        package.req = new LimitWuJiangReq();
        package.onFinished = delegate(LimitWuJiangResp resp)
        {
            limitWuJiangCache.UpdateLimitWuJiangResp(resp);
            onFinished(limitWuJiangCache.resp);
        };
        PostPackage(package);
    }

    public void StartLimitWuJiang(int free, int type, Action<StartLimitWuJiangResp> onFinished)
    {
        SendPackage<StartLimitWuJiangReq, StartLimitWuJiangResp> package = new SendPackage<StartLimitWuJiangReq, StartLimitWuJiangResp>();
        package.name = "startLimitWuJiang";
        package.req = new StartLimitWuJiangReq();
        package.req.usedFree = free;
        package.req.type = type;
        package.onFinished = delegate(StartLimitWuJiangResp resp)
        {
            playerInfo.CopyFrom(resp.playerInfo);
            wuJCache.UpdateWuJiangs(resp.infos);
            wuJCache.UpdatePackageItems(resp.packageItems);
            limitWuJiangCache.UpdateLimitWuJiangResp(resp.resp);
            // Like StartRoulette, resp.resp is replaced by the cached object after the cache
            // update.
            resp.resp = limitWuJiangCache.resp;
            onFinished(resp);
        };
        PostPackage(package);
    }

    public void RewardLimitWuJiang(Action<RewardLimitWuJiangResp> onFinished)
    {
        SendPackage<RewardLimitWuJiangReq, RewardLimitWuJiangResp> package = new SendPackage<RewardLimitWuJiangReq, RewardLimitWuJiangResp>();
        package.name = "rewardLimitWuJiang";
        package.req = new RewardLimitWuJiangReq();
        package.onFinished = delegate(RewardLimitWuJiangResp resp)
        {
            playerInfo.CopyFrom(resp.playerInfo);
            wuJCache.UpdateWuJiangs(resp.infos);
            wuJCache.UpdatePackageItems(resp.packageItems);
            limitWuJiangCache.UpdateRewardItem(resp.item);
            onFinished(resp);
        };
        PostPackage(package);
    }

    public void CheckLimitWuJiangReward(Action<CheckRewardResp> onFinished)
    {
        SendPackage<CheckLimitWuJiangRewardReq, CheckRewardResp> package = new SendPackage<CheckLimitWuJiangRewardReq, CheckRewardResp>();
        package.name = "checkLimitWuJiangReward";
        package.req = new CheckLimitWuJiangRewardReq();
        package.onFinished = delegate(CheckRewardResp resp)
        {
            // myRank comes from limitWuJiangCache.resp, so LimitWuJiang or another call must have
            // filled it first, or a NullReferenceException is thrown.
            limitWuJiangCache.rewards = resp.records;
            resp.myRank = limitWuJiangCache.resp.myRank;
            onFinished(resp);
        };
        PostPackage(package);
    }
    #endregion

    #region 累积财神豪
    /// <summary>
    /// This overload posts the same rewardCaiShen call with EmptyResp and no callbacks, so nothing
    /// from the reply reaches payCache or playerInfo.
    /// </summary>
    public void RewardCaiShen()
    {
        SendPackage<RewardCaiShenReq, EmptyResp> package = new SendPackage<RewardCaiShenReq, EmptyResp>();
        package.name = "rewardCaiShen";
        package.req = new RewardCaiShenReq();

        PostPackage(package);
    }
    #endregion


	#region 大富翁
	/// <summary>
	/// The whole response is stored in bigMillionaireCache. OnFinished is called without a null
	/// check.
	/// </summary>
	public void Dice(Action<DiceResp> OnFinished)
	{
		SendPackage<DiceReq, DiceResp> package = new SendPackage<DiceReq, DiceResp>();
		package.name = "dice";
		package.req = new DiceReq();
        package.onFinished = delegate(DiceResp resp)
        {
            bigMillionaireCache.UpdateBigMillionaireResp(resp);
            OnFinished(resp);
        };
		PostPackage(package);
	}

	public void RewardDice(Action<RewardDiceResp> OnFinished)
	{
		SendPackage<RewardDiceReq, RewardDiceResp> package = new SendPackage<RewardDiceReq, RewardDiceResp>();
		package.name = "rewardDice";
		package.req = new RewardDiceReq();
        package.onFinished = delegate(RewardDiceResp resp)
        {
            playerInfo.CopyFrom(resp.playerInfo);
            wuJCache.UpdatePackageItems(resp.packageItems);
            wuJCache.UpdateWuJiangs(resp.infos);
            // The reward item goes to bigMillionaireCache last, after player fields, package items
            // and wuJiangs.
            bigMillionaireCache.UpdateRewardItem(resp.item);
            OnFinished(resp);
        };
        PostPackage(package);
	}
	/// <summary>
	/// Unlike Dice and RewardDice, nothing is written to bigMillionaireCache; only player fields,
	/// package items and wuJiangs are updated.
	/// </summary>
	public void StartDice(Action<StartDiceResp> OnFinished)
	{
		SendPackage<StartDiceReq, StartDiceResp> package = new SendPackage<StartDiceReq, StartDiceResp>();
		package.name = "startDice";
		package.req = new StartDiceReq();
        package.onFinished = delegate(StartDiceResp resp)
        {
            playerInfo.CopyFrom(resp.playerInfo);
            wuJCache.UpdatePackageItems(resp.packageItems);
            wuJCache.UpdateWuJiangs(resp.infos);
            OnFinished(resp);
        };
        PostPackage(package);
	}
    #endregion

    #region buygift
    public void CheckBuyGift(Action<CheckBuyGiftResp> onFinished, ErrorCallback onError = null)
    {
        SendPackage<CheckBuyGiftReq, CheckBuyGiftResp> package = new SendPackage<CheckBuyGiftReq, CheckBuyGiftResp>();
        package.name = "checkBuyGift";
        package.req = new CheckBuyGiftReq();
        package.onFinished = delegate(CheckBuyGiftResp resp){
            // Rewards are applied, and UPDATE_BUY_GIFT is broadcast with a null payload, only when
            // hasRewardItem is true.
            if (resp.hasRewardItem)
            {
				playerInfo.CopyFrom(resp.buyGiftResp.playerInfo);
				wuJCache.UpdatePackageItems(resp.buyGiftResp.items);
				wuJCache.UpdateWuJiangs(resp.buyGiftResp.wuJiangs);
                MsgCenterT<int>.instance.Broadcast((int)MSG_ROUTE_TYPE.UPDATE_BUY_GIFT, null);
            }
            // showBuyGift is set on every reply, whether or not a reward came back.
            showBuyGift = resp.hasShowItem;
            onFinished(resp);
        };
        package.onError = onError;
        PostPackage(package);
    }
    #endregion

    public void ServerAccept(Action onFinished, ErrorCallback onError){
        // ServerAccept serves as both request and response type, and no req is assigned. isOnline
        // is cleared on the package, and the callback drops the response and calls onFinished with
        // no arguments.
        SendPackage<ServerAccept, ServerAccept> package = new SendPackage<ServerAccept, ServerAccept>();
        package.name = "serverAccess";
        package.onFinished = delegate(ServerAccept resp) {
            onFinished();
        };
        package.isOnline = false;
        package.onError = onError;
        PostPackage(package);
    }

	/// <summary>
	/// isOnline is passed to the SendPackage constructor, and wuJiangName is sent as req.inherit
	/// under the exclusiveForge call name. The reply is stored via UpdateExclusiveForgeInfo before
	/// the required callback gets it.
	/// </summary>
	public void RefineJudge(string wuJiangName, Action<ExclusiveForgeResp> onFinished, bool isOnline = true){
		SendPackage<ExclusiveForgeReq, ExclusiveForgeResp> package = new SendPackage<ExclusiveForgeReq, ExclusiveForgeResp>(isOnline);
		package.name = "exclusiveForge";
		package.req = new ExclusiveForgeReq();
		package.req.inherit = wuJiangName;
		package.onFinished = delegate (ExclusiveForgeResp resp) {
			wuJCache.UpdateExclusiveForgeInfo(resp);
			onFinished(resp);
		};
		PostPackage(package);

	}

	/// <summary>
	/// Package items and the exclusive weapon are updated from the reply; the caller only receives
	/// the tips string.
	/// </summary>
	public void ExclusiveForge(Action<string> onFinished){
		SendPackage<ForgeReq, ForgeResp> package = new SendPackage<ForgeReq, ForgeResp>();
		package.name = "forge";
		package.req = new ForgeReq();
		package.onFinished = delegate(ForgeResp resp) {
            wuJCache.UpdatePackageItems(resp.packageItemInfo);
            wuJCache.UpdateExclusiveWeapon(resp.weapon);
            onFinished(resp.tips);
		};
		PostPackage(package);
	
	}

    /// <summary>
    /// Unlike ExclusiveForge and ForgeComplete, this also copies player fields, then updates the
    /// weapon and the wuJiang before passing tips on.
    /// </summary>
    public void FastForge(Action<string> onFinished) {
        SendPackage<FastForgeReq, FastForgeResp> package = new SendPackage<FastForgeReq, FastForgeResp>();
        package.name = "fastForge";
        package.req = new FastForgeReq();
        package.onFinished = delegate(FastForgeResp resp) {
			playerInfo.CopyFrom(resp.playerInfo);
            wuJCache.UpdateExclusiveWeapon(resp.weapon);
			wuJCache.UpdateWuJiangInfo(resp.wuJ);
            onFinished(resp.tips);
        };
        PostPackage(package);
    
    }

    /// <summary>
    /// The weapon and wuJiang info are updated from the reply, and only tips reaches the caller.
    /// </summary>
    public void ForgeComplete(Action<string> onFinished)
    {
        SendPackage<ForgeCompleteReq, ForgeCompleteResp> package = new SendPackage<ForgeCompleteReq, ForgeCompleteResp>();
        package.name = "forgeComplete";
        package.req = new ForgeCompleteReq();
        package.onFinished = delegate(ForgeCompleteResp resp) {
            wuJCache.UpdateExclusiveWeapon(resp.weapon);
            wuJCache.UpdateWuJiangInfo(resp.wuJ);
            onFinished(resp.tips);
        };
        PostPackage(package);
    }

    #region 武将传承
	public void WuJiangInherit(string leftWuJ, string rightWuJ, Action<bool> onFinished)
    {
        SendPackage<WuJiangInheritReq, WuJiangInheritResp> package = new SendPackage<WuJiangInheritReq, WuJiangInheritResp>();
        package.name = "wuJiangInherit";
        package.req = new WuJiangInheritReq();
		package.req.leftWuJ = leftWuJ;
		package.req.rightWuJ = rightWuJ;
        package.onFinished = delegate(WuJiangInheritResp resp)
        {
            // Both wuJiang details are refreshed only on success; the caller receives the success
            // flag either way.
            if (resp.success)
            {
				wuJCache.UpdateWuJiangDetail(resp.leftWuJiang);
				wuJCache.UpdateWuJiangDetail(resp.rightWuJiang);
            }
            onFinished(resp.success);
        };
        PostPackage(package);
    }
    #endregion

}
