/*
 * Detail window for a PVP opponent in the PVPHostility group that adds a countdown to the fight
 * buttons. InitOther takes two buttons from the container, LoadOtherParam reads the PVPInfo from
 * pars[1], and LoadValue enables both buttons only when leaveCount is above zero. While the window
 * is enabled, ShowTime keeps both buttons disabled and writes the remaining time into the
 * challenge button's label each second, then restores the caption and button state once
 * nextFightTime is zero or below. A value reload closes the window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public sealed class pvphostilitydetailUIManager : PVPPlayerDetailBaseUIManager
{
    #region Field

    public UIButton formationBtn;
    public UIButton tiaozhanBtn;

    #endregion

    #region Properties

    protected override string groupName
    {
        get { return "PVPHostility"; }
    }

    #endregion

    #region Function

    protected override void InitOther()
    {
        base.InitOther();

        var btns = GetComponent<UIButtonContainer>().buttons;
        formationBtn = btns[0];
        tiaozhanBtn = btns[1];
    }

    protected override void LoadOtherParam(object[] pars)
    {
        base.LoadOtherParam(pars);

        // pars[1] must hold a PVPInfo, or the cast throws InvalidCastException.
        pvpInfo = (PVPInfo) pars[1];
    }

    protected override void LoadValue()
    {
        base.LoadValue();

        ButtonHelper.SetButtonEnabledYellow(formationBtn, pvpInfo.leaveCount > 0);
        ButtonHelper.SetButtonEnabledOrange(tiaozhanBtn, pvpInfo.leaveCount > 0);
    }

    protected override void DoEnable()
    {
        base.DoEnable();

        // Started by name so that DeActive can stop it by the same string.
        StartCoroutine("ShowTime");
    }

    protected override void DeActive()
    {
        base.DeActive();

        StopCoroutine("ShowTime");
    }

    private IEnumerator ShowTime()
    {
        var label = tiaozhanBtn.GetComponentInChildren<UILabel>();
        // nextFightTime is re-read from the shared pvpInfo each tick and is not lowered here, so
        // the loop ends only once other code sets it to zero or below.
        while (pvpInfo.nextFightTime > 0)
        {
            // Read as milliseconds; e.g. 90000 becomes 00:01:30, parsed back as a time of day and
            // shown as 01:30, so any hours are dropped.
            var nextFightTimeSpan = TimeSpan.FromMilliseconds(pvpInfo.nextFightTime);
            label.text = string.Format(Localization.instance.Get("pvpnexthostilitytime"),
                Convert.ToDateTime(nextFightTimeSpan.ToString()).ToString("mm:ss"));
            ButtonHelper.SetButtonEnabledYellow(formationBtn, false);
            ButtonHelper.SetButtonEnabledOrange(tiaozhanBtn, false);

            yield return new WaitForSeconds(1f);
        }

        if (pvpInfo.nextFightTime <= 0)
        {
            label.text = Localization.instance.Get("pvphostility");
            ButtonHelper.SetButtonEnabledYellow(formationBtn, pvpInfo.leaveCount > 0);
            ButtonHelper.SetButtonEnabledOrange(tiaozhanBtn, pvpInfo.leaveCount > 0);
        }
    }

    public override void AfterReloadValue()
    {
        // A value reload closes this window instead of refreshing it.
        OnCloseBtnClick(gameObject);
    }

    protected override void OnFormationFight(object[] obj)
    {
        SingletonBehaviour<BattleLoading>.instance.ResetShow(() =>
        {
            if (this != null && gameObject != null)
            {
                // Same flow as the base version but passes 3 to ReturnBack instead of 2.
                ReturnBack(SingletonBehaviour<UIController>.instance.uiManager.gameObject, 3, () =>
                {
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

    #endregion
}
