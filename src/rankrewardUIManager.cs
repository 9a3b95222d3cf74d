/*
 * Window listing reward bands from a CheckRewardResp. DoInitShow reads the response and the
 * optional hint and label keys from its parameters, then caches the row prefab. Only after caching
 * finishes does it call LoadValue, which finds the band holding myRank and passes the records,
 * rank and keys to the RankRewardList.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public sealed class rankrewardUIManager : UIManager
{
    public RankRewardList rewardList;

    CheckRewardResp rewardResp;
    string rankHint = string.Empty, rankLabel = string.Empty;

    protected override void InitOther()
    {
        ShowWindowAni = true;
        BackWindowAni = true;
        ShowShadow = true;
        var pars = GetComponent<GameObjectContainer>().pars;

        rewardList = pars[0].AddComponent<RankRewardList>();
    }

    void LoadValue(CheckRewardResp rewardResp)
    {
        // index stays 0 if no band contains myRank. For example, myRank 7 with bands 1..1, 2..2,
        // 3..3 and 4..10 gives index 3.
        int index = 0;
        for (int i = 0; i < rewardResp.records.Count; ++i)
        {
            var record = rewardResp.records[i];
            if (rewardResp.myRank >= record.minRank && rewardResp.myRank <= record.maxRank)
            {
                index = i;
                break;
            }
        }

        rewardList.CurrentBank = rewardResp.myRank;
        rewardList.RankHint = rankHint;
        rewardList.RankLabel = rankLabel;
        rewardList.UpdateList(rewardResp.records, index);
    }

    protected override void DoInitShow(object[] pars, Action onFinished)
    {
        this.rewardResp = pars[0] as CheckRewardResp;
        // pars[1] and pars[2] are optional. When absent, the fields keep their earlier values,
        // which start empty.
        if (pars.Length > 1)
        {
            rankHint = (string)pars[1];
        }

        if (pars.Length > 2)
        {
            rankLabel = (string)pars[2];
        }

        var list = new List<string>();
        AddAsset(list, "ui_item_rankreward");

        SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, () =>
            {
                LoadValue(rewardResp);
                if (onFinished != null)
                    onFinished();
            }, list.ToArray());

    }
    protected override void DoShowUI()
    {
        base.DoShowUI();
        // Repositions the list after the base show.
        rewardList.Reposition();
    }

    void OnCloseBtnClick(GameObject sender)
    {
        ReturnBack(sender);
    }

    protected override string groupName
    {
        get
        {
            return "RankReward";
        }
    }

    protected override void DoAfterEnable()
    {
        Shadow.instance.BindBackgroundClickAction(OnCloseBtnClick);
    }
}
