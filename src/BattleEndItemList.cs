/*
 * Battle-end list that builds one BattleEndItemProp item per dropped item from its prefab.
 */
using System;
using UnityEngine;
public sealed class BattleEndItemList : ListBase<BattleDropItem>
{
    protected override string PrefabName
    {
        get { return "ui_win_battleend_itemContent"; }
    }

    protected override Type ItemType
    {
        get { return typeof(BattleEndItemProp); }
    }
}
