/*
 * Activity hub window that decides which entry buttons to show from the player's level and the
 * month card state. Each handler first returns from this window and then hands control to the main
 * or reward manager. A click on the shadow behind the window closes it and re-initializes the main
 * screen.
 */
using UnityEngine;
using System;

public sealed class huodongUIManager : UIManager
{
    protected override string groupName
    {
        get { return "huodong"; }
    }
    public GameObject monthcardBtn;
    public GameObject logingiftBtn;
    public GameObject paygiftBtn;

    /// <summary>
    /// The three buttons are read by index from GameObjectContainer, in the order month card, login
    /// gift, pay gift.
    /// </summary>
    protected override void InitOther()
    {
        ShowWindowAni = true;
        BackWindowAni = true;
        ShowShadow = true;
        var gameObjs = GetComponent<GameObjectContainer>().pars;
        monthcardBtn = gameObjs[0];
        logingiftBtn = gameObjs[1];
        paygiftBtn = gameObjs[2];
    }

    protected override void DoInitShow(object[] pars, Action onFinished)
    {
        // Visibility is recomputed on every show, so a level-up between openings is picked up.
        LoadValue();
        onFinished.Invoke();
    }

    private void LoadValue()
    {
        //达到等阶的情况下才会开启显示图标
        var huodongOpen = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.Level >= SingletonBehaviour<HttpWrapper>.instance.SysInfo.mainHuoDongLevel;
        // The month card button needs both the level gate and ShowMonthCardGift; the login gift
        // button needs only the level gate.
        monthcardBtn.SetActive(huodongOpen && SingletonBehaviour<HttpWrapper>.instance.ShowMonthCardGift());
        logingiftBtn.SetActive(huodongOpen);
        // The pay gift button is hidden whatever the level.
        paygiftBtn.SetActive(false);
    }

    void OnCloseBtnClick(GameObject sender)
    {
        // The callback runs after returning and assumes the manager it reaches is a mainUIManager;
        // otherwise the as cast yields null and the call throws.
        ReturnBack(this.gameObject, () =>
        {
            (SingletonBehaviour<UIController>.instance.uiManager as mainUIManager).doInit();
        });
    }

    private void OnmonthcardBtnClick(GameObject sender)
    {
        ReturnBack(this.gameObject, () =>
        {
            (SingletonBehaviour<UIController>.instance.uiManager as mainUIManager).OnmonthcardgiftClick(SingletonBehaviour<UIController>.instance.uiManager.gameObject);
        });
    }

    private void OnlogingiftBtnClick(GameObject sender)
    {
        ReturnBack(this.gameObject, () =>
        {
            // After returning, it switches to the reward window and selects entry 2 once that
            // window is ready.
            ChangeWindow(sender, "ui_win_jiangli", null, true, () => (SingletonBehaviour<UIController>.instance.uiManager as jiangliUIManager).OnJiangLiItemClick(2));
        });
    }

    private void OnpaygiftBtnClick(GameObject sender)
    {
    }

    protected override void DoAfterEnable()
    {
        // Bound each time the window is enabled, so a click on the shadow runs the same close path
        // as the close button.
        SingletonBehaviour<Shadow>.instance.BindBackgroundClickAction(OnCloseBtnClick);
    }
}
