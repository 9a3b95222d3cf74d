/*
 * Sets up the base formation list for always-attack heroes: the item prefab, the item component
 * type, and padding with empty entries.
 */
using System;

public sealed class AlwaysAttackFormationWuJiangList : FormationBaseList<AlwaysAttackWuJiangEx>
{
    protected override string PrefabName { get { return "ui_item_alwaysattackformationwujiang"; } }
    /// <summary>
    /// Builds a placeholder entry. Its empty hero name makes AlwaysAttackFormationWuJiangItem hide
    /// its bar and cover. Its isLock value of true makes the formation manager skip it on select
    /// and sort it among locked entries.
    /// </summary>
    protected override FormationWuJiangExt<AlwaysAttackWuJiangEx> CreateEmptyItem()
    {
        WuJiangBase wuJiang = new WuJiangBase()
        {
            name = string.Empty
        };
        AlwaysAttackWuJiangEx ex = new AlwaysAttackWuJiangEx()
        {
            wuJiang = wuJiang
        };
        FormationWuJiangExt<AlwaysAttackWuJiangEx> wuJiangEx = new FormationWuJiangExt<AlwaysAttackWuJiangEx>()
        {
            wuJiangEx = ex,
            isLock = true
        };
        return wuJiangEx;
    }
    protected override bool AddEmptyIfNotFull { get { return true; } }
    protected override Type ItemType { get { return typeof(AlwaysAttackFormationWuJiangItem); } }
}
