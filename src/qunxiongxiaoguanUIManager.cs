/*
 * Window showing the xiaoguan entries of the QunXiongDaGuanAll passed in when shown. DoInitShow
 * stores that object, and LoadValue fills the title, a leave/total count label and one prop per
 * entry. Clicking an entry records it, and if the player's level allows, opens a detail window
 * with LoadValue as its close action. While enabled, the window listens for the PVE start-fight
 * event. On that event it builds a StartQunXiongReq from the recorded entry and the event's list,
 * then closes and transfers to the battle window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public sealed class qunxiongxiaoguanUIManager : UIManager
{
    public UILabel title;
    public UILabel count;
    public List<QunXiongXiaoGuanProp> xiaoGuanProps;

    QunXiongDaGuanAll daGuanInfo;
    QunXiongXiaoGuanInfo currentXiaoGuan;

    /// <summary>
    /// Six props are added to pars 0 to 5, which caps how many entries can be shown.
    /// </summary>
    protected override void InitOther()
    {
        ShowWindowAni = true;
        BackWindowAni = true;
        ShowShadow = true;
        var labels = GetComponent<UILabelContainer>().labels;
        var pars = GetComponent<GameObjectContainer>().pars;

        title = labels[0];
        count = labels[2];

        xiaoGuanProps = new List<QunXiongXiaoGuanProp>();
        xiaoGuanProps.Add(pars[0].AddComponent<QunXiongXiaoGuanProp>());
        xiaoGuanProps.Add(pars[1].AddComponent<QunXiongXiaoGuanProp>());
        xiaoGuanProps.Add(pars[2].AddComponent<QunXiongXiaoGuanProp>());
        xiaoGuanProps.Add(pars[3].AddComponent<QunXiongXiaoGuanProp>());
        xiaoGuanProps.Add(pars[4].AddComponent<QunXiongXiaoGuanProp>());
        xiaoGuanProps.Add(pars[5].AddComponent<QunXiongXiaoGuanProp>());
    }

    protected override void DoInitShow(object[] pars, Action onFinished)
    {
		// Cleared on each show, so a selection from an earlier show cannot feed a fight request.
		currentXiaoGuan = null;

        daGuanInfo = (QunXiongDaGuanAll)pars[0];

        LoadValue();

        if (onFinished != null)
            onFinished();
	}

    void LoadValue()
    {
        IResTable tbl = ResTableContainer.jgv("qunxiong");

        title.text = tbl.Get(QunXiongTbl.GetDaGuanKey(daGuanInfo.info.id), "title");
        count.text = string.Format(Localization.instance.Get("leavecountformat"), daGuanInfo.info.leaveCount, daGuanInfo.info.totalCount);

        // Props past the entry count are hidden. For example, 4 entries activate props 0 to 3 and
        // hide props 4 and 5.
        for (int i = 0; i < xiaoGuanProps.Count; ++i)
        {
            if (i < daGuanInfo.xiaoguans.Count)
            {
                xiaoGuanProps[i].gameObject.SetActive(true);
                xiaoGuanProps[i].BindValue(daGuanInfo.xiaoguans[i], OnXiaoGuanClick);
            }
            else
            {
                xiaoGuanProps[i].gameObject.SetActive(false);
            }
        }
    }

    void OnXiaoGuanClick(QunXiongXiaoGuanInfo xiaoGuan)
    {
        // Recorded even when the level check below fails.
        currentXiaoGuan = xiaoGuan;
        PlayerInfo pi = HttpWrapper.instance.PlayerInfo;
        if (pi.Level >= xiaoGuan.unlockLevel)
        {
            // The detail window receives daGuanInfo.info, the entry and LoadValue as its
            // parameters.
            Action onClose = LoadValue;
            ShowWindow(gameObject, "ui_win_qunxiongxiaoguandetail", new object[] { daGuanInfo.info, xiaoGuan, onClose });
        }
    }

    void OnCloseBtnClick(GameObject sender)
    {
        ReturnBack(gameObject);
    }

    protected override string groupName
    {
        get
        {
            return "QunXiongXiaoGuan";
        }
    }

    protected override void DoAfterEnable()
    {
        Shadow.instance.BindBackgroundClickAction(OnCloseBtnClick);
    }

    protected override void DoEnable()
    {
        // Subscribed in DoEnable and removed in DoDisable, so StartFightClick only runs while this
        // window is enabled.
        MsgCenterT<int>.instance.Subscribe(cmd: (int)UIEvents.PVE_StartFight, action: StartFightClick);
        AudioManager.instance.PlayBg("music_main", true, 2, 1);
    }

    protected override void DoDisable()
    {
        MsgCenterT<int>.instance.Unsubscribe(cmd: (int)UIEvents.PVE_StartFight, action: StartFightClick);
    }

    void StartFightClick(object obj)
    {
        DoStartFightClick((object[])obj);
    }

    /// <summary>
    /// currentXiaoGuan must already be set by a click, and obj[0] must be a List&lt;string&gt;.
    /// </summary>
    void DoStartFightClick(object[] obj)
    {
        var qunXiongReq = new StartQunXiongReq();
        qunXiongReq.daGuanId = currentXiaoGuan.daguanId;
		qunXiongReq.xiaoGuanId = currentXiaoGuan.id;
        qunXiongReq.wuJiangs = (List<string>)obj[0];

        // The battle transition runs in ReturnBack's callback, passing the request and true.
        battleUIManager.star = 0;
        ReturnBack(gameObject, () =>
            {
                TransTo(UIController.instance.uiManager.gameObject, "ui_win_BattleTemp", new object[] { qunXiongReq, true });
            });
    }
}
