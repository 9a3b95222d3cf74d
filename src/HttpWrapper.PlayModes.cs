/*
 * Client-side gameplay calls for many game modes: mail, daily sign-in, level-up, hero summoning,
 * free power, the HengSao and QunXiong stages, the MoWang boss, fight souls, HuBao escorts, the
 * TongTian tower, WangZhe arena, PVP formations, VIP gifts, stage rewards and gift codes. Most
 * methods send one typed request through HttpRequest and give it a lambda that runs on the
 * server's answer. That lambda first writes the answer into the matching cache object (mailCache,
 * signCache, moWangCache, huBaoCache, tongTianCache, wangZheCache and so on) or into playerInfo,
 * and only then calls onFinished, so a caller that reads a cache from its callback sees the new
 * state. Many "Init", "Get" and "Load…Info" methods send nothing and hand back what those caches
 * already hold, so they are only meaningful after the cache has been filled. Several sorting
 * helpers reorder lists taken from the caches, and a few of them sort the cached list itself.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using Pathfinding.Serialization.JsonFx;
using ProtoBuf;
using UnityEngine;
using ProtoTest;

public sealed partial class HttpWrapper : SingletonBehaviour<HttpWrapper>
{

    /// <summary>
    /// Sends the read request and caches the server's full mail detail from the answer. onFinished
    /// takes no arguments, so callers that need the detail must read it from mailCache afterwards.
    /// </summary>
    public void readMail(bool isPersonal, long mailId, Action onFinished, Action onError)
    {
        HttpRequest<MailReq, PlayerMailDetail>("readMail", new MailReq()
        {
            isPersonal = isPersonal, mailId = mailId
        }, (resp)=> {
            // Personal and non-personal mail take the same cache update.
            if(isPersonal) {
                // The server's copy of the read mail replaces the cached one once the server
                // confirms the read.
                mailCache.UpdateMail(resp);
            } else {
                mailCache.UpdateMail(resp);
            }
            if(onFinished != null) {
                onFinished();
            }
        }, onError, true, true, true, false);
    }

    /// <summary>
    /// The request passes straight through. The answer is narrowed to a plain SysNotice before the
    /// callback.
    /// </summary>
    public void syncSysInfo(ServerAccept req, Action<SysNotice> onFinished, Action onError)
    {
        HttpRequest<ServerAccept, SysNoticeEx>("syncSysInfo", req, (resp)=> {
            if(onFinished != null) {
                // Only the notice list is carried over into the SysNotice handed to the caller.
                onFinished(new SysNotice(){ noticeList = resp.notice.noticeList });
            }
        }, onError, true, true, false, false);
    }

    /// <summary>
    /// Answers at once from signCache with no request, so the result is only as fresh as the last
    /// SignToday, GetTotalSignReward or whatever first filled signCache.
    /// </summary>
    public void GetSignInitResp(Action<SignInitResp> onFinished, Action onError) {
        if(onFinished != null) {
            onFinished(signCache.signInitResp);
        }
    }


    /// <summary>
    /// The day sent to the server is also the key used to update the local sign-in record. The hero
    /// and the package item from the response are each wrapped in one-element lists for
    /// AssetChange.
    /// </summary>
    public void SignToday(int day, Action<bool> onFinished, Action onError) {
        HttpRequest<SignReq, SignResp>("SignToday", new SignReq() {
            day = day,
        },(resp)=> {
            // Mirrors the sign-in locally for the signed day before CheckSign runs. That way the
            // check sees the updated state.
            signCache.UpdateSignInitResp(day, resp);
            AssetChange(resp.playerInfo, new List<WuJiangBase> { resp.info }, new List<PackageItemInfo> { resp.packageItem });
            CheckSign();
            if(onFinished != null) {
                onFinished(true);
            }
        }, onError);
    }

    /// <summary>
    /// Unlike SignToday, this response carries whole lists of heroes and package items, and they go
    /// to AssetChange as they are.
    /// </summary>
    public void GetTotalSignReward(Action<bool> onFinished, Action onError) {
        HttpRequest<ServerAccept, GetTotalSignRewardResp>("GetTotalSignReward", new ServerAccept(),(resp)=> {
            // The total reward is updated before CheckSign so the check sees the reward as taken.
            signCache.UpdateTotalSignReward(resp.totalSignReward);
            AssetChange(resp.playerInfo, resp.infos, resp.packageItems);
            CheckSign();
            if(onFinished != null) {
                onFinished(true);
            }
        }, onError);
    }

   
    /// <summary>
    /// The only local effect of the answer is a possible power update in OfflineData.
    /// </summary>
    public void getPlayerLevelUp(ServerAccept req, Action<PlayerLevelUpInfo> onFinished, Action onError) {
        HttpRequest<ServerAccept, PlayerLevelupInfoExt>("getPlayerLevelUp", req, (resp)=> {
            // A power of 0 or less is ignored and leaves the stored power unchanged.
            if(resp.power > 0) {
                OfflineData.Instance.SetPowerValue(resp.power);
            }
            if(onFinished != null) {
            }
        }, onError);
    }

    /// <summary>
    /// Makes no request and builds the list from GetSummonWuJiangs at call time.
    /// </summary>
    public void InitSummon(Action<List<WuJiangBase>> onFinished, Action onError) {
        if(onFinished != null) {
            onFinished(GetSummonWuJiangs());
        }
    }

    /// <summary>
    /// The name passed in is both the request field and the argument to CheckCanStarUp, so the
    /// star-up check runs for the hero just summoned.
    /// </summary>
    public void SummonWuJiang(string wuJiangName, Action<bool> onFinished, Action onError) {
        HttpRequest<SummonReq, SummonResp>("SummonWuJiang", new SummonReq() {
            name = wuJiangName
        }, (resp)=> {
            // The summoned hero is cached. CheckCanStarUp then runs against the updated assets.
            wuJCache.UpdateWuJiangInfo(resp.wuJiangBase);
            CheckCanStarUp(wuJiangName);
            if(onFinished != null) {
                onFinished(true);
            }
        }, onError);
    }

    /// <summary>
    /// Heroes with more free power come first. For example, with A (count 2, level 10), B (count 2,
    /// level 30) and C (count 5, level 1) the order is C, B, A: C wins on count, and B beats A on
    /// level.
    /// </summary>
    public List<WuJiangBase> GetFreePowerWuJiangs() {
        List<WuJiangBase> ret = GetAllWuJiangs();
        // The primary key is FreePowerCount, descending; ties break by level, descending.
        Func<WuJiangBase, WuJiangBase, int> lc = (x, y) => y.level.CompareTo(x.level);
        Func<WuJiangBase, WuJiangBase, int> fc = (x, y) => AssetHelper.FreePowerCount(y).CompareTo(AssetHelper.FreePowerCount(x));
        // GetAllWuJiangs is sorted in place, so the returned list is in this order.
        ret.Sort((IComparer<WuJiangBase>)Sort<WuJiangBase>.By(fc, lc));
        return ret;
    }

    /// <summary>
    /// Returns freePowerInit, the field that GetFreePower overwrites. Before any GetFreePower
    /// answer, it holds whatever that field was last set to.
    /// </summary>
    public void InitFreePower(Action<FreePowerResp> onFinished, Action onError) {
        if(onFinished != null) {
            onFinished(freePowerInit);
        }
    }

    /// <summary>
    /// The id, hero name and click count are sent as given.
    /// </summary>
    public void GetFreePower(int id, string wuJiangName, int clickCount, Action<GetFreePowerResp> onFinished, Action onError) {
        HttpRequest<GetFreePowerReq, GetFreePowerResp>("GetFreePower", new GetFreePowerReq() {
            id = id, wuJiangName = wuJiangName, clickCount = clickCount
        } , (resp)=> {
            // The cached free-power state is replaced with the server's copy, so InitFreePower
            // later returns this response.
            freePowerInit = resp.freePowerResp;
            // Player state from the same answer is copied into playerInfo before the caller is
            // told, so resource totals are current inside onFinished.
            playerInfo.CopyFrom(resp.playerInfo);
            if(onFinished != null) {
                onFinished(resp);
            }
        }, onError);
    }

    public void LoadHengSaoDaGuanInfo(Action<HengSaoDaGuanAll, HengSaoDaGuanAll> onFinished, Action onError) {
        // Served from the cache with no request. onFinished is invoked without a null check here.
        onFinished(hengsaoCache.initPb.changbanpo, hengsaoCache.initPb.qixingguan);
    }

    /// <summary>
    /// The request object is forwarded untouched, and the caller gets only the inner battleEnd part
    /// of the answer.
    /// </summary>
    public void HengSaoBattleEnd(HengSaoEndPB req, Action<HengSaoBattleEnd> onFinished, Action onError) {
        HttpRequest<HengSaoEndPB, HengSaoBattleEndResp>("HengSaoBattleEnd", req, (resp)=> {
            // Cache progress is updated from the response before the assets are applied.
            ExchangeHengSaoDaGuanInfo(resp);
            // This answer brings no hero list, so null goes in that slot of AssetChange.
            AssetChange(resp.playerInfo, null, resp.packageItems);
            if(onFinished != null) {
                onFinished(resp.battleEnd);
            }
        }, onError);
    }


    /// <summary>
    /// Looks up the formation for the given daguanID inside the cached QunXiong init data, with no
    /// server call.
    /// </summary>
    public Formation QunXiongFormation(int daguanID) {
        return qunxiongCache.initPb.FindFormation(daguanID);
    }

    /// <summary>
    /// Served from the cache with no request. As in LoadHengSaoDaGuanInfo, onFinished is called
    /// without a null check.
    /// </summary>
    public void LoadQunXiongInfo(Action<QunXiongInitPB> onFinished, Action onError) {
        onFinished(qunxiongCache.initPb);
    }

    /// <summary>
    /// All the battle results are packed into one QunXiongEndPB. On the answer, the QunXiong
    /// progress is updated first, then the nested battleEndResp player, heroes and package items go
    /// through AssetChange.
    /// </summary>
    public void QunXiongBattleEnd(int daGuanId, int xiaoGuanId, bool isWin, int activeCount, List<KillWuJiangItem> killItems, int duration, Action<BattleEndResp> onFinished, Action onError) {
        HttpRequest<QunXiongEndPB, QunXiongBattleEndResp>("QunXiongBattleEnd", new QunXiongEndPB() {
            daguanID = daGuanId, xiaoguanID = xiaoGuanId, isWin = isWin, activePlayerCount = activeCount, killItems = killItems, duration = duration
        }, (resp)=> {
            UpdateQunXiongInfo(resp);
            AssetChange(resp.battleEndResp.playerInfo, resp.battleEndResp.infos, resp.battleEndResp.packageItems);
            if(onFinished != null) {
                onFinished(resp.battleEndResp.resp);
            }
        }, onError);
    }

    /// <summary>
    /// Returns the cached MoWang state with no request, so it reflects the last LoadMoWangResp,
    /// MoWangBattleEnd or MoWangBuff answer.
    /// </summary>
    public void InitMoWangResp(Action<MoWangResp> onFinished, Action onError) {
        onFinished(moWangCache.resp);
    }

    /// <summary>
    /// Same cached object as InitMoWangResp, returned directly instead of through a callback.
    /// </summary>
    public MoWangResp GetMoWangResp() {
        return moWangCache.resp;
    }

    /// <summary>
    /// The request names the current player by playerInfo.playerId, so playerInfo must already be
    /// loaded.
    /// </summary>
    public void LoadMoWangResp(Action<MoWangResp> onFinished, Action onError) {
        HttpRequest<MoWangReq, MoWangResp>("LoadMoWangResp", new MoWangReq() { playerId = playerInfo.playerId }, (resp)=> {
            // The answer is copied into the cached response, which the screens hold, then
            // observers are notified with the answer.
            moWangCache.UpdateMoWangResp(resp);
            ObserverManager.Instance.Post(ObserverManager.MOWANG_RESP_CHANGED, resp);
            if(onFinished != null) {
                onFinished(resp);
            }
        }, onError, true, true, true, false);
    }

    /// <summary>
    /// Only the damage dealt is sent. The full answer, not just its MoWang part, is passed on to
    /// the caller.
    /// </summary>
    public void MoWangBattleEnd(int hurt, Action<MoWangBattleEndResp> onFinished, Action onError) {
        HttpRequest<MoWangBattleEndReq, MoWangBattleEndResp>("MoWangBattleEnd", new MoWangBattleEndReq() { hurt = hurt }, (resp)=> {
            // The server's MoWang state is merged into the cached response, and observers get the
            // merged object.
            moWangCache.UpdateMoWangResp(resp.moWangResp);
            ObserverManager.Instance.Post(ObserverManager.MOWANG_RESP_CHANGED, moWangCache.resp);
            if(onFinished != null) {
                onFinished(resp);
            }
        }, onError);
    }

    public void MoWangBuff(int buffType, Action<bool> onFinished, Action onError) {
        // The player's state is copied before the cache update, whatever the buff type.
        HttpRequest<MoWangBuffReq, MoWangBuffResp>("MoWangBuff", new MoWangBuffReq() { buffType = buffType }, (resp)=> {
            playerInfo.CopyFrom(resp.playerInfo);
            // Only the three known buff types update the cache. Any other value changes nothing,
            // but observers are still notified and onFinished still gets true.
            switch(buffType) {
                case AppConst.BUFF_MO_HP:
                    moWangCache.UpdateMoWangResp(resp.moWangResp);
                    break;
                case AppConst.BUFF_MO_HURT:
                    moWangCache.UpdateMoWangResp(resp.moWangResp);
                    break;
                case AppConst.BUFF_MO_COOL:
                    moWangCache.UpdateMoWangResp(resp.moWangResp);
                    break;
            }
            ObserverManager.Instance.Post(ObserverManager.MOWANG_RESP_CHANGED, moWangCache.resp);
            if(onFinished != null) {
                onFinished(true);
            }
        }, onError, true, true, true, false);
    }

    /// <summary>
    /// The rank comes from the cached MoWang response, so it matches the records only if both were
    /// last refreshed together.
    /// </summary>
    public CheckRewardResp GetMoWangReward() {
        CheckRewardResp ret = new CheckRewardResp();
        // Records are copied into a fresh CheckRewardResp so that adding to it leaves the cached
        // list untouched.
        foreach(RewardRecord r in moWangCache.rewards) {
            ret.records.Add(r);
        }
        ret.myRank = moWangCache.resp.myRank;
        return ret;
    }

    /// <summary>
    /// Builds the same CheckRewardResp shape as GetMoWangReward, but from the WangZhe cache.
    /// Records are copied into a new list, and myRank is taken from the cached WangZhe rank.
    /// </summary>
    public CheckRewardResp GetWangZheReward() {
        CheckRewardResp ret = new CheckRewardResp();
        foreach(RewardRecord r in wangZheCache.wangZheInfo.records) {
            ret.records.Add(r);
        }
        ret.myRank = wangZheCache.wangZheInfo.info.rank;
        return ret;
    }

    /// <summary>
    /// A pure pass-through: the caller's onFinished receives the rank answer directly, and no cache
    /// is touched.
    /// </summary>
    public void GetMoWangRank(int count, Action<SingleRankResp> onFinished, Action onError) {
        HttpRequest<SingleRankReq, SingleRankResp>("GetMoWangRank", new SingleRankReq() { count = count}, onFinished, onError);
    }

    /// <summary>
    /// Reads the formation from the cached MoWang response, so it changes whenever that response is
    /// updated.
    /// </summary>
    public Formation MoWangFormation {
        get {
            return moWangCache.resp.formation;
        }
    }

    /// <summary>
    /// Sorts the hero list by Fight, descending, so the first five entries are the strongest.
    /// </summary>
    public int TopFight {
        get {
            List<WuJiangBase> list = GetAllWuJiangs();
            Func<WuJiangBase, WuJiangBase, int> fc = (x, y) => y.Fight.CompareTo(x.Fight);
            list.Sort((IComparer<WuJiangBase>)Sort<WuJiangBase>.By(fc));
            // Sums the fight values of at most the five strongest heroes. With three heroes all
            // three are summed; with none the result is 0.
            int count = Math.Min(5, list.Count);
            int fight = 0;
            for(int i = 0 ;i<count; ++i) {
                fight += list[i].Fight;
            }
            return fight;
        }
    }

    /// <summary>
    /// Sums the Fight of each named hero found in wuJCache. For a formation [A, B, C] with A at
    /// 100, C at 50 and B unknown, the result is 150.
    /// </summary>
    public int GetFormationFight(Formation formation) {
        int fight = 0;
        // Names with no cached hero info add nothing, so the total covers only known heroes.
        for(int pos = 0; pos < formation.wuJiangs.Count; ++pos) {
            string wjName = formation.wuJiangs[pos];
            WuJiangBase info = wuJCache.FindWuJiangInfo(wjName);
            if(info != null) {
                fight += info.Fight;
            }
        }
        return fight;
    }

    /// <summary>
    /// Hands back whatever array fightSoulCache builds, with no request.
    /// </summary>
    public FightSoulItem[] checkFightSouls() {
        return fightSoulCache.getFightSoulItems();
    }

    public int FightSoulCount() {
        return fightSoulCache.size();
    }

    /// <summary>
    /// Example: with types 1 and 3 equipped, the free types are 2, 4 and 5. The result is true if
    /// any owned soul has one of those types.
    /// </summary>
    public bool ExistCanEquipFightSoul(List<int> equipedSoulTypes) {
        List<int> types = new List<int>();
        // Soul types run from 1 to 5. This collects the types not yet equipped, and it returns
        // false when all five are taken or when no souls are owned.
        for(int i = 1; i <= 5; ++i) {
            if(!equipedSoulTypes.Exists(e => e == i)) {
                types.Add(i);
            }
        }
        // This early return also covers an empty soul cache, where the Exists below would return
        // false anyway.
        if(fightSoulCache.soulItems.Count == 0 || types.Count == 0) {
            return false;
        }
        return fightSoulCache.soulItems.Exists(s => types.Exists(t => t == s.type));
    }

    /// <summary>
    /// Counts the owned souls that match both the type and the star. It is 0 when none match.
    /// </summary>
    public int FightSoulCount(int type, int star) {
        return fightSoulCache.soulItems.FindAll(s => s.star == star && s.type == type).Count;
    }

    /// <summary>
    /// Cache changes happen only when resp.success is true. onFinished is called in both cases with
    /// that flag.
    /// </summary>
    public void EquipFightSoul(string wuJiang, int pos, int soulId, Action<bool> onFinished, Action onError) {
        HttpRequest<EquipFightSoulReq, EquipFightSoulResp>("EquipFightSoul", new EquipFightSoulReq() {
            wuJiang = wuJiang, pos = pos, soulId = soulId
        }, resp=> {
            if(resp.success) {
                // The hero and the soul list from the server are mirrored locally, and the
                // success flag is reported.
                wuJCache.UpdateWuJiangDetail(resp.wuJiang);
                // Clearing first makes the soul cache hold only what this answer lists, so souls
                // the server no longer returns do not stay behind.
                fightSoulCache.clear();
                fightSoulCache.UpdateFightSouls(resp.soulItems);
            }
            if(onFinished != null) {
                onFinished(resp.success);
            }
        }, onError);
    }

    /// <summary>
    /// Unlike EquipFightSoul, the cache is not cleared here. The returned items are applied on top
    /// of the current soul cache.
    /// </summary>
    public void UnloadFightSoul(string wuJiang, int pos, Action<bool> onFinished, Action onError) {
        HttpRequest<UnloadFightSoulReq, EquipFightSoulResp>("UnloadFightSoul", new UnloadFightSoulReq() {
            wuJiang = wuJiang, pos = pos
        }, resp=> {
            if(resp.success) {
                wuJCache.UpdateWuJiangDetail(resp.wuJiang);
                fightSoulCache.UpdateFightSouls(resp.soulItems);
            }
            if(onFinished != null) {
                onFinished(resp.success);
            }
        }, onError);
    }

    /// <summary>
    /// On success, only the one changed soul is updated in the cache. The caller also gets isMax
    /// and the exceptSouls list straight from the answer.
    /// </summary>
    public void autoEatFightSoulExp(string wuJiang, int pos, Action<bool, bool, List<FightSoulItem>> onFinished, Action onError) {
        HttpRequest<AutoEatFightSoulExpReq, AutoEatFightSoulExpResp>("autoEatFightSoulExp", new AutoEatFightSoulExpReq() {
            wuJiang = wuJiang, pos = pos
        }, resp=> {
            if(resp.succeed) {
                wuJCache.UpdateWuJiangDetail(resp.wuJiang);
                fightSoulCache.UpdateFightSoul(resp.fightSoul);
            }
            if(onFinished != null) {
                onFinished(resp.succeed, resp.isMax, resp.exceptSouls);
            }
        }, onError);
    }

    /// <summary>
    /// Sends the target hero, slot and star. On success, the levelled soul replaces its cached
    /// entry, and the caller gets the same item along with whether it levelled up.
    /// </summary>
    public void eatFightSoulExp(string wuJiang, int pos, int star, Action<bool, bool, FightSoulItem> onFinished, Action onError) {
        HttpRequest<EatFightSoulExpReq, EatFightSoulExpResp>("EatFightSoulExp", new EatFightSoulExpReq() {
            wuJiang = wuJiang, pos = pos, star = star
        }, resp=> {
            if(resp.success) {
                wuJCache.UpdateWuJiangDetail(resp.wuJiang);
                fightSoulCache.UpdateFightSoul(resp.item);
            }
            if(onFinished != null) {
                onFinished(resp.success, resp.isLevelup, resp.item);
            }
        }, onError);
    }

    /// <summary>
    /// The caller sends the ids to consume, but the cache drops only the ids the server lists in
    /// removedSoulIds, one removeFightSoul call each.
    /// </summary>
    public void eatFightSoul(string wuJiang, int pos, List<int> eatIds, Action<bool, bool> onFinished, Action onError) {
        HttpRequest<EatFightSoulReq, EatFightSoulResp>("EatFightSoul", new EatFightSoulReq() {
            wuJiang = wuJiang, pos = pos, eatSoulIds = eatIds
        }, resp=> {
            if(resp.success) {
                wuJCache.UpdateWuJiangDetail(resp.wuJiang);
                resp.removedSoulIds.ForEach(fightSoulCache.removeFightSoul);
            }
            if(onFinished != null) {
                onFinished(resp.success, resp.isLevelup);
            }
        }, onError);
    }

    /// <summary>
    /// Removals are applied before additions, so a soul id that shows up in both lists ends up
    /// present in the cache.
    /// </summary>
    public void equipFightSoulOne(string wuJiang, Action<bool> onFinished, Action onError) {
        HttpRequest<EquipFightSoulOneReq, EquipFightSoulOneResp>("EquipFightSoulOne", new EquipFightSoulOneReq() {
            wuJiang = wuJiang
        }, resp=> {
            if(resp.success) {
                wuJCache.UpdateWuJiangDetail(resp.wuJiang);
                resp.removedSoulIds.ForEach(fightSoulCache.removeFightSoul);
                fightSoulCache.UpdateFightSouls(resp.addedSoulItems);
            }
            if(onFinished != null) {
                onFinished(resp.success);
            }
        }, onError);
    }

    /// <summary>
    /// Cached escort state with no request. LoadHuBao, HuBaoBattleEnd and HuBaoSearch are what
    /// refresh it.
    /// </summary>
    public HuBaoResp GetHuBaoResp() {
        return huBaoCache.resp;
    }
    
    /// <summary>
    /// Replaces the cached escort state with the server's answer for the current player.
    /// </summary>
    public void LoadHuBao(Action<HuBaoResp> onFinished, Action onError) {
        HttpRequest<HuBaoReq, HuBaoResp>("LoadHuBaoResp", new HuBaoReq() { playerId = playerInfo.playerId }, (resp)=> {
            huBaoCache.UpdateHuBaoResp(resp);
            if(onFinished != null) {
                onFinished(resp);
            }
        }, onError, true, true);
    }

    /// <summary>
    /// Reads the escort item list from huBaoCache with no request.
    /// </summary>
    public List<HuSongItem> GetHuSongItems() {
        return huBaoCache.huSongItems;
    }

    /// <summary>
    /// The request is forwarded as built by the caller. Only the success flag goes back.
    /// </summary>
    public void StartHuSong(StartHuSongReq req, Action<bool> onFinished, Action onError) {
        HttpRequest<StartHuSongReq, EndHuSongResp>("StartHuSong", req, (resp)=> {
            if(resp.success) {
                // The escort slot the server started replaces the cached one.
                huBaoCache.UpdateHuBaoItem(resp.item);
            }
            if(onFinished != null) {
                onFinished(resp.success);
            }
        }, onError);
    }

    /// <summary>
    /// The caller gets the whole answer even on failure, so it can inspect the response itself.
    /// </summary>
    public void GetHuBaoReward(int pos, Action<HuBaoRewardResp> onFinished, Action onError) {
        HttpRequest<HuBaoRewardReq, HuBaoRewardResp>("GetHuBaoReward", new HuBaoRewardReq() {
            pos = pos
        }, resp=> {
            if(resp.success) {
                // The slot is updated only when the server reports success.
                huBaoCache.UpdateHuBaoItem(resp.item);
                playerInfo.CopyFrom(resp.playerInfo);
                wuJCache.UpdatePackageItem(resp.packageItem);
            }
            if(onFinished != null) {
                onFinished(resp);
            }
        }, onError);
    }

    /// <summary>
    /// The search cost is written into the cached response and the player's state is copied, with
    /// no check of any success flag.
    /// </summary>
    public void HuBaoSearch(string playerId, Action<HuBaoSearchResp> onFinished, Action onError) {
        HttpRequest<HuBaoSearchReq, HuBaoSearchResp>("HuBaoSearch", new HuBaoSearchReq() {
            playerId = playerId
        }, resp=> {
            huBaoCache.resp.searchMoney = resp.searchMoney;
            playerInfo.CopyFrom(resp.playerInfo);
            if(onFinished != null) {
                onFinished(resp);
            }
        }, onError);
    }

    /// <summary>
    /// Player state, package items and the whole escort state are taken from the answer
    /// unconditionally, before onFinished.
    /// </summary>
    public void HuBaoBattleEnd(string playerId, bool isWin, Action<HuBaoBattleEndResp> onFinished, Action onError) {
        HttpRequest<HuBaoBattleEndReq, HuBaoBattleEndResp>("HuBaoBattleEnd", new HuBaoBattleEndReq() {
            playerId = playerId, isWin = isWin
        }, resp=> {
            playerInfo.CopyFrom(resp.playerInfo);
            wuJCache.UpdatePackageItems(resp.items);
            huBaoCache.UpdateHuBaoResp(resp.resp);
            if(onFinished != null) {
                onFinished(resp);
            }
        }, onError);
    }

    /// <summary>
    /// No cache is touched. The records go straight to the caller.
    /// </summary>
    public void GetRobRecords(int count, Action<RobRecordResp> onFinished, Action onError) {
        HttpRequest<RobRecordReq, RobRecordResp>("GetRobRecords", new RobRecordReq() {
            count = count
        }, resp=> {
            if(onFinished != null) {
                onFinished(resp);
            }
        }, onError);
    }


    /// <summary>
    /// Items whose status is 0 are skipped. A hero counts as busy only if it appears in the
    /// formation of an item with any other status, so a hero listed only under a status-0 item
    /// returns false.
    /// </summary>
    public bool HuBaoWuJiangExist(string wuJiangName) {
        foreach(HuBaoItem item in huBaoCache.resp.items) {
            if(item.status != 0 && item.formation.wuJiangs.Exists(wj=>wj == wuJiangName)) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Reads the formation stored in the cached escort response.
    /// </summary>
    public Formation HuBaoFormation {
        get {
            return huBaoCache.resp.formation;
        }
    }

    /// <summary>
    /// Returns the cached tower info, which ResetTongTian, TongTianBattleEnd and TongTianSaoDang
    /// update.
    /// </summary>
    public TongTianInfo GetTongTianInfo() {
        return tongTianCache.info;
    }

    

    /// <summary>
    /// Looks up one floor by id in the tower cache, with no request.
    /// </summary>
    public TongTianFloorItem GetTongTianFloorItem(int floorID) {
        return tongTianCache.findFloor(floorID);
    }

    public void ResetTongTian(Action onFinished, Action onError) {
        HttpRequest<ServerAccept, TongTianResetResp>("ResetTongTian", new ServerAccept() {
        }, resp=> {
            if(resp.success) {
                // A successful reset takes the server's reset progress locally. On failure the
                // cached progress is left as it was, but onFinished is still called.
                tongTianCache.UpdateTongTianInfo(resp.info);
            }
            if(onFinished != null) {
                onFinished();
            }
        }, onError);
    }

    /// <summary>
    /// Builds the tower formation view locally from cached heroes and tower info, with no request.
    /// Each eligible hero is wrapped with its dead flag from the tower info.
    /// </summary>
    public void TongTianFormation(Action<FormationResp<TongTianWuJiangEx>> onFinished, Action onError) {
        FormationResp<TongTianWuJiangEx> ret = new FormationResp<TongTianWuJiangEx>();
        TongTianInfo info = tongTianCache.info;
        // Heroes below the configured "tongTianLevel" are excluded. 15 is used when the parameter
        // is absent.
        List<WuJiangBase> wjs = wuJCache.FindWuJiangs(wj => { return wj.isWuJiang && wj.level >= AppConst.P("tongTianLevel", 15); });
        for(int i = 0; i < wjs.Count ; ++i) {
            TongTianWuJiangEx wjEx = new TongTianWuJiangEx();
            wjEx.wuJiang = wjs[i];
            wjEx.isDead = info.isDead(wjs[i].name);
            ret.wuJiangs.Add(wjEx);
        }
        // Keeps only formation names that also passed the level filter, in formation order. A hero
        // below the level threshold drops out of the returned formation.
        ret.formationWuJiangs = info.formation.wuJiangs.FindAll(n => ret.wuJiangs.Exists(w=>w.wuJiang.name == n));
        // Living heroes come before dead ones. Within each group the order is higher star first,
        // then higher level first, because the difference is negated.
        ret.wuJiangs.Sort(delegate(TongTianWuJiangEx x, TongTianWuJiangEx y) {  
            // Example: living 3-star level 20, living 5-star level 10 and a dead 6-star sort as
            // the 5-star, then the 3-star, then the dead hero. The dead rule is checked before
            // star.
            if(x.isDead && !y.isDead) 
                return 1;  
            else if(!x.isDead && y.isDead) 
                return -1;  
  
            // For x at 5 stars and y at 3, this gives -(2) = -2, so x sorts first.
            int result = -(x.wuJiang.star - y.wuJiang.star);  
            if (result == 0)  
                result = -(x.wuJiang.level - y.wuJiang.level);  
            return result;   
        });
        if(onFinished != null) {
            onFinished(ret);
        }
    }

    

    /// <summary>
    /// A null info in the answer skips every cache update, but the caller still gets the answer.
    /// </summary>
    public void TongTianBattleEnd(TongTianBattleEndReq req, Action<TongTianBattleEndRespEx> onFinished, Action onError) {
        HttpRequest<TongTianBattleEndReq, TongTianBattleEndRespEx>("TongTianBattleEnd", req, resp=> {
            if(resp.info != null) {
                playerInfo.CopyFrom(resp.playerInfo);
                tongTianCache.UpdateTongTianInfo(resp.info);
                tongTianCache.UpdateFloorItems(resp.floors);
                fightSoulCache.UpdateFightSouls(resp.fightSoulItems);
            }
            if(onFinished != null) {
                onFinished(resp);
            }
        }, onError);
    }

    

    /// <summary>
    /// The sweep names the current player by playerInfo.playerId. Player, tower and soul caches
    /// change only on success.
    /// </summary>
    public void TongTianSaoDang(Action<TongTianSaoDangResp> onFinished, Action onError) {
        HttpRequest<TongTianSaoDangReq, TongTianSaoDangResp>("TongTianSaoDang", new TongTianSaoDangReq() {
            playerId = playerInfo.playerId
        }, resp=> {
            if(resp.success) {
                playerInfo.CopyFrom(resp.playerInfo);
                tongTianCache.UpdateTongTianInfo(resp.info);
                fightSoulCache.UpdateFightSouls(resp.fightSoulItems);
            }
            if(onFinished != null) {
                onFinished(resp);
            }
        }, onError, true, true, true, false);
    }

    public WangZhePB GetWangZheInfo() {
        // Hands out a copy of the cached info rather than the cache itself.
        return wangZheCache.wangZheInfo.Copied();
    }

    /// <summary>
    /// WangZheResetCD sets this to 0 on success. Otherwise it carries the server's value from the
    /// last WangZhe info update.
    /// </summary>
    public float WangZheNextFightTime {
        get { return wangZheCache.wangZheInfo.info.nextFightTime; }
    }
    

    public void wangzheChangeFormation(List<Formation> formations, Action<bool> onFinished, Action onError) {
        HttpRequest<WangZheChangeFormationReq, WangZheChangeFormationResp>("WangZheChangeFormation", new WangZheChangeFormationReq() {
            formations = formations
        }, resp=> {
            if(resp.success) {
                // The cache takes the formations the caller sent once the server accepts them.
                wangZheCache.UpdateFormation(formations);
            }
            if(onFinished != null) {
                onFinished(resp.success);
            }
        }, onError);
    }

    /// <summary>
    /// The answer is reduced to its rank number for the caller, and nothing is cached.
    /// </summary>
    public void LoadWangZheRank(Action<int> onFinished, Action onError) {
        HttpRequest<ServerAccept, WangZheRank>("LoadWangZheRank", new ServerAccept(), resp=> {
            if(onFinished != null) {
                onFinished(resp.rank);
            }
        }, onError);
    }

    public void BuyWangZheCount(Action<bool> onFinished, Action onError) {
        HttpRequest<ServerAccept, BuyWangZheResp>("BuyWangZheCount", new ServerAccept(), resp=> {
            if(resp.success) {
                // The bought count arrives with the server's WangZhe info and player state.
                wangZheCache.UpdateInfo(resp.wangZheInfo);
                playerInfo.CopyFrom(resp.playerInfo);
            }
            if(onFinished != null) {
                onFinished(resp.success);
            }
        }, onError);
    }

    /// <summary>
    /// Resetting the cooldown zeroes the cached next-fight time locally instead of waiting for new
    /// WangZhe info.
    /// </summary>
    public void WangZheResetCD(Action<bool> onFinished, Action onError) {
        HttpRequest<ServerAccept, WangZheResetCDResp>("WangZheResetCD", new ServerAccept(), resp=> {
            if(resp.success) {
                wangZheCache.wangZheInfo.info.nextFightTime = 0;
                playerInfo.CopyFrom(resp.playerInfo);
            }
            if(onFinished != null) {
                onFinished(resp.success);
            }
        }, onError, true, true, true, false);
    }

    /// <summary>
    /// When changed is false, an empty list is sent instead of the caller's formations, and the
    /// cache keeps its current formations.
    /// </summary>
    public void LoadOpp(List<Formation> formations, bool changed, Action<SelectWangZheOppResp> onFinished, Action onError) {
        HttpRequest<WangZheSelectOppReq, SelectWangZheOppResp>("SelectWangZheOpp", new WangZheSelectOppReq() {
            changeFormation = changed, formations = changed ? formations : new List<Formation>()
        }, resp=> {
            if(changed) {
                // The formations sent are committed to the cache only after the server answers.
                wangZheCache.UpdateFormation(formations);
            }
            if(onFinished != null) {
                onFinished(resp);
            }
        }, onError);
    }

    /// <summary>
    /// Follows the same formation rule as LoadOpp, but here the cache is not updated even when
    /// changed is true.
    /// </summary>
    public void StartWangZheBattle(string oppId, List<Formation> formations, bool changed, Action<WangZheBattleResp> onFinished, Action onError) {
        HttpRequest<WangZheBattleReq, WangZheBattleResp>("WangZheBattle", new WangZheBattleReq() {
            changeFormation = changed, formations = changed ? formations : new List<Formation>(), oppId = oppId
        }, resp=> {
            if(onFinished != null) {
                onFinished(resp);
            }
        }, onError);
    }

    /// <summary>
    /// The cached WangZhe info is replaced from every answer, with no success check, before the
    /// caller sees the result.
    /// </summary>
    public void WangZheBattleEnd(string oppId, int winCount, int loseCount, List<HurtRecord> hurtRecords, Action<WangZheBattleEndResp> onFinished, Action onError) {
        HttpRequest<WangZheBattleEndReq, WangZheBattleEndResp>("WangZheBattleEnd", new WangZheBattleEndReq() { oppId = oppId, winCount = winCount, loseCount = loseCount, hurtRecords = hurtRecords }, resp=> {
            wangZheCache.UpdateInfo(resp.wangZheInfo);
            if(onFinished != null) {
                onFinished(resp);
            }
        }, onError);
    }

    /// <summary>
    /// The server returns the stored formation, and that reply, not the list sent, is what goes
    /// into pvpCache.
    /// </summary>
    public void PVPChangeFormation(List<string> wuJiangs, Action onFinished, Action onError) {
        HttpRequest<ChangeFormationReq, Formation>("PVPChangeFormation", new ChangeFormationReq() {
            wuJiangs = wuJiangs
        }, resp=> {
            pvpCache.UpdateFormation(resp);
            if(onFinished != null) {
                onFinished();
            }
        }, onError);
    }

    public void RewardVIPLevelGift(int vipLevel, Action<bool> onFinished, Action onError) {
        HttpRequest<RewardVIPLevelGiftReq, RewardVIPLevelGiftResp>("RewardVIPLevelGift", new RewardVIPLevelGiftReq() {
            vipLevel = vipLevel
        }, resp=> {
            if(resp.success) {
                // The gift's state and the asset change are applied only on success, so a failed
                // claim leaves the gift unclaimed locally.
                payCache.UpdateVIPLevelGiftItem(resp.item);
                AssetChange(resp.playerInfo, resp.infos, resp.packageItems);
            }
            if(onFinished != null) {
                onFinished(resp.success);
            }
        }, onError);
    }

    public List<VIPLevelGiftItem> GetVIPLevelGiftItems() {
        // Sorts the cached list in place and returns that same list, so callers share and reorder
        // the cached items. Status 1 sorts first, then 0, then 2, and ties sort by ascending
        // vipLevel. For statuses (2, 1, 0) at levels (1, 2, 3) the result is level 2, then 3, then
        // 1.
        payCache.vipLevelGiftResp.items.Sort((x,y)=>{
            if(x.status == 1 && y.status != 1)
                return -1;
            else if(x.status == 0 && y.status == 2)
                return -1;
            else if(x.status != 1 && y.status == 1)
                return 1;
            else if(x.status == 2 && y.status == 0)
                return 1;
            else
                return x.vipLevel.CompareTo(y.vipLevel);
        });
        return payCache.vipLevelGiftResp.items;
    }

    /// <summary>
    /// Returns the first cached gift with that VIP level, or the type's default when none matches.
    /// The list order comes from the last GetVIPLevelGiftItems sort.
    /// </summary>
    public VIPLevelGiftItem GetVIPLevelGiftItem(int vipLevel) {
        return payCache.vipLevelGiftResp.items.Find(i=>i.vipLevel == vipLevel);
    }

    /// <summary>
    /// On success, the updated stage detail and the asset change are applied before the caller is
    /// told.
    /// </summary>
    public void GetDaguanReward(int daguanId, int star, Action<bool> onFinished, Action onError) {
        HttpRequest<GetDaguanRewardReq, GetDaguanRewardResp>("GetDaguanReward", new GetDaguanRewardReq() {
            daguanID = daguanId, star = star
        }, resp=> {
            if(resp.success) {
                pveCache.UpdateDaGuanDetailInfo(resp.daguan);
                AssetChange(resp.playerInfo, resp.infos, resp.packageItems);
            }
            if(onFinished != null) {
                onFinished(resp.success);
            }
        }, onError);
    }

    /// <summary>
    /// On success, NextPassRewardLevelId moves to the server's next level id, so later reads point
    /// at the next reward.
    /// </summary>
    public void GetPassReward(int levelId, Action<bool> onFinished, Action onError) {
        HttpRequest<GetPassRewardReq, GetPassRewardResp>("GetPassReward", new GetPassRewardReq() {
            levelId = levelId
        }, resp=> {
            if(resp.success) {
                NextPassRewardLevelId = resp.nextPassRewardLevelId;
                AssetChange(resp.playerInfo, resp.infos, resp.packageItems);
            }
            if(onFinished != null) {
                onFinished(resp.success);
            }
        }, onError);
    }

    /// <summary>
    /// Returns the rewardWuJiangInit object that InitRewardWuJiang fills.
    /// </summary>
    public RewardWuJiangInitResp GetRewardWuJiangInit() {
        return rewardWuJiangInit;
    }

    public void InitRewardWuJiang(Action onFinished, Action onError) {
        HttpRequest<ServerAccept, RewardWuJiangInitResp>("InitRewardWuJiang", new ServerAccept() {
        }, (resp)=> {
            // Copies into the existing object instead of reassigning the field, so
            // GetRewardWuJiangInit keeps returning the same instance.
            rewardWuJiangInit.CopyFrom(resp);
            if(onFinished != null) {
                onFinished();
            }
        }, onError);
    }

    public void RewardWuJiang(Action<bool> onFinished, Action onError) {
        HttpRequest<ServerAccept, RewardWuJiangResp>("RewardWuJiang", new ServerAccept() {
        }, (resp)=> {
            // The hero info and the status are taken from the answer whatever resp.success says.
            // Only the flag is reported to the caller.
            wuJCache.UpdateWuJiangInfo(resp.info);
            // Takes the server's reward status locally after the reward, without waiting for a
            // reload.
            rewardWuJiangInit.rewardWuJiangStatus = resp.rewardWuJiangStatus;
            if(onFinished != null) {
                onFinished(resp.success);
            }
        }, onError);
    }

    /// <summary>
    /// Assets change only when status is 0. For any other status, the caller gets the answer
    /// unchanged and no local state moves.
    /// </summary>
    public void RewardGiftCode(string code, Action<GiftCodeResp> onFinished, Action onError) {
        HttpRequest<GiftCodeReq, GiftCodeResp>("RewardGiftCode", new GiftCodeReq() {
            code = code
        }, resp=> {
            if(resp.status == 0) {
                AssetChange(resp.playerInfo, resp.infos, resp.packageItems);
            }
            if(onFinished != null) {
                onFinished(resp);
            }
        }, onError);
    }

    /// <summary>
    /// Makes no request and reads the growth fund list already held in payCache.
    /// </summary>
    public void InitGrowthFund(Action<GrowthFundResp> onFinished, Action onError) {
        if(onFinished != null) {
            // Always hands out the first growth fund response. This throws if the list is empty.
            onFinished(payCache.growthFundResps[0]);
        }
    }

}
