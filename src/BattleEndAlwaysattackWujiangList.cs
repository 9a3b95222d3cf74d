/*
 * Battle-end list that builds one BattleEndAlwaysAttackWuJiangProp item per always-attack hero
 * from its prefab; playFx then starts the kill animation on each item.
 */
using System;
using UnityEngine;
public sealed class BattleEndAlwaysattackWuJiangList : ListBase<AlwaysAttackWuJiang>
{
    protected override string PrefabName
    {
        get { return "ui_win_battleend_alwaysattackwujiang"; }
    }

    protected override Type ItemType
    {
        get { return typeof(BattleEndAlwaysAttackWuJiangProp); }
    }

    public void playFx()
    {
        // Items without the prop component are skipped.
        for(int i=0;i<items.Count;i++)
        {
            GameObject obj = items[i];
            BattleEndAlwaysAttackWuJiangProp range= obj.GetComponent<BattleEndAlwaysAttackWuJiangProp>();
            if (range != null)
            {
                range.PlayFx();
            }
        }
    }
}
