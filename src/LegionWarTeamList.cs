/*
 * Supplies the prefab name and item type that CheckedListBase uses to build LegionWarTeamItem
 * entries.
 */
using System;
using UnityEngine;

public sealed class LegionWarTeamList : CheckedListBase<LegionWarTeam>
{
    protected override string PrefabName { get { return "ui_item_legionwarteam"; } }
    protected override Type ItemType { get { return typeof (LegionWarTeamItem); } }
}
