/*
 * Client-side calls for many game features over one HTTP channel. Most public methods build a
 * request object and pass it to SendRequestWithReqObject with a command code from HttpCmdProto.
 * Each supplies a callback that first writes parts of the response into the shared caches
 * (playerInfo, wuJCache, fightSoulCache, huBaoCache, tongTianCache, wangZheCache, payCache,
 * xianRenCache, exploreCache and others) and only then calls the caller's onFinished, so
 * onFinished reads fresh cache state. Several methods read or set wuJCache.currentWuJiang, so the
 * selected character steers later fight-soul and battle requests. ComposeFightSoul sends nothing.
 * Most callbacks are optional and null-checked, but the WangZhe methods that call onFinished
 * unconditionally need a non-null callback.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;
using System.Security.Cryptography;

using Object = UnityEngine.Object;


public sealed partial class HttpWrapper : SingletonBehaviour<HttpWrapper>
{
    /// <summary>
    /// Sends the caller-built battle result. The callback stores the nested moWangResp in
    /// moWangCache and sets isInited, then hands the whole response to onFinished.
    /// </summary>
    public void MoWangBattleEnd(MoWangBattleEndReq req, System.Action < MoWangBattleEndResp> onFinished = null)
    {
        SendRequestWithReqObject<MoWangBattleEndResp>(
            req, HttpCmdProto.CMD_MO_WANG_BATTLE_END, (resp) =>
                {
                    moWangCache.UpdateMoWangResp(resp.moWangResp);
                
                    this.isInited = true;

                    if (onFinished != null)
                        onFinished(resp);
                });
    }
    /// <summary>
    /// The reply carries both a player snapshot and MoWang state. Both are written into the caches
    /// whether or not resp.success is true, and the caller receives only that flag.
    /// </summary>
    public void MoWangBuff(MoWangBuffReq req, System.Action<bool> onFinished = null)
    {
        SendRequestWithReqObject<MoWangBuffResp>(
            req, HttpCmdProto.CMD_MO_WANG_BUFF, (resp) =>
            {
                playerInfo.CopyFrom(resp.playerInfo);
                moWangCache.UpdateMoWangResp(resp.moWangResp);
                
                if (onFinished != null)
                    onFinished(resp.success);
            });
    }

    /// <summary>
    /// Builds the id list by scanning types 1 through 7 in order. For each type present in types,
    /// it takes the first cached soul of that type that is not equipped, so at most one soul per
    /// type and at most seven ids are sent. Types outside 1..7 and repeated entries add nothing.
    /// Example: types = {5, 2, 2}, with free souls of types 2 and 5, yields [type-2 id, type-5 id].
    /// If nothing qualifies, the request still goes out with an empty list.
    /// </summary>
    public void EquipFightSoul(List<int> types, System.Action<bool> onFinished = null)
    {
        var soulIds = new List<int>();
        var soulList = fightSoulCache.fightSouls;

        for (int i = 0; i < 7; ++i)
        {
            int type = i + 1;
            // exists is folded into the Find predicate. A type that was not requested makes Find
            // return null, so that type is skipped even when free souls of it are cached.
            bool exists = types.Exists(t => t == type);
            FightSoulItem soul = soulList.Find(item => item.type == type &&
                        !item.isEquiped && exists);
            if (soul != null)
                soulIds.Add(soul.id);
        }

        var req = new EquipFightSoulReq
        {
            wuJiangName = wuJCache.currentWuJiang,
            soulIds = soulIds
        };
        SendRequestWithReqObject<EquipFightSoulResp>(req, HttpCmdProto.CMD_EQUIP_FIGHT_SOUL,
            (resp) =>
            { 
                // The server's view replaces the local one. clear() comes before UpdateFightSouls
                // so that souls missing from resp.soulItems drop out; swapping the two calls would
                // leave the cache empty. This runs even when resp.success is false.
                wuJCache.UpdateWuJiangDetail(resp.wuJiang);
                fightSoulCache.clear();
                fightSoulCache.UpdateFightSouls(resp.soulItems);

                if (onFinished != null)
                    onFinished(resp.success);
            });        

    }
    public void SwapFightSoul(int soulId, System.Action<bool> onFinished = null)
    {
        // This checks every type from 1 to 7 and calls EquipFightSoulOne for each type whose one-star
        // souls include soulId. If the id appears under several types, several requests go out and
        // onFinished can fire more than once. If it appears under none, onFinished is never
        // called.
        for (int i = 1; i <= 7; ++i)
        {
            // ToList enumerates the query inside the same iteration, so the captured loop variable
            // i still holds the current type. The descending level order does not change which
            // item Find returns, because ids are matched exactly.
            var typeSouls = fightSoulCache.getFightSouls().Where(item => item.type == i && item.star == 1).OrderByDescending(item => item.level).ToList();

            var maxSoul = typeSouls.Find(item => item.id == soulId);

            if (maxSoul != null)
            {
                EquipFightSoulOne(i, soulId, onFinished);
            }            
        }
    }

    /// <summary>
    /// Equips one soul by id into an explicit type slot on the current character. Unlike
    /// EquipFightSoul, the caches are replaced only when resp.success is true, so a refused request
    /// leaves local state untouched. onFinished fires in both cases.
    /// </summary>
    public void EquipFightSoulOne(int type, int soulId, System.Action<bool> onFinished = null)
    {
        var req = new EquipFightSoulOneReq
        {
            soulId = soulId,
            type = type,
            wuJiangName = wuJCache.currentWuJiang
        };
        SendRequestWithReqObject<EquipFightSoulResp>(req, HttpCmdProto.CMD_EQUIP_FIGHT_SOUL_ONE,
            (resp) => 
            {
                if (resp.success) {
                    wuJCache.UpdateWuJiangDetail(resp.wuJiang);
                    fightSoulCache.clear();
                    fightSoulCache.UpdateFightSouls(resp.soulItems);
                }

                if (onFinished != null)
                onFinished(resp.success);
            });
    }

    /// <summary>
    /// Lets the server choose which souls gain experience for the current character. On success,
    /// each returned item is merged one at a time with UpdateFightSoul instead of clearing the
    /// cache, so souls absent from resp.items keep their cached values. The callback gets success,
    /// the level-up flag and the item list, and the list is passed even when success is false.
    /// </summary>
    public void AutoEatFightSoulExp(System.Action<bool, bool, List<FightSoulItem>> onFinished = null)
    {
        var req = new AutoEatFightSoulExpReq
        {
            wuJiangName = wuJCache.currentWuJiang
        };

         SendRequestWithReqObject<AutoEatFightSoulExpResp>(req, HttpCmdProto.CMD_AUTO_EAT_FIGHT_SOUL_EXP,
            (resp) => 
            { 
                if (resp.success)
                {
                    wuJCache.UpdateWuJiangDetail(resp.wuJiang);
                    for (int i = 0; i < resp.items.Count; ++i)
                    {
                        fightSoulCache.UpdateFightSoul(resp.items[i]);
                    }
                }
                if (onFinished != null)
                    onFinished(resp.success, resp.isLevelup, resp.items);

            });

    

   }

    /// <summary>
    /// Consumes the item at the given page position for the current character's soul; the parameter
    /// is sent as fromPagePos. Only a successful reply touches the caches, and then only the single
    /// returned soul is replaced.
    /// </summary>
    public void EatFightSoulExp(int petPagePos, System.Action<bool, bool, FightSoulItem> onFinished = null)
    {
        var req = new EatFightSoulExpReq
        {
            wuJiangName = wuJCache.currentWuJiang,
            fromPagePos = petPagePos
        };
        SendRequestWithReqObject<EatFightSoulExpResp>(req, HttpCmdProto.CMD_EAT_FIGHT_SOUL_EXP,
            resp => {
                if (resp.success) {
                    wuJCache.UpdateWuJiangDetail(resp.wuJiang);
                    fightSoulCache.UpdateFightSoul(resp.item);
                }

                if (onFinished != null)
                    onFinished(resp.success, resp.isLevelup, resp.item);
            });
    }

    /// <summary>
    /// Picks the souls to send in two tiers. The first choice is every unequipped soul with exactly
    /// this level and star. If there are none, it looks for any unequipped one-star soul at level +
    /// 1; when one exists, it sends every soul with this level and star without the equipped
    /// filter, which at that point can only be equipped ones. Example: level 3, star 2, no free
    /// level-3 star-2 souls, a free level-4 star-1 soul and two equipped level-3 star-2 souls: both
    /// equipped ids are sent.
    /// </summary>
    public void EatFightSoul(int level, int star, System.Action<bool, bool> onFinished = null)
    {
        List<FightSoulItem> soulList = null;
        var unequipSouls = fightSoulCache.getFightSouls()
            .Where(item => item.level == level && item.star == star &&
                !item.isEquiped).ToList();

        if (unequipSouls != null && unequipSouls.Count > 0)
        {
            soulList = unequipSouls;
            // Diagnostics only. The second count covers every star at this level, so it can exceed
            // the first.
            GLog.Log("==unequip == level = " + level + ", count = " + unequipSouls.Count);
            GLog.Log("==all == level = " + level + ", count = " + fightSoulCache.getFightSouls()
            .Where(item => item.level == level).ToList().Count);

        } else
        {
            var targetUnequipSouls = fightSoulCache.getFightSouls().Where(item => item.level == (level + 1) && item.star == 1 &&
                !item.isEquiped).ToList();

            if (targetUnequipSouls != null && targetUnequipSouls.Count > 0)
            {
                soulList = fightSoulCache.getFightSouls().Where(item => item.level == level && item.star == star).ToList();
                GLog.Log("==target unequip == level = " + level + ", count = " + targetUnequipSouls.Count);
                GLog.Log("==all == level = " + level + ", count = " + fightSoulCache.getFightSouls()
                .Where(item => item.level == level).ToList().Count);
            }
        }

        // With no candidate souls, the method returns before any request and onFinished is never
        // called, so a caller waiting on it gets no reply in this case.
        if (soulList == null || soulList.Count == 0)
             return;

        
        var soulIds = new List<int>();
        foreach(var soul in soulList)
        {
            soulIds.Add(soul.id);
        }

        var req = new EatFightSoulReq
        {
            soulIds = soulIds,
            wuJiangName = wuJCache.currentWuJiang
        };
        SendRequestWithReqObject<EatFightSoulResp>(req, HttpCmdProto.CMD_EAT_FIGHT_SOUL,
            resp => {
                // Only removals are applied here: each id in removedSoulIds leaves the cache and
                // nothing is added. This runs regardless of resp.success.
                wuJCache.UpdateWuJiangDetail(resp.wuJiang);

                for (int i  = 0; i < resp.removedSoulIds.Count; ++i)
                {
                    fightSoulCache.removeFightSoul(resp.removedSoulIds[i]);
                }

                if (onFinished != null)
                    onFinished(resp.success, resp.isLevelup);

            });
    }

    /// <summary>
    /// Sends no request. It shows a notice dialog and reports true to onFinished synchronously
    /// before returning, so callers see success although no state changed.
    /// </summary>
    public void ComposeFightSoul(System.Action<bool> onFinished = null)
    {
        ConfirmDialog.Show("提示", "该功能暂时不可用喔~");
        if (onFinished != null)
            onFinished(true);
        return;
    }

    /// <summary>
    /// Sends a ClearAllFightSoulEquiedReq under CMD_EXCHANGE_FIGHT_SOULS and reads the reply as
    /// EquipFightSoulOneResp, which carries both added and removed souls.
    /// </summary>
    public void ClearAllFightSoulNotEquiped(System.Action<bool> onFinished = null)
    {
        var req = new ClearAllFightSoulEquiedReq()
        {
            wuJiangName = wuJCache.currentWuJiang
        };

        SendRequestWithReqObject<EquipFightSoulOneResp>(req, HttpCmdProto.CMD_EXCHANGE_FIGHT_SOULS,
            resp => {
                wuJCache.UpdateWuJiangDetail(resp.wuJiang);
                // Additions are merged before removals, so an id that appears in both lists ends
                // up removed. There is no clear() here, so souls in neither list stay cached.
                fightSoulCache.UpdateFightSouls(resp.addedSoulItems);
                foreach (var removedId in resp.removedSoulIds)
                {
                    fightSoulCache.removeFightSoul(removedId);
                }

                if (onFinished != null)
                    onFinished(resp.success);

            });
    }

    /// <summary>
    /// The callback gets huBaoCache.resp read after UpdateHuBaoResp, not the raw reply, so it sees
    /// whatever the cache holds after the update.
    /// </summary>
    public void StartHuBaoList(System.Action<HuBaoResp> onFinished = null)
    {

        SendRequestWithReqObject<HuBaoResp>(new HuBaoReq(), HttpCmdProto.CMD_HU_BAO,
            resp => {

                huBaoCache.UpdateHuBaoResp(resp);
                if (onFinished != null)
                    onFinished(huBaoCache.resp);
            });
    }

    /// <summary>
    /// Sends the item as given. The server's version of that item then replaces the cached one, and
    /// only resp.success reaches the caller.
    /// </summary>
    public void EndHuSong(HuBaoItem item, System.Action<bool> onFinished = null)
    {
        SendRequestWithReqObject<EndHuSongResp>(new EndHuSongReq
        { 
            huBaoItem = item
        }, HttpCmdProto.CMD_END_HU_SONG,
            resp => {

                huBaoCache.UpdateHuBaoItem(resp.item);

                if (onFinished != null)
                    onFinished( resp.success);
            });
    }

    /// <summary>
    /// Applies three effects of the reward to the caches before handing back the whole response:
    /// the finished item, the player snapshot and one package item.
    /// </summary>
    public void GetHuBaoReward(int huBaoId, System.Action<HuBaoRewardResp> onFinished = null)
    {
        SendRequestWithReqObject<HuBaoRewardResp>(new HuBaoRewardReq
        {
            huBaoId = huBaoId
        }, HttpCmdProto.CMD_HU_BAO_REWARD,
            resp => {
                huBaoCache.UpdateHuBaoItem(resp.item);
                playerInfo.CopyFrom(resp.playerInfo);
                wuJCache.UpdatePackageItem(resp.packageItem);

                if (onFinished != null)
                    onFinished(resp);
            });
    }

    public void SearchHuBaoPlayer(System.Action < HuBaoSearchResp > onFinished = null)
    {
        SendRequestWithReqObject<HuBaoSearchResp>(new HuBaoSearchReq
        {

        }, HttpCmdProto.CMD_SEARCH_HU_BAO_PLAYER,
            resp => {

                // Only searchMoney is copied into the already-cached HuBao response, so
                // huBaoCache.resp must be non-null when this reply arrives. Otherwise this line
                // throws a NullReferenceException and onFinished is not reached.
                huBaoCache.resp.searchMoney = resp.searchMoney;
                playerInfo.CopyFrom(resp.playerInfo);
                if (onFinished != null)
                    onFinished(resp);
            });
    }

    /// <summary>
    /// Applies the battle outcome (player snapshot, a batch of package items and the nested HuBao
    /// state), then sets isInited before the callback.
    /// </summary>
    public void HuBaoBattleEnd(HuBaoBattleEndReq req, System.Action<HuBaoBattleEndResp> onFinished = null)
    {
        SendRequestWithReqObject<HuBaoBattleEndResp>(req, HttpCmdProto.CMD_HU_BAO_BATTLE_END,
         resp => {

             playerInfo.CopyFrom(resp.playerInfo);
             wuJCache.UpdatePackageItems(resp.items);
             huBaoCache.UpdateHuBaoResp(resp.resp);
             isInited = true;
             if (onFinished != null)
                 onFinished(resp);
         });
    }

    /// <summary>
    /// No cache keeps the record. The caller receives the raw response, and the only side effect is
    /// isInited.
    /// </summary>
    public void GetRobRecord(System.Action<RobRecordResp> onFinished = null)
    {
        SendRequestWithReqObject<RobRecordResp>(new RobRecordReq
        {

        }, HttpCmdProto.CMD_ROB_RECORD,
         resp => {
            
             isInited = true;
             if (onFinished != null)
                 onFinished(resp);
         });
    }

    /// <summary>
    /// Resets progress for the named character and refreshes the cached info. onFinished takes no
    /// argument, so callers read tongTianCache for the result.
    /// </summary>
    public void TongTianReset(string wuJiangName, System.Action onFinished = null)
    {
        SendRequestWithReqObject<TongTianResetResp>(new TongTianResetReq
        {
            wuJiangName = wuJiangName
        }, HttpCmdProto.CMD_TONG_TIAN_RESET,
         resp => {

             tongTianCache.UpdateTongTianInfo(resp.info);

             if (onFinished != null)
                 onFinished();
         });
    }

    /// <summary>
    /// Chooses the fighter itself: the first character, in wuJCache.getWuJiangs() order, that is a
    /// wuJiang, has a level of at least info.minWuJiangLevel and is not dead according to
    /// info.isDead. FirstOrDefault yields null when nobody qualifies. Example: with A at level 25
    /// and dead, B at 18 and C at 40, and a minimum of 20, C is picked.
    /// </summary>
    public void TongTianStart(TongTianInfo info, System.Action<TongTianBattleEndRespEx> onFinished = null)
    {
        var firstWuJiang = wuJCache.getWuJiangs()
            .Where(wuj => wuj.isWuJiang && wuj.level >= info.minWuJiangLevel)
            .Select(wuj => wuj.wuJiangName)
            .FirstOrDefault(wuJiangName => !info.isDead(wuJiangName));

        // 阵地上没有物种，或者物种等级不满足挑战条件
        if (firstWuJiang == null)
        {
            // The level in this message is PlayerInfo.OnceOpenWuJiangLevel minus 10, a separate
            // value from info.minWuJiangLevel used in the filter. The caller is told through
            // onFinished(null), so it must handle a null response.
            ConfirmDialog.Show("提示", "阵地上没有可以进行挑战的物种，阵地上至少需要" + (PlayerInfo.OnceOpenWuJiangLevel - 10) +
                "级的物种才能进入挑战阵地");
            if (onFinished != null)
                onFinished(null);
            return;
        }

        // This changes the shared current character. Later calls that read
        // wuJCache.currentWuJiang, such as fight-soul equipping and XianRenBattle, act on the
        // fighter chosen here.
        wuJCache.currentWuJiang = firstWuJiang;
        GLog.Log("current wujiang = " + wuJCache.currentWuJiang);

        WuJiangInfo currentWuJiangdetail = wuJCache.getWuJiangInfo(firstWuJiang);
        List<FightSoulItem> currentFightSouls = fightSoulCache.getFightSouls(wuJCache.currentWuJiang);

        // The request carries the character's full detail and its fight souls as currently cached,
        // starting from info.curFloorBegin.
        var tongTianReqEx = new TongTianBattleEndReqEx
        {
            floorBegin = info.curFloorBegin,
            wuJiangDetail = currentWuJiangdetail,
            fightSouls = currentFightSouls,
            wuJiangId = currentWuJiangdetail.wuJiangId
        };
        SendRequestWithReqObject<TongTianBattleEndRespEx>(tongTianReqEx,
       HttpCmdProto.CMD_TONG_TIAN_BATTLE_END, resp =>
       {

           playerInfo.CopyFrom(resp.playerInfo);
           tongTianCache.UpdateTongTianInfo(resp.info);
           tongTianCache.UpdateFloorItems(resp.floors);
           fightSoulCache.UpdateFightSouls(resp.fightSoulItems);

           // Battle info is cleared only after the info and floors from this same reply are
           // stored, and only when the nested resp reports the game as over.
           if (resp.resp.isGameOver)
           {
               tongTianCache.clearBattleInfo();
           }

           isInited = true;
           if (onFinished != null)
               onFinished(resp);
       });
    }

    /// <summary>
    /// Unlike TongTianStart, this uses the named character without checking level or death and
    /// without changing wuJCache.currentWuJiang. The detail must exist in wuJCache, because
    /// wuJiangId is read from it.
    /// </summary>
    public void TongTianSaoDang(string wuJiangName, System.Action<TongTianSaoDangResp> onFinished = null)
    {
        WuJiangInfo detail = wuJCache.getWuJiangInfo(wuJiangName);
        List<FightSoulItem> fightSouls = fightSoulCache.getFightSouls(wuJiangName);

        var wuJiangId = detail.wuJiangId;
        var req = new TongTianSaoDangReq
        {
            wuJiangDetail = detail,
            fightSouls = fightSouls,
            wuJiangId = wuJiangId
        };
        SendRequestWithReqObject<TongTianSaoDangResp>(req,
       HttpCmdProto.CMD_TONG_TIAN_SAO_DANG, resp =>
       {

           playerInfo.CopyFrom(resp.playerInfo);
           tongTianCache.UpdateTongTianInfo(resp.info);
           fightSoulCache.UpdateFightSouls(resp.fightSoulItems);

           if (onFinished != null)
               onFinished(resp);
       });
    }

    /// <summary>
    /// Stores the caller's formations list, not anything from the server, and only when
    /// resp.success is true. onFinished is invoked without a null check, so it is required.
    /// </summary>
    public void WangZheChangeFormation(List<Formation> formations, System.Action<bool> onFinished)
    {
        SendRequestWithReqObject<WangZheChangeFormationResp>(new WangZheChangeFormationReq
        {
            formations = formations
        }, HttpCmdProto.CMD_WANG_ZHE_CHANGE_FORMATION,
         resp => {

             if (resp.success) {
                 wangZheCache.UpdateFormation(formations);
             }
             onFinished(resp.success);
         });
    }

    /// <summary>
    /// The reply type is WangZheRank. Its rank is cached and also passed to the required callback.
    /// </summary>
    public void WangZheRank(System.Action < int> onFinished)
    {
        SendRequestWithReqObject<WangZheRank>(new WangZheRankReq
        {
        }, HttpCmdProto.CMD_WANG_ZHE_RANK,
         resp => {
             wangZheCache.UpdateRank(resp.rank);
             onFinished(resp.rank);
         });
    }

    /// <summary>
    /// Updates the WangZhe info and the player snapshot whatever resp.success says; onFinished is
    /// required.
    /// </summary>
    public void BuyWangZhe(System.Action<bool> onFinished)
    {
        SendRequestWithReqObject<BuyWangZheResp>(new BuyWangZheReq
        {
        }, HttpCmdProto.CMD_BUY_WANG_ZHE,
         resp => {
             wangZheCache.UpdateInfo(resp.wangZheInfo);
             playerInfo.CopyFrom(resp.playerInfo);
             onFinished(resp.success);
         });
    }

    public void WangZheResetCD(System.Action <bool> onFinished = null)
    {
        SendRequestWithReqObject<WangZheResetCDResp>(new WangZheResetCDReq(), HttpCmdProto.CMD_WANG_ZHE_RESET_CD,
            resp => {
                playerInfo.CopyFrom(resp.playerInfo);
                wangZheCache.UpdateInfo(resp.wangZheInfo);
                if (onFinished != null)
                    onFinished(resp.success);
            });
    }

    /// <summary>
    /// Only the rank travels to the server. changed and formations are applied locally once the
    /// reply arrives, independent of its content, so the cached formation changes even when the
    /// selection is refused.
    /// </summary>
    public void SelectWangZheOpp(bool changed, List<Formation> formations, ushort rank, System.Action<SelectWangZheOppResp> onFinished)
    {
        SendRequestWithReqObject<SelectWangZheOppResp>(new SelectWangZheOppReq
        {
            selectRank = rank
        }, HttpCmdProto.CMD_SELECT_WANG_ZHE_OPP,
        resp => {
            if (changed)
            {
                wangZheCache.UpdateFormation(formations);
            }
            onFinished(resp);
        });
    }

    /// <summary>
    /// A pass-through: no cache is updated, and the required callback receives the response.
    /// </summary>
    public void WangZheBattle(List<WangZheBattle> wangZheBattles, System.Action<WangZheBattleResp> onFinished)
    {
        var req = new WangZheBattleReq();
        req.battles = wangZheBattles;
        SendRequestWithReqObject<WangZheBattleResp>(req, HttpCmdProto.CMD_WANG_ZHE_BATTLE,
            resp => {
                onFinished(resp);
            });
    }

    /// <summary>
    /// Stores the refreshed WangZhe info from the results before the required callback runs.
    /// </summary>
    public void WangZheBattleEnd(List<BattleResult> battles, System.Action<WangZheBattleEndResp> onFinished)
    {
        var req = new WangZheBattleEndReq();
        req.battles = battles;
        SendRequestWithReqObject<WangZheBattleEndResp>(req, HttpCmdProto.CMD_WANG_ZHE_BATTLE_END,
            resp => {
                wangZheCache.UpdateInfo(resp.wangZheInfo);
                onFinished(resp);
            });
    }

    public void PVPGetFormation(System.Action onFinished = null)
    {
        SendRequestWithReqObject<Formation>(new GetFormationReq
        {
        }, HttpCmdProto.CMD_PVP_GET_FORMATION,
         resp => {

             // The reply is read directly as a Formation. A null reply leaves pvpCache untouched,
             // but onFinished still fires.
             if (resp != null) {
                 pvpCache.UpdateFormation(resp);
             }

             if (onFinished != null)
                 onFinished();
         });
    }

    #region vip pkg
    /// <summary>
    /// Claims the gift for one VIP level and refreshes everything the reward can touch: the gift
    /// item, the player snapshot, the package items and the character list.
    /// </summary>
    public void RewardVIPLevelGift(int vipLevel, System.Action < bool> onFinished= null)
    {
        SendRequestWithReqObject<RewardVIPLevelGiftResp>(new RewardVIPLevelGiftReq
        {
            vipLevel = vipLevel
        }, HttpCmdProto.CMD_REWARD_VIP_LEVEL_GIFT,
        resp => {
            payCache.UpdateVIPLevelGiftItem(resp.item);
            playerInfo.CopyFrom(resp.playerInfo);

            wuJCache.UpdatePackageItems(resp.packageItems);
            wuJCache.UpdateWuJiangs(resp.infos);

            if (onFinished != null)
                onFinished(resp.success);
        });
    }
    #endregion

    #region 冒险
    /// <summary>
    /// Claims a stage reward by id; the parameter daGuanId is sent under the field name daguanId.
    /// </summary>
    public void GetDaGuanReward(int daGuanId, System.Action<bool> onFinished = null)
    {
        SendRequestWithReqObject<GetDaguanRewardResp>(new GetDaguanRewardReq
        {
           daguanId = daGuanId
        }, HttpCmdProto.CMD_GET_DA_GUAN_REWARD,
        resp => {

            pveCache.UpdateDaGuanDetailInfo(resp.daguan);

            playerInfo.CopyFrom(resp.playerInfo);
            wuJCache.UpdatePackageItems(resp.packageItems);
            wuJCache.UpdateWuJiangs(resp.infos);

            if (onFinished != null)
                onFinished(resp.success);
        });
    }

    public void GetPassReward(System.Action<bool> onFinished = null)
    {
        SendRequestWithReqObject<GetPassRewardResp>(new GetPassRewardReq
        {
        }, HttpCmdProto.CMD_GET_PASS_REWARD,
        resp => {

            // Keeps the next reward level id from the reply on the wrapper so later reads see it.
            // The other updates mirror the remaining reward calls.
            NextPassRewardLevelId = resp.nextPassRewardLevelId;
            playerInfo.CopyFrom(resp.playerInfo);
            wuJCache.UpdatePackageItems(resp.packageItems);
            wuJCache.UpdateWuJiangs(resp.infos);

            if (onFinished != null)
                onFinished(resp.success);
        });
    }
    #endregion

    #region 天道第一
    public void RewardWuJiang(System.Action<bool> onFinished = null)
    {
        SendRequestWithReqObject<RewardWuJiangResp>(new RewardWuJiangReq
        {
        }, HttpCmdProto.CMD_REWARD_WU_JIANG,
        resp => {

            // The status lives on rewardWuJiangInit, while the awarded character's info is merged
            // into wuJCache.
            rewardWuJiangInit.rewardWuJiangStatus = resp.rewardWuJiangStatus;
            wuJCache.UpdateWuJiangInfo(resp.info);

            if (onFinished != null)
                onFinished(resp.success);
        });
    }
    #endregion

    #region gift code
    /// <summary>
    /// The code string is sent as given. The full response goes back so the caller can inspect more
    /// than a success flag.
    /// </summary>
    public void GiftCode(string code, System.Action<GiftCodeResp> onFinished = null)
    {
        SendRequestWithReqObject<GiftCodeResp>(new GiftCodeReq
        {
           code = code
        }, HttpCmdProto.CMD_GIFT_CODE,
        resp => {

            playerInfo.CopyFrom(resp.playerInfo);
            wuJCache.UpdateWuJiangs(resp.infos);
            wuJCache.UpdatePackageItems(resp.packageItems);

            if (onFinished != null)
                onFinished(resp);
        });
    }
    #endregion

    public void RewardGrowthFund(System.Action<RewardGrowthFundResp> onFinished = null)
    {
        SendRequestWithReqObject<RewardGrowthFundResp>(new RewardGrowthFundReq
        {
        }, HttpCmdProto.CMD_REWARD_GROWTH_FUND,
        resp => {
            // Growth-fund state goes to payCache and the player snapshot is refreshed; the whole
            // reply is handed to the caller.
            payCache.UpdateGrowthFund(resp.resp);
            playerInfo.CopyFrom(resp.playerInfo);

            if (onFinished != null)
                onFinished(resp);
        });
    }

    #region 仙人合成
    /// <summary>
    /// Like StartHuBaoList, the callback gets the cache's resp after the update rather than the raw
    /// reply.
    /// </summary>
    public void XianRenCompose(System.Action<XianRenResp> onFinished)
    {
        SendRequestWithReqObject<XianRenResp>(new XianRenComposeReq
        {
        }, HttpCmdProto.CMD_XIAN_REN_COMPOSE,
        resp => {

            xianRenCache.UpdateXianRenResp(resp);

            if (onFinished != null)
                onFinished(xianRenCache.resp);
        });
    }

    /// <summary>
    /// The request is built at call time from the current character, its cached fight souls and
    /// xianRenCache.resp.curXianRenIndex, so xianRenCache.resp must already be populated or
    /// building the request throws. XianRenBattleEndReq goes to CMD_XIAN_REN_BATTLE here, while
    /// XianRenBattleEnd sends a caller-built request of the same type to CMD_XIAN_REN_BATTLE_END.
    /// </summary>
    public void XianRenBattle(System.Action<XianRenBattleEndResp> onFinished = null)
    {
        SendRequestWithReqObject<XianRenBattleEndResp>(new XianRenBattleEndReq
        {
            wuJiangDetail = wuJCache.getCurrentWuJiang(),
            fightSouls = fightSoulCache.getFightSouls(wuJCache.currentWuJiang),
            xianRenIndex = xianRenCache.resp.curXianRenIndex
        }, HttpCmdProto.CMD_XIAN_REN_BATTLE,
        resp => {
           
            xianRenCache.UpdateXianRenResp(resp.xianRenResp);
            playerInfo.CopyFrom(resp.playerInfo);
            if (onFinished != null)
                onFinished(resp);
        });

    }

    public void XianRenBuff(System.Action<bool> onFinished = null)
    {
        SendRequestWithReqObject<XianRenBuffResp>(new XianRenBuffReq
        {
        }, HttpCmdProto.CMD_XIAN_REN_BUFF,
        resp => {

            playerInfo.CopyFrom(resp.playerInfo);
            xianRenCache.UpdateXianRenResp(resp.xianRenResp);

            if (onFinished != null)
                onFinished(resp.success);
        });
    }

    public void XianRenBattleEnd(XianRenBattleEndReq req, System.Action<XianRenBattleEndResp> onFinished = null)
    {
        SendRequestWithReqObject<XianRenBattleEndResp>(req, HttpCmdProto.CMD_XIAN_REN_BATTLE_END,
        resp => {
            xianRenCache.UpdateXianRenResp(resp.xianRenResp);
            playerInfo.CopyFrom(resp.playerInfo);
            if (onFinished != null)
                onFinished(resp);
        });
    }

    #endregion

    /// <summary>
    /// Same reward pattern as the VIP gift, keyed by levelGiftId, with the result stored through
    /// UpdateLevelGiftItem.
    /// </summary>
    public void RewardLevelGift(int levelGiftId, System.Action<bool> onFinished = null)
    {
        SendRequestWithReqObject<RewardLevelGiftResp>(new RewardLevelGiftReq
        {
            levelGiftId = levelGiftId
        }, HttpCmdProto.CMD_REWARD_LEVEL_GIFT,
        resp => {

            payCache.UpdateLevelGiftItem(resp.item);
            playerInfo.CopyFrom(resp.playerInfo);

            wuJCache.UpdateWuJiangs(resp.infos);
            wuJCache.UpdatePackageItems(resp.packageItems);

            if (onFinished != null)
                onFinished(resp.success);
        });
    }

    public void RewardLoginGift(System.Action<bool> onFinished = null)
    {
        SendRequestWithReqObject<RewardLoginGiftResp>(new RewardLoginGiftReq
        {
        }, HttpCmdProto.CMD_GET_LOGIN_GIFT,
        resp => {

            payCache.UpdateLoginGiftItem(resp.item);
            playerInfo.CopyFrom(resp.playerInfo);

            wuJCache.UpdateWuJiangs(resp.infos);
            wuJCache.UpdatePackageItems(resp.packageItems);

            if (onFinished != null)
                onFinished(resp.success);
        });
    }

    /// <summary>
    /// Rank data is not cached; the reply goes straight to the caller.
    /// </summary>
    public void ReqRank(int type, System.Action<RankResp> onFinished = null)
    {
        SendRequestWithReqObject<RankResp>(new ReqRank
        {
            type = type
        }, HttpCmdProto.CMD_RANK,
        resp => {
           
            if (onFinished != null)
                onFinished(resp);
        });
    }

    public void ReqGoalTask(System.Action<GoalTaskResp> onFinished = null)
    {
        // Sends the wrapper's GoalTaskId member. ShowGoalTask becomes the inverse of
        // totalReceived: a reply with totalReceived true hides the goal task, and false shows it.
        SendRequestWithReqObject<GoalTaskResp>(new ReqGoalTask
        {
            goalTaskId = GoalTaskId
        }, HttpCmdProto.CMD_GOAL_TASK,
        resp => {

            ShowGoalTask = !resp.totalReceived;
            if (onFinished != null)
                onFinished(resp);
        });
    }

    /// <summary>
    /// Claims one goal-task reward by type. Unlike the total reward, it also merges fight souls
    /// from the reply and leaves ShowGoalTask alone.
    /// </summary>
    public void RewardGoalTask(int type, System.Action<RewardGoalTaskResp> onFinished = null)
    {
        SendRequestWithReqObject<RewardGoalTaskResp>(new ReqRewardGoalTask
        {
            type = type
        }, HttpCmdProto.CMD_REWARD_GOAL_TASK,
        resp => {

            playerInfo.CopyFrom(resp.playerInfo);
           
            wuJCache.UpdateWuJiangs(resp.infos);
            wuJCache.UpdatePackageItems(resp.packageItems);
            fightSoulCache.UpdateFightSouls(resp.fightSoulItems);

            if (onFinished != null)
                onFinished(resp);
        });
    }

    public void RewardGoalTaskTotal(System.Action<RewardGoalTaskTotalResp> onFinished = null)
    {
        SendRequestWithReqObject<RewardGoalTaskTotalResp>(new RewardGoalTaskTotalReq
        {
        }, HttpCmdProto.CMD_REWARD_GOAL_TASK_TOTAL,
        resp => {

            playerInfo.CopyFrom(resp.playerInfo);
           
            wuJCache.UpdateWuJiangs(resp.infos);
            wuJCache.UpdatePackageItems(resp.packageItems);

            // Same visibility rule as ReqGoalTask, so claiming the total reward can hide the goal
            // task.
            ShowGoalTask = !resp.totalReceived;

            if (onFinished != null)
                onFinished(resp);
        });
    }

    public void RankPlayerDetail(string openid, System.Action<RankPlayerDetailResp> onFinished = null)
    {
        SendRequestWithReqObject<RankPlayerDetailResp>(new RankPlayerDetailReq
        {
            openid = openid           
        }, HttpCmdProto.CMD_RANK_PLAYER_DETAIL,
        resp => {

            if (onFinished != null)
                onFinished(resp);
        });
    }

    /// <summary>
    /// The reply is read directly as WangZheRankPlayerInfo and is not cached.
    /// </summary>
    public void RankWangZhePlayerDetail(ushort rank, System.Action<WangZheRankPlayerInfo> onFinished = null)
    {
        SendRequestWithReqObject<WangZheRankPlayerInfo>(new RankWangZhePlayerDetailReq
        {
            rank = rank
        }, HttpCmdProto.CMD_RANK_WANG_ZHE_PLAYER_DETAIL,
        resp => {

            if (onFinished != null)
                onFinished(resp);
        });
    }

    public void ReqExploreInfo(System.Action<ExploreResp> onFinished = null)
    {
        SendRequestWithReqObject<ExploreResp>(new ExploreReq
        {
        }, HttpCmdProto.CMD_EXPLORE,
        resp => {
            // The callback gets exploreCache.resp.resp, a nested field of the cached state after
            // the update, not the reply object itself.
            exploreCache.UpdateExploreResp(resp);
            if (onFinished != null)
                onFinished(exploreCache.resp.resp);
        });
    }

    public void StartExploreEvent(int eventId, System.Action<bool> onFinished = null)
    {
        SendRequestWithReqObject<StartExploreResp>(new StartExploreReq
        {
            exploreEventId = eventId
        }, HttpCmdProto.CMD_START_EXPLORE,
        resp => {
            // Only the nested resp from the reply reaches the explore cache; the caller gets just
            // the success flag.
            exploreCache.UpdateExploreResp(resp.resp);
            if (onFinished != null)
                onFinished(resp.success);
        });
    }

    public void RewardExploreEvent(int eventId, System.Action<ExploreRewardResp> onFinished = null)
    {
        SendRequestWithReqObject<ExploreRewardResp>(new ExploreRewardReq
        {
            exploreEventId = eventId
       }, HttpCmdProto.CMD_EXPLORE_REWARD,
        resp => {

            exploreCache.UpdateExploreResp(resp.resp);

            playerInfo.CopyFrom(resp.playerInfo);

            wuJCache.UpdateWuJiangs(resp.infos);

            wuJCache.UpdatePackageItems(resp.packageItems);
            // Besides the player, character and package updates, full character details from the
            // reply are merged as well.
            wuJCache.UpdateWuJiangDetails(resp.wuJiangDetails);

            if (onFinished != null)
                onFinished(resp);
        });
    }

    public void DoExploreVisit(System.Action<ExploreVisitResp> onFinished = null)
    {
        SendRequestWithReqObject<ExploreVisitResp>(new ExploreVisitReq
        {
        }, HttpCmdProto.CMD_EXPLORE_VISIT,
        resp => {

            playerInfo.CopyFrom(resp.playerInfo);

            wuJCache.UpdateWuJiangs(resp.infos);

            wuJCache.UpdatePackageItems(resp.packageItems);
            exploreCache.UpdateExploreResp(resp.resp);

            if (onFinished != null)
                onFinished(resp);
        });
    }

    public void ReqLookForGift(int type, System.Action<LookForGiftResp> onFinished = null)
    {
        SendRequestWithReqObject<LookForGiftResp>(new LookForGiftReq
        {
            type = type
        }, HttpCmdProto.CMD_LOOK_FOR_GIFT,
         resp => {
             // The caller receives payCache.lookForGiftResp after the update, not the raw reply.
             payCache.UpdateLookForGiftResp(resp);
             if (onFinished != null)
                 onFinished(payCache.lookForGiftResp);
         });
    }

    #region 活动礼包
    public void RewardHuoDongGift(int giftId, System.Action<bool> onFinished = null)
    {
        SendRequestWithReqObject<GetHuoDongGiftResp>(new GetHuoDongGiftReq
        {
            giftId = giftId
        }, HttpCmdProto.CMD_REWARD_HUO_DONG_GIFT,
         resp => {
             // The claimed gift goes to payCache through UpdateLookForGift before the player,
             // character and package updates.
             payCache.UpdateLookForGift(resp.gift);

             playerInfo.CopyFrom(resp.playerInfo);
             wuJCache.UpdateWuJiangs(resp.infos);
             wuJCache.UpdatePackageItems(resp.packageItems);

             if (onFinished != null)
                 onFinished( resp.success);
         });
    }

    public void ReqHuntSoulGift(System.Action<HuntSoulGiftResp> onFinished = null)
    {
        SendRequestWithReqObject<HuntSoulGiftResp>(new HuntSoulGiftReq
        {
        }, HttpCmdProto.CMD_HUNT_SOUL_GIFT,
         resp => {
             payCache.UpdateHuntSoulGiftResp(resp);
             if (onFinished != null)
                 onFinished(payCache.huntSoulGiftResp);
         });
    }

    /// <summary>
    /// Reuses GetHuoDongGiftReq and its reply type. Only the command code and the pay-cache update
    /// (UpdateHuntSoulGift) differ from RewardHuoDongGift, and RewardPayGift, RewardDailyPayGift
    /// and RewardSpendGoldGift follow the same shape.
    /// </summary>
    public void RewardHuntGift(int id, System.Action<bool> onFinished = null)
    {
        SendRequestWithReqObject<GetHuoDongGiftResp>(new GetHuoDongGiftReq
        {
            giftId = id
        }, HttpCmdProto.CMD_REWARD_HUNT_GIFT,
         resp => {
             payCache.UpdateHuntSoulGift(resp.gift);

             playerInfo.CopyFrom(resp.playerInfo);
             wuJCache.UpdateWuJiangs(resp.infos);
             wuJCache.UpdatePackageItems(resp.packageItems);

             if (onFinished != null)
                 onFinished(resp.success);
         });
    }

    public void RewardPayGift(int id, bool isTotalGift, System.Action<bool> onFinished = null)
    {
        SendRequestWithReqObject<GetHuoDongGiftResp>(new GetHuoDongGiftReq
        {
            giftId = id
        }, HttpCmdProto.CMD_GET_PAY_PRESENT,
         resp => {

             // isTotalGift only selects which payCache slot stores the returned gift. The request
             // is identical for both kinds.
             if (isTotalGift)
             {
                 payCache.UpdatePayDayTotalGift(resp.gift);
             } else
             {
                 payCache.UpdatePayDayGift(resp.gift);
             }
             
             playerInfo.CopyFrom(resp.playerInfo);
             wuJCache.UpdateWuJiangs(resp.infos);
             wuJCache.UpdatePackageItems(resp.packageItems);

             if (onFinished != null)
                 onFinished(resp.success);
         });
    }

    public void RewardDailyPayGift(int id, System.Action<bool> onFinished = null)
    {
        SendRequestWithReqObject<GetHuoDongGiftResp>(new GetHuoDongGiftReq
        {
            giftId = id
        }, HttpCmdProto.CMD_GET_DAILY_PAY,
         resp => {

             payCache.UpdateDailyPayGift(resp.gift);

             playerInfo.CopyFrom(resp.playerInfo);
             wuJCache.UpdateWuJiangs(resp.infos);
             wuJCache.UpdatePackageItems(resp.packageItems);

             if (onFinished != null)
                 onFinished(resp.success);
         });
    }

    public void RewardSpendGoldGift(int id, System.Action<bool> onFinished = null)
    {
        SendRequestWithReqObject<GetHuoDongGiftResp>(new GetHuoDongGiftReq
        {
            giftId = id
        }, HttpCmdProto.CMD_GET_SPEND_GOLD,
         resp => {

             payCache.UpdateSpendGoldGift(resp.gift);

             playerInfo.CopyFrom(resp.playerInfo);
             wuJCache.UpdateWuJiangs(resp.infos);
             wuJCache.UpdatePackageItems(resp.packageItems);

             if (onFinished != null)
                 onFinished(resp.success);
         });
    }

    public void OnlineGift(System.Action<OnlineGiftResp> onFinished = null)
    {
        // The reply type GetOnlineGiftResp wraps an OnlineGiftResp. After the nested part is
        // stored, the callback receives payCache.onlineGiftResp rather than the reply.
        SendRequestWithReqObject<GetOnlineGiftResp>(new OnlineGiftReq
        {
         
        }, HttpCmdProto.CMD_GET_ONLINE_GIFT,
         resp => {

             payCache.UpdateOnlineGiftResp(resp.resp);

             playerInfo.CopyFrom(resp.playerInfo);
             wuJCache.UpdateWuJiangs(resp.infos);
             wuJCache.UpdatePackageItems(resp.packageItems);
            
             if (onFinished != null)
                 onFinished(payCache.onlineGiftResp);
         });
    }

    public void ReqCaiShen(System.Action<CaiShenResp> onFinished = null)
    {
        SendRequestWithReqObject<CaiShenResp>(new CaiShenReq
        {
        }, HttpCmdProto.CMD_CAI_SHEN,
         resp => {
             // As with the other list requests, the caller sees payCache.caiShenResp after the
             // update.
             payCache.UpdateCaiShenResp(resp);
             if (onFinished != null)
                 onFinished(payCache.caiShenResp);
         });
    }
    #endregion

}
