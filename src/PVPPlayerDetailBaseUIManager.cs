/*
 * Shared base for PVP player-detail windows that checks remaining attempts and launches a fight.
 * OnTiaoZhanClick or OnFormationClick checks pvpInfo.leaveCount and opens the formation window
 * with OnFormationFight as its callback. That callback shows the loading screen, returns to the
 * main UI manager and then calls StartFightClick, which broadcasts the opponent, builds a
 * StartPVPReq and moves to the battle window. A subclass must set pvpInfo before any click.
 */
using System;
using System.Collections.Generic;

public class PVPPlayerDetailBaseUIManager : playerdetailUIManager
{
    #region Field

    protected PVPInfo pvpInfo;

    #endregion

    #region Function

    protected void StartFightClick(List<string> wuJiangs)
    {
        MsgCenterT<int>.instance.Broadcast(pvpUIManager.Notify_PVPBattle, oppInfo);

        var req = new StartPVPReq();
        req.oppId = oppInfo.playerID;
        req.oppName = oppInfo.playerName;
        req.wuJiangs = wuJiangs;

        // Passes the request, then the opponent's id, name and head texture, in that order, to the
        // battle window.
        TransTo(SingletonBehaviour<UIController>.instance.uiManager.gameObject, "ui_win_BattleTemp", new object[]
        {
            req, oppInfo.playerID, oppInfo.playerName, oppInfo.headTexture
        });
    }

    private bool CheckLeaveCount()
    {
        var localization = Localization.instance;
        // Zero or negative leaveCount shows a floating message for 2 seconds and blocks the fight.
        if (pvpInfo.leaveCount <= 0)
        {
            SingletonBehaviour<FloatView>.instance.Show(localization.Get("pvpleavecountnotenough"), 2f, 0.5f);
            return false;
        }
        return true;
    }

    protected void OnTiaoZhanClick(UnityEngine.GameObject sender)
    {
        OnFormationClick(sender);
    }

    protected virtual void OnFormationFight(object[] obj)
    {
        SingletonBehaviour<BattleLoading>.instance.ResetShow(() =>
        {
			// The window may be destroyed while loading shows; the loading screen is then hidden
			// and no fight starts.
			if (this != null && gameObject != null)
            {
                // Passes 2 to ReturnBack; the hostility subclass passes 3.
                ReturnBack(SingletonBehaviour<UIController>.instance.uiManager.gameObject, 2, () =>
                {
                    // obj[0] must be the List<string> of wuJiang chosen in the formation window.
                    StartFightClick((List<string>) obj[0]);
                });
            }
			else
            {
				if (SingletonBehaviour<BattleLoading>.instance != null)
				{
					SingletonBehaviour<BattleLoading>.instance.Hide();
				}
            }
        });
    }

    protected void OnFormationClick(UnityEngine.GameObject sender)
    {
        if (CheckLeaveCount())
        {
            Action<object[]> OnFightAction = OnFormationFight;
            var buttonLabel = Localization.instance.Get("fight");
            var httpWrapper = SingletonBehaviour<HttpWrapper>.instance;
            var formation = httpWrapper.PVPBattleFormation;
            // Arguments are the current PVP formation, the fight callback, the button caption and
            // a null fourth slot.
            ShowWindow(gameObject, "ui_win_pveformation",
                new object[] {formation, OnFightAction, buttonLabel, null}, true);
        }
    }

    #endregion
}
