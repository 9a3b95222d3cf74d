/*
 * Configures a LegionWarFormation list shown with SetTeamItem and asks for empty placeholders,
 * each with pos -1, the value SetTeamItem renders as an empty slot.
 */
using System;

internal sealed class SetTeamList : ListBase<LegionWarFormation>
{
    protected override string PrefabName
    {
        get
        {
            return "ui_item_playerWujiangTeam";
        }
    }

    protected override Type ItemType
    {
        get
        {
            return typeof(SetTeamItem);
        }
    }

    protected override bool AddEmptyIfNotFull
    {
        get
        {
            return true;
        }
    }

    protected override LegionWarFormation CreateEmptyItem()
    {
        var formation = new LegionWarFormation();
        formation.pos = -1;
        return formation;
    }
}
