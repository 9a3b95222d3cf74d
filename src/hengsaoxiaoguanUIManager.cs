/*
 * Runs the window that lists one daGuan's xiaoGuan slots and starts a battle from the chosen one.
 * DoInitShow takes a HengSaoDaGuanAll as its first parameter. LoadValue then fills the title, the
 * remaining-count text and six HengSaoXiaoGuanProp slots. Clicking an unlocked slot records it in
 * currentXiaoGuan and opens the detail window, with LoadValue as its refresh callback. While
 * enabled, the window listens for PVE_StartFight, and the handler builds a StartHengSaoReq from
 * currentXiaoGuan and the broadcast wuJiangs list.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public sealed class hengsaoxiaoguanUIManager : UIManager
{
    public UILabel title;

    public UILabel count;

    public List<HengSaoXiaoGuanProp> xiaoGuanProps;

    private HengSaoDaGuanAll daGuanInfo;

    private HengSaoXiaoGuanInfo currentXiaoGuan;

    protected override string groupName
    {
        get
        {
            return "HengSaoXiaoGuan";
        }
    }

    protected override void InitOther()
    {
        this.ShowWindowAni = true;
        this.BackWindowAni = true;
        this.ShowShadow = true;
        List<UILabel> labels = base.GetComponent<UILabelContainer>().labels;
        List<GameObject> pars = base.GetComponent<GameObjectContainer>().pars;
        this.title = labels[0];
        this.count = labels[2];
        hengsaoxiaoguanUIManager manager = this;
        List<HengSaoXiaoGuanProp> props = new List<HengSaoXiaoGuanProp>();
        // The props are attached by code, so the scene needs only the six slot GameObjects, in
        // this order.
        props.Add(pars[0].AddComponent<HengSaoXiaoGuanProp>());
        props.Add(pars[1].AddComponent<HengSaoXiaoGuanProp>());
        props.Add(pars[2].AddComponent<HengSaoXiaoGuanProp>());
        props.Add(pars[3].AddComponent<HengSaoXiaoGuanProp>());
        props.Add(pars[4].AddComponent<HengSaoXiaoGuanProp>());
        props.Add(pars[5].AddComponent<HengSaoXiaoGuanProp>());
        manager.xiaoGuanProps = props;
    }

    protected override void DoInitShow(object[] pars, Action onFinished)
    {
        this.currentXiaoGuan = null;
        this.daGuanInfo = (HengSaoDaGuanAll)pars[0];
        this.LoadValue();
        if (onFinished != null)
        {
            onFinished();
        }
    }

    private void LoadValue()
    {
        IResTable resTable = ResTableContainer.Get("hengsao");
        this.title.text = resTable.Get(HengSaoTbl.GetDaGuanKey(this.daGuanInfo.info.id), "title");
        this.count.text = string.Format(Localization.instance.Get("leavecountformat"), this.daGuanInfo.info.leaveCount, this.daGuanInfo.info.totalCount);
        // With 4 xiaoguans, slots 0 to 3 are bound and slots 4 and 5 hidden; entries past the
        // sixth are never shown.
        for (int i = 0; i < this.xiaoGuanProps.Count; i++)
        {
            if (i < this.daGuanInfo.xiaoguans.Count)
            {
                this.xiaoGuanProps[i].gameObject.SetActive(true);
                this.xiaoGuanProps[i].BindValue(this.daGuanInfo.xiaoguans[i], new Action<HengSaoXiaoGuanInfo>(this.OnXiaoGuanClick));
            }
            else
            {
                this.xiaoGuanProps[i].gameObject.SetActive(false);
            }
        }
    }

    private void OnXiaoGuanClick(HengSaoXiaoGuanInfo xiaoGuan)
    {
        this.currentXiaoGuan = xiaoGuan;
        PlayerInfo playerInfo = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo;
        if (playerInfo.Level >= xiaoGuan.unlockLevel)
        {
            // The detail window keeps this as onUpdate and calls it from ChangeValue after
            // reloading itself.
            Action photoCB = new Action(this.LoadValue);
            base.ShowWindow(base.gameObject, "ui_win_hengsaoxiaoguandetail", new object[]
            {
                this.daGuanInfo.info,
                xiaoGuan,
                photoCB
            }, true, null);
        }
    }

    private void OnCloseBtnClick(GameObject sender)
    {
        base.ReturnBack(base.gameObject, null);
    }

    protected override void DoAfterEnable()
    {
        SingletonBehaviour<Shadow>.instance.BindBackgroundClickAction(new Action<GameObject>(this.OnCloseBtnClick));
    }

    protected override void DoEnable()
    {
        // It is paired with the Unsubscribe in DoDisable, so only an enabled window reacts to the
        // detail window's broadcast.
        MsgCenterT<int>.instance.Subscribe((int)UIEvents.PVE_StartFight, this.StartFightClick);
        SingletonBehaviour<AudioManager>.instance.PlayBg("music_main", true, 2f, 1f);
    }

    protected override void DoDisable()
    {
        MsgCenterT<int>.instance.Unsubscribe((int)UIEvents.PVE_StartFight, this.StartFightClick);
    }

    private void StartFightClick(object obj)
    {
        this.DoStartFightClick((object[])obj);
    }

    private void DoStartFightClick(object[] obj)
    {
        StartHengSaoReq pvePB = new StartHengSaoReq();
        pvePB.daGuanId = this.currentXiaoGuan.daguanId;
        pvePB.xiaoGuanId = this.currentXiaoGuan.id;
        // obj[0] must be the wuJiangs list; the detail window broadcasts either its formation's
        // wuJiangs or the array handed to OnFormationFight.
        pvePB.wuJiangs = (List<string>)obj[0];
        // The battle transition runs only after this window has returned. battleUIManager.star is
        // reset to 0 first, and the request and true are passed to "ui_win_BattleTemp".
        base.ReturnBack(base.gameObject, delegate
        {
            battleUIManager.star = 0;
            this.TransTo(SingletonBehaviour<UIController>.instance.uiManager.gameObject, "ui_win_BattleTemp", new object[]
            {
                pvePB,
                true
            }, true, null);
        });
    }
}
