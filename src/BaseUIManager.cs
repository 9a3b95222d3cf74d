/*
 * Base class for main windows with a bottom button bar. DoEnable enables each bar button by
 * comparing the player's level and CurrentLevelId against SysInfo thresholds, then refreshes hint
 * badges from HttpWrapper flags. It also starts a one-second polling coroutine that DoDisable
 * stops. Click handlers return at once when the window is already the target, show a FloatView
 * message when a gate fails, and otherwise call ChangeWindow.
 */
using System;
using System.Collections;
using UnityEngine;

public class BaseUIManager : UIManager
{
    public UI3DFX mainFx;
    public ButtonList bottomList;
    //提示节点
    public GameObject zhaoXiangHint;//招降
    public GameObject pvpHint;//pvp
    public GameObject freeLookForHint;//免费搜寻
    public GameObject huoDongHint;//活动
    public GameObject jiangCeHint;//将册
    public GameObject packageHint;//背包

    /// <summary>
    /// A null hint object is skipped without evaluating the predicate, so subclasses may leave
    /// hints unassigned.
    /// </summary>
    protected void LoadHintItem(GameObject hintObj, Func<bool> hintable)
    {
        if (hintObj != null)
        {
            hintObj.SetActive(hintable());
        }
    }

    bool PVPHint()
    {
        // The pvp badge lights when either the PVP flag or the WangZhe flag is set.
        return SingletonBehaviour<HttpWrapper>.instance.HasPVP()|| SingletonBehaviour<HttpWrapper>.instance.HasWangZhe();
    }

    bool ZhaoXiangHint()
    {
        return SingletonBehaviour<HttpWrapper>.instance.HasZhaoXiang();
    }
    bool LookForHint()
    {
        return SingletonBehaviour<HttpWrapper>.instance.HasLookFor();
    }
    bool HuoDongHint()
    {
        return SingletonBehaviour<HttpWrapper>.instance.HasHuoDong();
    }
    bool JiangCeHint()
    {
        return SingletonBehaviour<HttpWrapper>.instance.HasJiangCe();
    }
    bool PackageHint()
    {
        return SingletonBehaviour<HttpWrapper>.instance.HasBox();
    }

    /// <summary>
    /// Updates the pvp, huodong, jiangce and package hints; it is virtual so a subclass can change
    /// which hints are refreshed.
    /// </summary>
    protected virtual void LoadHint()
    {
        LoadHintItem(pvpHint, PVPHint);
        LoadHintItem(huoDongHint, HuoDongHint);
        LoadHintItem(jiangCeHint, JiangCeHint);
        LoadHintItem(packageHint, PackageHint);
    }

    protected override void DoEnable()
    {
        if (bottomList != null)
        {
            var info = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo;
            var sysInfo = SingletonBehaviour<HttpWrapper>.instance.SysInfo;
            var levelId = SingletonBehaviour<HttpWrapper>.instance.CurrentLevelId;
            // The predicate decides each button by name; names not listed fall through to true and
            // stay enabled.
            bottomList.ForeachEnable((btnName) =>
                {
                switch (btnName)
                {
                    case "Chuzheng":
                            return info.Level >= sysInfo.pveLevel;
                    case "pvpLadder":
                            // Both gates must pass: a player above unlockPvpLadderLevel whose
                            // levelId is still below unlockPvpLadderLevelId gets a disabled ladder
                            // button.
                            return info.Level >= sysInfo.unlockPvpLadderLevel && levelId>=sysInfo.unlockPvpLadderLevelId;
                    case "Liezhuan":
                            return info.Level >= sysInfo.unlockLiezhuanLevel;
                    case "WuJiang":
                            return info.Level >= sysInfo.wujiangDetailLevel;
                    case "HuoDong":
                            return info.Level >= sysInfo.huodongLevel && levelId>=sysInfo.huodongLevelId;
                    case "HuntSoul":
                            return info.Level >= sysInfo.unlockFightSoulLevel;
                    case "Package":
                            return info.Level >= sysInfo.otherLevel && levelId >= sysInfo.otherLevelId;
                }
                    return true;
                }, ()=>{
                    LoadHint();
                    if (mainFx != null && !mainFx.IsPlaying)
                    {
                        mainFx.Play(null);
                    }
                }, true);
        }

        // Started by name because StopCoroutine with a string only stops coroutines that were
        // started with that same string.
        StartCoroutine("Refresh");
    }

    protected override void DoDisable()
    {
        StopCoroutine("Refresh");
    }

    IEnumerator Refresh()
    {
        while (true)
        {
            // Waits one second before each check; the loop ends only when DoDisable stops the
            // coroutine.
            yield return new WaitForSeconds(1);

            // Hints are reloaded only while the pvp or look-for flag is true.
            if (PVPHint()||LookForHint())
            {
                LoadHint();
            }
        }
    }

    protected override void DoShowUI()
    {
        base.DoShowUI();
        if (mainFx != null&&!mainFx.IsPlaying)
        {
            mainFx.Play(null);
        }
    }

    protected virtual void onCloseBtnClick(GameObject sender)
    {
        ReturnBack(sender);
    }

    protected virtual void OnHomeClick(GameObject sender)
    {
        // Passes this window's gameObject, not the clicked sender.
        ReturnHome(gameObject);
    }

    protected virtual void OnChuZhengClick(GameObject sender)
    {
        if (gameObject.name.Equals("ui_win_pve"))
        {
            return;
        }
        ChangeWindow(gameObject, "ui_win_pve", null, false);
    }

    protected virtual void OnLieZhuanClick(GameObject sender)
    {
        if (gameObject.name.Equals("ui_win_liezhuan"))
        {
            return;
        }
        var sysInfo = SingletonBehaviour<HttpWrapper>.instance.SysInfo;
        // The level gate is checked first; during an active guide hint the window opens with
        // "wujiang_sunjian" as its argument.
        if (SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.Level < sysInfo.unlockLiezhuanLevel)
        {
            SingletonBehaviour<FloatView>.instance.Show(string.Format(Localization.instance.Get("liezhuanUnlock"), sysInfo.unlockLiezhuanLevel));
        }
        else if (SingletonBehaviour<NewGuideController>.instance != null && SingletonBehaviour<NewGuideController>.instance.IsHinting)
        {
            ChangeWindow(gameObject, "ui_win_liezhuan", new object[] { "wujiang_sunjian" }, true);
        }
        else
        {
            ChangeWindow(gameObject, "ui_win_liezhuan", null, true);
        }
    }

    protected virtual void OnpvpLadderClick(GameObject sender)
    {
        if (gameObject.name.Equals("ui_win_pvp"))
        {
            return;
        }
        var sysInfo = SingletonBehaviour<HttpWrapper>.instance.SysInfo;
        var levelId = SingletonBehaviour<HttpWrapper>.instance.CurrentLevelId;
        // Checked in order, so a player who fails both gates sees only the level message;
        // LevelTitle turns the required level ID into display text.
        if (SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.Level < sysInfo.unlockPvpLadderLevel)
        {
            SingletonBehaviour<FloatView>.instance.Show(string.Format(Localization.instance.Get("leitaiUnlock"), sysInfo.unlockPvpLadderLevel));
        }
        else if (levelId < sysInfo.unlockPvpLadderLevelId)
        {
            SingletonBehaviour<FloatView>.instance.Show(string.Format(Localization.instance.Get("leitaiUnlockLevelId"), CheckStatusHelper.LevelTitle(sysInfo.unlockPvpLadderLevelId)));
        }
        else
        {
            ChangeWindow(gameObject, "ui_win_pvp", null, true);
        }
    }

    protected virtual void OnDianJiangClick(GameObject sender)
    {
        if (gameObject.name.Equals("ui_win_huntsoul"))
        {
            return;
        }
        var sysInfo = SingletonBehaviour<HttpWrapper>.instance.SysInfo;
        var levelId = SingletonBehaviour<HttpWrapper>.instance.CurrentLevelId;
        // Gated by the lookFor thresholds, and opens ui_win_huntsoul with an empty argument array
        // instead of null.
        if (SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.Level < sysInfo.lookForLevel)
        {
            SingletonBehaviour<FloatView>.instance.Show(string.Format(Localization.instance.Get("lookForClick"), sysInfo.lookForLevel));
        }
        else if (levelId < sysInfo.lookForLevelId)
        {
            SingletonBehaviour<FloatView>.instance.Show(string.Format(Localization.instance.Get("lookForClickLevelId"), CheckStatusHelper.LevelTitle(sysInfo.lookForLevelId)));
        }
        else
        {
            ChangeWindow(gameObject, "ui_win_huntsoul", new object[] { }, true);
        }
    }

    protected virtual void OnWuJiangClick(GameObject sender)
    {
        if (gameObject.name.Equals("ui_win_wujiangdetail"))
        {
            return;
        }

        if (SingletonBehaviour<NewGuideController>.instance != null && SingletonBehaviour<NewGuideController>.instance.IsHinting)
        {
            // Guide IDs 22 and 9 open "wujiang_sunshangxiang", ID 7 opens "wujiang_zhangfei", and
            // any other hinting guide opens "wujiang_sunjian".
            if (SingletonBehaviour<NewGuideController>.instance.CurrentGuideID == 22||SingletonBehaviour<NewGuideController>.instance.CurrentGuideID == 9)
            {
                ChangeWindow(gameObject, "ui_win_wujiangdetail", new object[] { "wujiang_sunshangxiang" }, true);
            }
            else if (SingletonBehaviour<NewGuideController>.instance.CurrentGuideID == 7)
            {
                ChangeWindow(gameObject, "ui_win_wujiangdetail", new object[] { "wujiang_zhangfei" }, true);
            }
            else
            {
                ChangeWindow(gameObject, "ui_win_wujiangdetail", new object[] { "wujiang_sunjian" }, true);
            }
        }
        else
        {
            ChangeWindow(gameObject, "ui_win_wujiangdetail", null, true);
        }
    }

    protected virtual void OnhuodongClick(GameObject sender)
    {
        if (gameObject.name.Equals("ui_win_hengsao"))
        {
            return;
        }
        var sysInfo = SingletonBehaviour<HttpWrapper>.instance.SysInfo;
        var levelId = SingletonBehaviour<HttpWrapper>.instance.CurrentLevelId;
        // Same two-step gate as the ladder handler, using the huodong thresholds.
        if (SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.Level < sysInfo.huodongLevel)
        {
            SingletonBehaviour<FloatView>.instance.Show(string.Format(Localization.instance.Get("huodongClick"), sysInfo.huodongLevel));
        }
        else if (levelId < sysInfo.huodongLevelId)
        {
            SingletonBehaviour<FloatView>.instance.Show(string.Format(Localization.instance.Get("huodongClickLevelId"), CheckStatusHelper.LevelTitle(sysInfo.huodongLevelId)));
        }
        else
        {
            ChangeWindow(gameObject, "ui_win_hengsao", null, true);
        }
    }
    protected virtual void OnZhaoXiangClick(GameObject sender)
    {
        if (gameObject.name.Equals("ui_win_summon"))
        {
            return;
        }
        ChangeWindow(gameObject, "ui_win_summon", null, true);
    }

    protected virtual void OnHuntSoulClick(GameObject sender)
    {
        if (gameObject.name.Equals("ui_win_huntsoul"))
        {
            return;
        }
        ChangeWindow(gameObject, "ui_win_huntsoul", null, true);
    }

    protected virtual void OnPackageClick(GameObject sender)
    {
        if (gameObject.name.Equals("ui_win_package"))
        {
            return;
        }
        ChangeWindow(gameObject, "ui_win_package", null, true);
    }

    protected virtual void OnExclusiveForgeClick(GameObject sender)
    {
        // The request is sent before the name check, so it goes out even from the forge window
        // itself; the window switch happens only in the response callback.
        SingletonBehaviour<HttpWrapper>.instance.SendExclusiveForgeReq((resp) =>
        {
            if (gameObject.name.Equals("ui_win_ExclusiveForge"))
            {
                return;
            }
            ChangeWindow(gameObject, "ui_win_ExclusiveForge", null, true);
        });
    }
}
