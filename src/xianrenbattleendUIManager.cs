/*
 * Result screen for the mode. DoInitShow takes the BattleEndInfo and hurt records from its
 * parameters and reports win and hurt to the server. LoadValue then fills the panel from the
 * returned XianRenBattleEndResp through the base BattleEndManager plus the unit and drop lists.
 * The hurt and silver labels count up in separate coroutines.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public sealed class xianrenbattleendUIManager : BattleEndManager
{

    public BattleEndWuJiangList wujiangList;
    public UILabel hurt;
    public UILabel silver;
    public GameObject activityObj;
    public BattleEndItemList itemList;

    private XianRenBattleEndResp battleResp;

    protected override void InitOther()
    {
        base.InitOther();
        List<UILabel> lbs = this.GetComponent<UILabelContainer>().labels;
        List<GameObject> gos = this.GetComponent<GameObjectContainer>().pars;

        // Game object 1 hosts the unit list, 2 the activity marker and 3 the drop list; label 0
        // shows hurt and label 1 silver.
        this.wujiangList = gos[1].AddComponent<BattleEndWuJiangList>();
        this.hurt = lbs[0];
        this.silver = lbs[1];
        this.activityObj = gos[2];
        this.itemList = gos[3].AddComponent<BattleEndItemList>();
    }

    private void LoadValue(XianRenBattleEndResp battleResp, System.Action onFinished)
    {
        this.activityObj.SetActive(SingletonBehaviour<HttpWrapper>.instance.ShowXianRenActivity);

        // The result data is built from the formation inside the returned xianRenResp, so that
        // nested message must be present.
        this.battleEndRespInfo = GetBattleEndResp(true, battleResp.xianRenResp.formation.wuJiangs);
        this.LoadBattleEndValue(this.battleEndRespInfo, onFinished);

        this.wujiangList.UpdateList(this.battleEndRespInfo.wuJiangs, 0);
        this.wujiangList.Reposition();
        if(battleResp.success)
        {
            PlayYanHuaFx();
        }

        this.itemList.UpdateList(battleResp.items, 0);
        this.itemList.Reposition();

        StartCoroutine(AddCount(this.hurt, battleResp.totalHurt));
        StartCoroutine(AddCount(this.silver, battleResp.addSilver));
    }

    protected override void DoInitShow(object[] pars, Action onFinished)
    {
        this.info = (BattleEndInfo)pars[0];
        this.hurtRecords = (List<HurtRecord>)pars[1];

        bool isWinned = false;
        int hurt = 0;
        // Only the first enemy decides the report. If it is dead the fight counts as won and hurt
        // stays 0; otherwise its bloodLoss is cast to int and sent as hurt with the win flag
        // false.
        if (!this.info.enemyInfo[0].alive)
        {
            isWinned = true;
        }
        else
        {
            hurt = (int)this.info.enemyInfo[0].bloodLoss;
        }

        SingletonBehaviour<HttpWrapper>.instance.XianRenBattleEnd(
            isWinned, hurt,
            (resp)
            =>
            {
                this.battleResp = resp;
                LoadValue(this.battleResp, onFinished);
            },
            null
        );
    }
}
