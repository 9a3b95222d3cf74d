/*
 * Acts as a transition screen into battle. DoInitShow records the request object and up to six
 * extra parameters, frees cached windows and memory, then starts a level chosen by the request's
 * runtime type and the parameter count. When the LevelLoaded message arrives, LevelLoaded picks
 * the battle window from the same request type and count, then transitions to it with the loaded
 * soldiers and the stored extras. Each transition's completion callback runs the message's action
 * and then hides the BattleLoading overlay. The message subscription exists only between DoEnable
 * and DoDisable.
 */
using System;
using System.Collections.Generic;


public sealed class BattleTempUIManager : UIManager
{
    /// <summary>
    /// req holds pars[0] and ext1 to ext6 hold pars[1] to pars[6] in order; count is the full
    /// length of pars, so a count of n means req plus n-1 extras.
    /// </summary>
    object ext1, ext2, ext3, req, ext4, ext5, ext6;
    int count;

    protected override void DoEnable()
    {
        MsgCenterT<int>.instance.Subscribe(LevelMsgType.LevelLoaded, LevelLoaded);
    }
    protected override void DoDisable()
    {
        MsgCenterT<int>.instance.Unsubscribe(LevelMsgType.LevelLoaded, LevelLoaded);
    }
    /// <summary>
    /// obj must be an object[] whose element 0 is the loaded Soldier array and element 1 the action
    /// to run once the next window has finished showing.
    /// </summary>
    void LevelLoaded(object obj) 
    {
        var ws = (Soldier[])((object[])obj)[0];
        var action = (Action)((object[])obj)[1];

        // An int request or a legion or limit boss request chooses the window by type; otherwise a
        // count of 2 falls back to ui_win_battle.
        if (req is int) {
            TransTo(SingletonBehaviour<UIController>.instance.uiManager.gameObject, "ui_win_battle", new object[]{ ws, ext1 }, true, () 
                => { action(); SingletonBehaviour<BattleLoading>.instance.Hide(); });
        } else if (req is StartLegionBossReq || req is StartLimitBossReq) {
            TransTo(SingletonBehaviour<UIController>.instance.uiManager.gameObject, "ui_win_limitbossbattle", new object[]{ ws, ext1 }, true,
                () =>
                {
                    action();
                    SingletonBehaviour<BattleLoading>.instance.Hide();
                });
        } else if (count == 2) {
            TransTo(SingletonBehaviour<UIController>.instance.uiManager.gameObject, "ui_win_battle", new object[] { ws, ext1 }, true, ()
                    => { action(); SingletonBehaviour<BattleLoading>.instance.Hide(); });
        }
        // Counts 4 to 7 open the PvP window with the soldiers followed by exactly count-1 extras,
        // e.g. count 5 sends { ws, ext1, ext2, ext3, ext4 }.
        if (count == 4)
            TransTo(SingletonBehaviour<UIController>.instance.uiManager.gameObject, "ui_win_pvpbattle", new object[] { ws, ext1, ext2, ext3 }, true, () => { action(); SingletonBehaviour<BattleLoading>.instance.Hide(); });
        else if (count == 5)
            TransTo(SingletonBehaviour<UIController>.instance.uiManager.gameObject, "ui_win_pvpbattle", new object[] { ws, ext1, ext2, ext3, ext4 }, true, () => { action(); SingletonBehaviour<BattleLoading>.instance.Hide(); });
        else if (count == 6)
            TransTo(SingletonBehaviour<UIController>.instance.uiManager.gameObject, "ui_win_pvpbattle", new object[] { ws, ext1, ext2, ext3, ext4, ext5 }, true, () => { action(); SingletonBehaviour<BattleLoading>.instance.Hide(); });
        else if (count == 7){
            // For a TongTianBattleReq passed with seven parameters, the stored PVPAutoReleaseKey
            // preference is turned off before the PvP window opens.
            if (req is TongTianBattleReq) {
                LocalPlayerData.SetBool("PVPAutoReleaseKey", false);
            }

            TransTo(SingletonBehaviour<UIController>.instance.uiManager.gameObject, "ui_win_pvpbattle", new object[] { ws, ext1, ext2, ext3, ext4, ext5, ext6 }, true, () => { action(); SingletonBehaviour<BattleLoading>.instance.Hide(); });
        }
    }
    protected override void DoInitShow(object[] pars, Action onFinished)
    {
        // pars must hold at least one element, since pars[0] is read unconditionally; the checks
        // below copy only the extras that were actually passed.
        count = pars.Length;/* 代表Req个数, 不包含startBattle中的params */
        req = pars[0];
        if (count >= 2)
            ext1 = pars[1];
        if (count >= 3)
            ext2 = pars[2];
        if (count >= 4)
            ext3 = pars[3];
        if (count >= 5)
            ext4 = pars[4];
        if (count >= 6)
            ext5 = pars[5];
        if (count >= 7)
            ext6 = pars[6];

        // Clears the main UI and the UIWindow cache group, then runs the resource manager's
        // collection, Unity's unused-asset unload and a managed GC, all before the base show and
        // before any level starts.
        mainUIManager.clear();
        SingletonBehaviour<ObjectCache>.instance.ClearGroup("UIWindow", false);
        SingletonBehaviour<ResourceManager>.instance.GarbageCollect(true);
        UnityEngine.Resources.UnloadUnusedAssets();
        GC.Collect();
        base.DoInitShow(pars, onFinished);

        // Branches are tested in order and only the first match starts a level; a request matching
        // none starts nothing. Server-side modes go through HttpWrapper.StartLevel with a mode
        // name, while int, SingleReq and LevelInfo requests start through LevelBehaviour.
        if(req is int){
            SingletonBehaviour<LevelBehaviour>.instance.StartSpecLevel((int)req);
        }else if(req is AlwaysAttackBattleReq){
            SingletonBehaviour<HttpWrapper>.instance.StartLevel("AlwaysAttackBattle", (AlwaysAttackBattleReq)req);
        }else if(req is GuoGuanBattleReq) {
            SingletonBehaviour<HttpWrapper>.instance.StartLevel("GuoGuanBattle", (GuoGuanBattleReq)req);
        }
        else if (req is StartHengSaoReq) {
            SingletonBehaviour<HttpWrapper>.instance.StartLevel("startHengSao", (StartHengSaoReq)req);
        }
        else if (req is StartLieZhuanReq) {
            SingletonBehaviour<HttpWrapper>.instance.StartLevel("LieZhuanBattle", (StartLieZhuanReq)req);
        }
        else if (req is StartMoWangReq) {
            SingletonBehaviour<HttpWrapper>.instance.StartLevel("startMoWang", (StartMoWangReq)req);
        }
        else if (req is StartPVEPB) {
            SingletonBehaviour<HttpWrapper>.instance.StartLevel("PVEBattle", (StartPVEPB)req);
        }
        else if (req is StartQunXiongReq) {
            SingletonBehaviour<HttpWrapper>.instance.StartLevel("startQunXiong", (StartQunXiongReq)req);
        }
        else if (req is StartXianRenReq) {
            SingletonBehaviour<HttpWrapper>.instance.StartLevel("startXianRen", (StartXianRenReq)req);
        }
        else if (req is StartLegionBossReq) {
            SingletonBehaviour<HttpWrapper>.instance.StartLevel("StartLegionBoss", (StartLegionBossReq)req);
        }
        else if (count == 4 && req is SingleReq) {
            SingletonBehaviour<LevelBehaviour>.instance.StartLevel("FriendBattle", (SingleReq)req);
        }
        else if(req is HuBaoBattleReq) {
            SingletonBehaviour<HttpWrapper>.instance.StartLevel("HuBaoBattle", (HuBaoBattleReq)req);
        }
        else if (req is StartPVPReq) {
            SingletonBehaviour<HttpWrapper>.instance.StartLevel("PVPBattle", (StartPVPReq)req);
        }
        else if (req is TongTianBattleReq) {
            SingletonBehaviour<HttpWrapper>.instance.StartLevel("TongTianBattle", (TongTianBattleReq)req);
        }
        else if (req is StartLimitBossReq) {
            SingletonBehaviour<HttpWrapper>.instance.StartLevel("startLimitBoss", (StartLimitBossReq)req);
        }
        else if (count == 4 && req is LevelInfo){
            SingletonBehaviour<LevelBehaviour>.instance.StartLocalLevel((LevelInfo)req);
        }
        else if (count == 5 && req is LevelInfo) {
            SingletonBehaviour<LevelBehaviour>.instance.StartLocalLevel((LevelInfo)req);
        }
        else if (count == 6 && ext4 is bool && ext5 is List<LevelInfo>) {
            SingletonBehaviour<LevelBehaviour>.instance.StartSeqLevel((LevelInfo)req, true);
        }
        else if (count == 6 && ext4 is int && ext5 is int) {
            SingletonBehaviour<LevelBehaviour>.instance.StartSeqLevel((LevelInfo)req, true);
        }
    }
}
