/*
 * List of reward-band rows from the "ui_item_rankreward" prefab. Before each base binding it
 * pushes the stored rank and the RankHint and RankLabel keys onto the RankRewardItem, so every row
 * sees the same values. Empty keys fall back to the item's own defaults.
 */
using System;
using UnityEngine;

public sealed class RankRewardList : ListBase<RewardRecord>
{
    int currentRank;

    string rankHint = string.Empty;
    public string RankLabel
    {
        get
        {
            return rankLabel;
        }
        set
        {
            rankLabel = value;
        }
    }
    public string RankHint
    {
        get
        {
            return rankHint;
        }
        set
        {
            rankHint = value;
        }
    }
    string rankLabel = string.Empty;

    /// <summary>
    /// The value stored through CurrentBank becomes each row's CurrentRank.
    /// </summary>
    public int CurrentBank
    {
        set
        {
            currentRank = value;
        }
        get
        {
            return currentRank;
        }
    }

    protected override string PrefabName
    {
        get
        {
            return "ui_item_rankreward";
        }
    }

    protected override Type ItemType
    {
        get
        {
            return typeof(RankRewardItem);
        }
    }

    protected override void BindValue(RewardRecord val, UnityEngine.GameObject obj)
    {
        RankRewardItem rewardItem = obj.GetComponent<RankRewardItem>();
        rewardItem.CurrentRank = currentRank;
        rewardItem.RankHint = rankHint;
        rewardItem.RankLabel = rankLabel;

        base.BindValue(val, obj);
    }
}
