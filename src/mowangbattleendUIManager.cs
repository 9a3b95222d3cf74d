/*
 * Shows the result screen after a MoWang fight: it reports the fight's damage to the server, and
 * the reply fills the shared battle-end view, the unit list and a counting damage label. InitOther
 * must wire the list and label before any reply arrives.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public sealed class mowangbattleendUIManager : BattleEndManager
{
    public BattleEndWuJiangList wujiangList;
    public UILabel hurt;

    private MoWangBattleEndResp battleResp;

    protected override void InitOther()
    {
        base.InitOther();

        List<UILabel> labels = this.GetComponent<UILabelContainer>().labels;
        List<GameObject> pars = this.GetComponent<GameObjectContainer>().pars;

        // Requires at least two entries in pars and one in labels.
        wujiangList = pars[1].AddComponent<BattleEndWuJiangList>();
        hurt = labels[0];
    }

    void LoadValue(MoWangBattleEndResp battleResp, Action onFinished)
    {
        battleEndRespInfo = GetBattleEndResp(true, battleResp.moWangResp.formation.wuJiangs);
        LoadBattleEndValue(battleEndRespInfo, onFinished);
        wujiangList.UpdateList(battleEndRespInfo.wuJiangs, 0);
        wujiangList.Reposition();

        if (battleResp.success)
        {
            PlayYanHuaFx();
        }
        StartCoroutine(AddCount(hurt, battleResp.totalHurt));
    }

    protected override void DoInitShow(object[] pars, Action onFinished)
    {
        info = (BattleEndInfo)pars[0];
        hurtRecords = (List<HurtRecord>)pars[1];
        // Only the first enemy's blood loss is reported, and the int cast drops any fractional
        // part.
        int hurt = (int)info.enemyInfo[0].bloodLoss;

        SingletonBehaviour<HttpWrapper>.instance.MoWangBattleEnd(hurt,
            (MoWangBattleEndResp resp) =>
            {
                battleResp = resp;
                LoadValue(battleResp, onFinished);

            }, null);
    }
}
