/*
 * Stage-selection screen for the mode. On first show it fetches a XianRenResp through HttpWrapper,
 * keeps it in myResp and binds six XianRenXiaoGuanProp slots from its xiaoguans. Tapping an open
 * stage shows a detail window with myResp, the stage and a rebind callback. A PVE_StartFight
 * message, subscribed only while enabled, builds a StartXianRenReq and moves on to the battle
 * window. myResp must be loaded before LoadValue, ClickXiaoGuan or the check helpers run.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;

public sealed class xianrenUIManager : UIManager
{
    private const string bossName = "wujiang_yuji";
    protected override string groupName { get { return "xianren"; } }

    private XianRenResp myResp;

    public UILabel leaveCount;
    public UILabel totalCount;
    public UILabel battleTime;
    public UIButton fightBtn;
    public UIButton rankBtn;
    public UISprite fightBtnIcon;
    public GameObject guanqiaPanel;
    public List<XianRenXiaoGuanProp> xiaoguans;
    public GameObject activityObj;

    public RecommendWuJiangView recommendWuJiangView;

    private Camera main3DCamera;

    private GameObject ruleObj;

    private int currentXiaoGuanId;

    private List<string> lightMaps = new List<string>();

    protected override void InitOther(){
        this.resetTopWindow = true;

        List<UILabel> lbs = this.GetComponent<UILabelContainer>().labels;
        List<GameObject> gos = this.GetComponent<GameObjectContainer>().pars;
        List<UIButton> btns = this.GetComponent<UIButtonContainer>().buttons;
        List<UISprite> sps = this.GetComponent<UISpriteContainer>().sprites;

        // Game objects 3 through 8 become exactly six slots, which LoadValue addresses as 0–5.
        this.xiaoguans = new List<XianRenXiaoGuanProp>(){
            gos[3].AddComponent<XianRenXiaoGuanProp>(),
            gos[4].AddComponent<XianRenXiaoGuanProp>(),
            gos[5].AddComponent<XianRenXiaoGuanProp>(),
            gos[6].AddComponent<XianRenXiaoGuanProp>(),
            gos[7].AddComponent<XianRenXiaoGuanProp>(),
            gos[8].AddComponent<XianRenXiaoGuanProp>(),
        };
    }

    /// <summary>
    /// onFinished runs only after the response is stored and the slots are bound.
    /// </summary>
    protected override void DoInitShow(object[] pars, Action onFinished)
    {
        SingletonBehaviour<HttpWrapper>.instance.InitXianRenResp(
            (resp)
            => {
                this.myResp = resp;
                this.LoadValue();
                if(onFinished != null)onFinished();
            },
            null
        );
    }

    /// <summary>
    /// When the server sent no unlockLevels, every stage uses SysInfo.unlockXianRenLevel. Otherwise
    /// the list is indexed directly by the stage id, so ids must be valid zero-based indices;
    /// levelId 2 reads the third entry.
    /// </summary>
    private int GetUnlockLevel(int levelId)
    {
        if(this.myResp.unlockLevels.Count == 0)
        {
            return SingletonBehaviour<HttpWrapper>.instance.SysInfo.unlockXianRenLevel;
        }

        return this.myResp.unlockLevels[levelId];
    }

    public override void AfterReloadValue()
    {
        ReloadValue();
    }

    /// <summary>
    /// The callback ignores its resp and rebinds from the stored myResp.
    /// </summary>
    private void ReloadValue(){
        SingletonBehaviour<HttpWrapper>.instance.LoadXianRenResp((resp) => {
            LoadValue();
        }, null);
    }

    /// <summary>
    /// Once per second, enables the fight button with ui_com_tiaozhan1 only while timesup is true
    /// and attempts remain; otherwise it disables the button with ui_com_tiaozhan2. The loop has no
    /// exit of its own.
    /// </summary>
    private IEnumerator XianRenTime()
    {
        while(true){
            if(this.myResp.timesup && this.myResp.leaveCount > 0)
            {
                ButtonHelper.SetButtonEnabledOrangeExt(this.fightBtn, true, false);
                this.fightBtnIcon.spriteName = "ui_com_tiaozhan1";
            }else{
                ButtonHelper.SetButtonEnabledOrangeExt(this.fightBtn, false, false);
                this.fightBtnIcon.spriteName = "ui_com_tiaozhan2";
            }

            yield return new WaitForSeconds(1);
        }
    }

    public override void doHide()
    {
        base.doHide();
        SingletonBehaviour<UI3DHelper>.instance.RecycleAll();
    }

    /// <summary>
    /// Hiding recycled all UI3DHelper objects, so unhiding rebinds the slots and calls DoShow3D
    /// again.
    /// </summary>
    public override void doUnhide()
    {
        base.doUnhide();
        this.LoadValue();
        this.DoShow3D();
    }

    protected override void DoActive()
    {
        SingletonBehaviour<BattleCamera>.instance.E();
    }

    protected override void DeActive()
    {
        SingletonBehaviour<TopWindowContent>.instance.BindUpdateOther(null);
    }

    protected override void DoEnable()
    {
        base.DoEnable();
        SingletonBehaviour<AudioManager>.instance.PlayBg("music_main", true, 2, 1);
        MsgCenterT<int>.instance.Subscribe((int)UIEvents.PVE_StartFight, StartFightClick);
    }

    private void LoadValue()
    {
        // myResp.xiaoguans must hold at least six entries or the indexing throws.
        for (int i = 0; i < 6; i++)
        {
            this.xiaoguans[i].BindValue(this.myResp.xiaoguans[i], ClickXiaoGuan);
        }
    }

    private void UpdateValue()
    {
        LoadValue();
    }

    protected override void DoDisable()
    {
        MsgCenterT<int>.instance.Unsubscribe((int)UIEvents.PVE_StartFight, StartFightClick);
    }

    private void StartFightClick(object obj)
    {
        DoStartFightClick((object[])obj);
    }

    /// <summary>
    /// The payload must be an object array with the string list at index 0 and the level id at
    /// index 1; otherwise the casts throw. The transition to ui_win_BattleTemp runs only inside the
    /// ReturnBack callback.
    /// </summary>
    private void DoStartFightClick(object[] obj)
    {
        StartXianRenReq req = new StartXianRenReq();
        req.wuJiangs = (List<string>)obj[0];
        req.levelId = (int)obj[1];

        ReturnBack(SingletonBehaviour<UIController>.instance.uiManager.gameObject, () => {
            TransTo(SingletonBehaviour<UIController>.instance.uiManager.gameObject, "ui_win_BattleTemp", new object[]{ req, true });
        });
    }

    private bool CheckLeaveCount(){
        return CheckStatusHelper.CheckLeaveCount(this.myResp.leaveCount);
    }

    private bool InTheBattleTime(){
        if(!this.myResp.timesup)
        {
            SingletonBehaviour<FloatView>.instance.Show(string.Format(Localization.instance.Get("xianrenbattletime"), this.myResp.startTimeStr, this.myResp.endTimeStr), 2, 0.5f);
            return false;
        }

        return true;
    }

    private void OnGuanqiaStretchClick(GameObject sender)
    {
        this.OnCloseBtnClick(sender);
    }

    private void ClickXiaoGuan(XianRenXiaoGuan xiaoguan)
    {
        // Opens the detail window only for an unlocked stage whose required level the player
        // meets; a level-30 player facing a requirement of 32 gets nothing. UpdateValue is passed
        // so the window can trigger a rebind.
        if(!xiaoguan.isLocked && SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.Level >= this.GetUnlockLevel(xiaoguan.xiaoguanId))
        {
            this.currentXiaoGuanId = xiaoguan.xiaoguanId;

            this.LoadValue();

            Action onFinished = UpdateValue;

            this.ShowWindow(this.gameObject, "ui_win_xianrenxiaoguandetail", new object[]{ myResp, xiaoguan, onFinished}, true);
        }
    }

    private void OnAttackClick(GameObject sender)
    {
    }

    private void OnLifeClick(GameObject sender)
    {
    }

    private void OnCloseBtnClick(GameObject sender){
        this.ReturnBack(this.gameObject, null);
    }

    /// <summary>
    /// Returns false while an active child named ui_win_ruledialog exists, and true otherwise.
    /// </summary>
    private bool ShowHint(GameObject obj){
        var win = this.gameObject.transform.Find("ui_win_ruledialog");
        if(win != null && win.gameObject.activeSelf){//存在模态窗口
            return false;
        }else{
            return true;
        }
    }
}
