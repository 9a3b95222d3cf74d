/*
 * Drives the battle-end screen. It picks the win or lose layout, caches the needed assets, plays
 * music and effects, and routes the result buttons to other windows. InitOther wires the windows
 * and effects from container components. LoadBattleEndValue caches the assets, toggles winWindow
 * or loseWindow, and then calls its onFinished callback. DoShowUI reads battleEndRespInfo, so that
 * value must already be assigned. The showWuJiang and showLevelup flags decide whether
 * DoAfterChangeWindow passes through to the base handling.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LocalUtils;
using LocalUtils.Animations;
using UnityEngine;

public class BattleEndManager : UIManager
{
    public GameObject winWindow;

    public UI3DFX winFx1;
    public UI3DFX winFx2;

    public BattleendLoseWindow loseWindow;

    protected BattleEndInfo info;
    /// <summary>
    /// Starts empty. The same list goes to loseWindow.BindValue and to the hurt-info window.
    /// </summary>
    protected List<HurtRecord> hurtRecords = new List<HurtRecord>();
    protected BattleEndResp battleEndRespInfo;

    protected override string groupName { get { return "BattleEnd"; } }

    /// <summary>
    /// When true, ShowLevelUp skips the player level check, and DoAfterChangeWindow holds back its
    /// base handling.
    /// </summary>
    public bool showWuJiang = false;
    /// <summary>
    /// LoadBattleEndValue clears this flag. ShowLevelUp sets it when the player level rose, and
    /// NotifyPlayerLevelUp clears it two seconds later.
    /// </summary>
    private bool showLevelup = true;

    protected override void InitOther()
    {
        hideTopWindow = true;

        // GetComponents returns every GameObjectContainer on this object. Index 0 holds the win
        // window. Index 2 holds the lose window root, but only when at least three containers
        // exist; that root gets a BattleendLoseWindow added.
        var gameObjects = this.GetComponents<GameObjectContainer>();
        var ui3dfx = this.GetComponent<UI3DFxContainer>().ui3dFx;

        this.winWindow = gameObjects[0].pars[0];

        this.winFx1 = ui3dfx[0];
        this.winFx2 = ui3dfx[1];

        if (gameObjects.Length > 2)
        {
            this.loseWindow = gameObjects[2].pars[0].AddComponent<BattleendLoseWindow>();
        }
    }

    protected virtual Vector3 FromPos
    {
        get { return Vector3.zero; }
    }

    /// <summary>
    /// Passed to loseWindow.BindValue. The base class returns false.
    /// </summary>
    protected virtual bool TwoLine
    {
        get { return false; }
    }

    protected override void DoShowUI()
    {
        base.DoShowUI();

        // On a win, the first effect plays and the level-up check starts. On a loss, display is
        // handed to the lose window.
        if (battleEndRespInfo.isWin)
        {
            this.winFx1.Play();
            StartCoroutine(ShowLevelUp());
        }
        else
        {
            loseWindow.DoShowUI();
        }
    }

    IEnumerator ShowLevelUp()
    {
        // The body runs at most once. If the player's new level is above the old one, it flags
        // showLevelup and starts the two-second notice, then waits one frame and exits. If
        // showWuJiang is already true, nothing happens.
        while (!showWuJiang)
        {
            if (battleEndRespInfo.playerNewLevel > battleEndRespInfo.playerOldLevel)
            {
                showLevelup = true;
                StartCoroutine(NotifyPlayerLevelUp());
            }

            yield return null;
            break;
        }
    }

    #region Override
    protected override void DoAfterChangeWindow()
    {
        // The base handling runs only when neither a wujiang display nor a level-up notice is
        // pending.
        if (!showWuJiang && !showLevelup)
        {
            base.DoAfterChangeWindow();
        }
    }

    #endregion

    protected override void DeActive()
    {
        SingletonBehaviour<BattleCamera>.instance.E();

        MsgCenterT<int>.instance.Broadcast((int)GameMsg.UI_POPWINDOW, null);
    }


    private IEnumerator NotifyPlayerLevelUp()
    {
        // Real waiting time is not used here. If the component is disabled during the wait,
        // showLevelup stays set and no sound is broadcast.
        yield return new WaitForSeconds(2f);
        if (enabled)
        {
            showLevelup = false;
            MsgCenterT<int>.instance.Broadcast((int)GameMsg.PLAY_LEVEL_UP_SOUND, null);
        }
    }

    protected virtual void LoadBattleEndValue(BattleEndResp resp, Action onFinished)
    {
        // Cleared first so that a level-up flag left from earlier cannot block
        // DoAfterChangeWindow.
        showLevelup = false;

        List<string> assets = new List<string>();

        // This asset is cached for both outcomes. A win adds three content prefabs and a loss adds
        // one.
        AddAsset(assets, "ui_win_battleend_alwaysattackwujiang");

        if (resp.isWin)
        {
            //捷报
            SingletonBehaviour<AudioManager>.instance.PlayBg("music_win");

            AddAsset(assets, "ui_win_battleend_itemContent");
            AddAsset(assets, "ui_win_battleend_wujiangContent");
            AddAsset(assets, "ui_win_battleend_pvewujiangContent");
        }
        else
        {
            SingletonBehaviour<AudioManager>.instance.PlayBg("music_failure");
            AddAsset(assets, "ui_item_loseWuJiang");
        }

        // The windows are switched only after caching completes, and onFinished runs last. Unlike
        // the win branch, the lose branch requires loseWindow to be non-null.
        SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, this.groupName, null, () =>
        {
            if (resp.isWin)
            {
                if (loseWindow != null)
                    this.loseWindow.gameObject.SetActive(false);
                this.winWindow.SetActive(true);
            }
            else
            { 
                this.winWindow.SetActive(false);
                this.loseWindow.gameObject.SetActive(true);

                this.loseWindow.BindValue(this.hurtRecords, TwoLine);
            }

            onFinished();
        }, assets.ToArray());
    }

    /// <summary>
    /// Applies MyTween.Tween to each axis separately with the same time value. EaseOutQuint is the
    /// default curve.
    /// </summary>
    protected Vector3 Lerp(Vector3 from, Vector3 to, float time, MyTween.TweenType tweenType = MyTween.TweenType.EaseOutQuint)
    {
        Vector3 v3;
        v3.x = MyTween.Tween(tweenType, from.x, to.x, time);
        v3.y = MyTween.Tween(tweenType, from.y, to.y, time);
        v3.z = MyTween.Tween(tweenType, from.z, to.z, time);
        return v3;
    }

    /// <summary>
    /// Builds a response from the current HttpWrapper data for each named wujiang. Old and new
    /// level are set equal, so no level change is shown. Null or empty names are skipped, so ["a",
    /// "", null] yields one entry.
    /// </summary>
    protected BattleEndResp GetBattleEndResp(bool isWin, List<string> wuJiangNames)
    {
        var resp = new BattleEndResp();
        resp.isWin = isWin;
        foreach (var name in wuJiangNames)
        {
            if (!string.IsNullOrEmpty(name))
            {
                var wuJiang = SingletonBehaviour<HttpWrapper>.instance.GetWuJiang(name);

                BattleEndWuJiang battleInfo = new BattleEndWuJiang();
                battleInfo.name = wuJiang.name;
                battleInfo.star = wuJiang.star;
                battleInfo.oldLevel = battleInfo.newLevel = wuJiang.level;
                battleInfo.breakLevel = wuJiang.breakLevel;

                resp.wuJiangs.Add(battleInfo);
            }
        }
        return resp;
    }

    #region 受攻击血量

    protected void OnHurtInfoBtnClick(GameObject sender)
    {
        this.ShowWindow(this.gameObject, "ui_win_hurtinfo", new object[] { hurtRecords }, true);
    }
    #endregion

    #region 无将升级信息

    /// <summary>
    /// After the detail window opens, index picks the action: 1 level up, 2 star up, 3 weapon, 4
    /// equip, 5 skill. Any other value opens the window with no action.
    /// </summary>
    private void ChangeToWuJiangDetail(int index)
    {
        this.ChangeWindow(this.gameObject, "ui_win_wujiangdetail", new object[] { }, true, () =>
        {
            var uiManager = SingletonBehaviour<UIController>.instance.uiManager as wujiangdetailUIManager;

            switch (index)
            {
                case 1:
                    uiManager.ClickLevelup();
                    break;
                case 2:
                    uiManager.Starup();
                    break;
                case 3:
                    uiManager.Weaponup();
                    break;
                case 4:
                    uiManager.Equipup();
                    break;
                case 5:
                    uiManager.Skillup();
                    break;
            }
        });
    }

    protected void OnLevelupClick(GameObject sender)
    {
        this.ChangeToWuJiangDetail(1);
    }

    protected void OnStarupClick(GameObject sender)
    {
        this.ChangeToWuJiangDetail(2);
    }

    protected void OnWeaponupClick(GameObject sender)
    {
        this.ChangeToWuJiangDetail(3);
    }

    protected void OnEquipupClick(GameObject sender)
    {
        this.ChangeToWuJiangDetail(4);
    }

    protected void OnSkillupClick(GameObject sender)
    {
        this.ChangeToWuJiangDetail(5);
    }

    #endregion

    #region

    protected virtual void OnSureClick(GameObject sender)
    {
        // Closes every window on confirmation.
        this.ReturnBack(this.gameObject, (int)UIManagerControlType.CLOSE_ALL_WINDOW);
    }

    /// <summary>
    /// 播放烟花
    /// </summary>
    protected void PlayYanHuaFx()
    {
        // The fireworks effect is skipped when memory saving is requested.
        if (SingletonBehaviour<InitBehaviour>.instance.NeedSaveMem)
            return;
        this.winFx2.Play();
    }
    #endregion

    #region Add count

    /// <summary>
    /// Counts the label from its current number to finalCount over 2 seconds of real time, so a
    /// zero timeScale does not stall it. The label text must parse as a long, or long.Parse throws.
    /// After 1 second the fraction passed to MyTween.Linear is 0.5.
    /// </summary>
    protected IEnumerator AddCount(UILabel lb, long finalCount)
    {
        float time = Time.realtimeSinceStartup;
        float cost = 2f;

        string countStr = lb.text;
        long initCount = long.Parse(countStr);

        while (Time.realtimeSinceStartup - time < cost)
        {
            float cur = (Time.realtimeSinceStartup - time) / cost;
            float count = MyTween.Linear(initCount, finalCount, Mathf.Clamp01(cur));

            // If finalCount is below the start value, the display holds at the start value until
            // the loop ends.
            if (count < initCount) count = initCount;

            lb.text = ((long)count).ToString();

            yield return null;
        }

        // Sets the exact target, since the last frame of the loop can stop short of it.
        lb.text = finalCount.ToString();
    }
    #endregion
}
