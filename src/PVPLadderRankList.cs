/*
 * Ladder list that builds its rows from the ui_item_pvpladderrank prefab as PVPLadderRankItem
 * components.
 */
using System;

public sealed class PVPLadderRankList : ListBase<RankPlayerInfo>
{
    #region Properties

    protected override string PrefabName
    {
        get { return "ui_item_pvpladderrank"; }
    }

    protected override Type ItemType
    {
        get { return typeof(PVPLadderRankItem); }
    }

    #endregion
}
