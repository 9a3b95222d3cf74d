/*
 * Gives ListBase the row prefab name and the row component type; rows of this list use
 * HurtRankItem.
 */
using System;

/// <summary>
/// 积分榜: 每行显示名次, 玩家名和积分 (ui_item_pointrank).
/// </summary>
public sealed class PointRankList : ListBase<RankPlayerInfo>
{
    protected override string PrefabName
    {
        get { return "ui_item_pointrank"; }
    }

    protected override Type ItemType
    {
        get { return typeof(HurtRankItem); }
    }
}
