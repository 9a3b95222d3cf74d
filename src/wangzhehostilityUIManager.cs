/*
 * Shows a ranked opponent's formation with a challenge button. DoInitShow binds the opponent's
 * info and enables the button only while challenges remain. While the window is enabled, a
 * coroutine updates the button each second with an mm:ss countdown and keeps it disabled until the
 * next fight time reaches zero. After that, it restores the label and the remaining-count rule. A
 * challenge click first checks the remaining count, then opens the vs window with the opponent
 * built from the ranking entry.
 */
using UnityEngine;
using System.Collections;
using System;

public sealed class wangzhehostilityUIManager : UIManager
{
    public UILabel title;
    public WangZheBaseWindow baseWindow;
    
    public GameObject tiaozhanBtn;
    private WangZheRankPlayerInfo playerInfo;

    private WangZhePB info;

    protected override void InitOther()
    {
        this.ShowWindowAni = true;
        this.BackWindowAni = true;
        this.ShowShadow = true;
        var labels = this.GetComponent<UILabelContainer>().labels;
        var pars = this.GetComponent<GameObjectContainer>().pars;
        title = labels[0];
        baseWindow = pars[0].AddComponent<WangZheBaseWindow>();
        tiaozhanBtn = pars[1];
    }

    protected override void DoInitShow(object[] pars, System.Action onFinished)
    {
        // pars[0] must be a WangZheRankPlayerInfo and pars[1] a WangZhePB; the casts throw on any
        // other type.
        this.playerInfo = (WangZheRankPlayerInfo)pars[0];
        this.info = (WangZhePB)pars[1];
        this.title.text = string.Format(Localization.instance.Get("TongTianOppFormationTitle"), playerInfo.nickName);
        this.baseWindow.BindValue(playerInfo.formations, playerInfo.wuJiangs, null, playerInfo.rank, true);
        // This sets the initial button state, which ShowTime overrides while a cooldown runs.
        ButtonHelper.SetButtonEnabledOrange(this.tiaozhanBtn, (this.info.info.leaveCount > 0), false);
        onFinished();
    }

    protected override void DoEnable()
    {
        base.DoEnable();
        // The coroutine is started by name so DeActive can stop it by the same string. Unity only
        // stops by name the coroutines that were started by name.
        StartCoroutine("ShowTime");
    }

    protected override void DeActive()
    {
        base.DeActive();
        this.StopCoroutine("ShowTime");
    }

    IEnumerator ShowTime()
    {
        var data = info.info;
        var timeLabel = tiaozhanBtn.GetComponentInChildren<UILabel>();

        // The cooldown is read in milliseconds on each pass. Example: 90000 becomes a TimeSpan of
        // 00:01:30, which is formatted as "01:30".
        while (SingletonBehaviour<HttpWrapper>.instance.WangZheNextFightTime > 0)
        {
            TimeSpan time = TimeSpan.FromMilliseconds(SingletonBehaviour<HttpWrapper>.instance.WangZheNextFightTime);
            timeLabel.text = string.Format(Localization.instance.Get("pvpnexthostilitytime"), Convert.ToDateTime(time.ToString()).ToString("mm:ss"));
            ButtonHelper.SetButtonEnabledOrange(this.tiaozhanBtn, false, false);
            yield return new WaitForSeconds(1.0f);
        }

        // Once the cooldown is over, the label returns to its normal text and the button is
        // enabled only if leaveCount is above zero.
        if (SingletonBehaviour<HttpWrapper>.instance.WangZheNextFightTime <= 0)
        {
            timeLabel.text = Localization.instance.Get("pvphostility");
            ButtonHelper.SetButtonEnabledOrange(tiaozhanBtn, data.leaveCount > 0, false);
        }
    }

    void OnCloseBtnClick(GameObject sender)
    {
        ReturnBack(gameObject,null);
    }

    protected override void DoAfterEnable()
    {
        SingletonBehaviour<Shadow>.instance.BindBackgroundClickAction(OnCloseBtnClick);
    }

    /// <summary>
    /// When no challenges remain, it shows a message for 2 seconds and returns false, which blocks
    /// the challenge.
    /// </summary>
    private bool CheckLeaveCount()
    {
        Localization loc = Localization.instance;
        if (info.info.leaveCount <= 0)
        {
            SingletonBehaviour<FloatView>.instance.Show(loc.Get("wangzheleavecountnotenough"), 2f, 0.5f);
            return false;
        }
        return true;
    }

    void OnTiaoZhanClick(GameObject sender)
    {
        if (CheckLeaveCount())
        {
            // The opponent passed to the vs window is copied field by field from the ranking
            // entry.
            WangZheOpp opp = new WangZheOpp();
            opp.playerId = playerInfo.playerId;
            opp.nickName = playerInfo.nickName;
            opp.headTexture = playerInfo.headTexture;
            opp.level = playerInfo.level;
            opp.formations = playerInfo.formations;
            opp.wuJiangs = playerInfo.wuJiangs;
            opp.rank = playerInfo.rank;
            // The vs window receives the Copied() result of info, the opponent, and the int 3.
            ShowWindow(this.gameObject, "ui_win_wangzhevs", new object[] { info.Copied(), opp, 3 });
        }
    }

    protected override string groupName
    {
        get
        {
            return "WangZheHostility";
        }
    }
}
