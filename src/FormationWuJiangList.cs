/*
 * Configures the base formation list for FormationWuJiangEx data, giving it the prefab name, the
 * item type and a way to build placeholder entries.
 */
using UnityEngine;
using System;

public sealed class FormationWuJiangList : FormationBaseList<FormationWuJiangEx>
{
    protected override string PrefabName
    {
        get
        {
            return "ui_item_formationwujiang";
        }
    }

    /// <summary>
    /// The placeholder has a general whose name is an empty string, and it is marked isLock = true.
    /// </summary>
    protected override FormationWuJiangExt<FormationWuJiangEx> CreateEmptyItem()
    {
        WuJiangBase wuJiang = new WuJiangBase() { name = string.Empty };
        FormationWuJiangEx wujiangEx = new FormationWuJiangEx() { wuJiang = wuJiang };
        FormationWuJiangExt<FormationWuJiangEx> emptyItem = new FormationWuJiangExt<FormationWuJiangEx>() { wuJiangEx = wujiangEx, isLock = true};
        return emptyItem;
    }

    protected override bool AddEmptyIfNotFull
    {
        get
        {
            return true;
        }
    }

    protected override Type ItemType
    {
        get
        {
            return typeof(FormationWuJiangItem);
        }
    }
}
