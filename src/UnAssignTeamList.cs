/*
 * Declares the prefab and entry type that a list of unassigned team formations uses.
 */
using System;
using UnityEngine;

/// <summary>
/// 未安排军团武将列表
/// </summary>
internal sealed class UnAssignTeamList : ListBase<UnAssignTeamFormation>
{
    protected override string PrefabName
    {
        get { return "ui_item_wujiangTeamDetail"; }
    }

    protected override Type ItemType
    {
        get { return typeof(UnAssignteamItem); }
    }
}
