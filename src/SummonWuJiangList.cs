/*
 * Gives the checked-list base the prefab name and SummonWuJiangItem component used for summon
 * entries.
 */
using System;
using UnityEngine;

public sealed class SummonWuJiangList : CheckedListBase<WuJiangBase>
{
    protected override string PrefabName
    {
        get { return "ui_item_summonwujiang"; }
    }

    protected override Type ItemType
    {
        get { return typeof(SummonWuJiangItem); }
    }
}
