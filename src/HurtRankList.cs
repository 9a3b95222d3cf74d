/*
 * Ranking list that builds each row from the ui_item_hurtrank prefab as a HurtRankItem.
 */
using System;
using UnityEngine;

public sealed class HurtRankList : ListBase<RankPlayerInfo>
{
    protected override string PrefabName
    {
        get { return "ui_item_hurtrank"; }
    }

    protected override Type ItemType
    {
        get { return typeof(HurtRankItem); }
    }
}
