/*
 * Lists BattleEndWuJiang entries from the wujiangContent prefab, one BattleEndWujiangProp per row.
 */
using UnityEngine;
using System;

public sealed class BattleEndWuJiangList : ListBase<BattleEndWuJiang>
{
    protected override string PrefabName { get { return "ui_win_battleend_wujiangContent"; } }
    protected override Type ItemType { get { return typeof(BattleEndWujiangProp); } }
}
