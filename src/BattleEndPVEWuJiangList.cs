/*
 * Lists BattleEndWuJiang entries in the PVE battle-end layout, built from the pvewujiangContent
 * prefab with a BattleEndPVEWujiangProp on each row. playFx and stopFx walk every item, cast it to
 * a GameObject, and start or stop the kill animation on each row that has the component.
 */
using UnityEngine;
using System;

public sealed class BattleEndPVEWuJiangList : ListBase<BattleEndWuJiang>
{
    protected override string PrefabName { get { return "ui_win_battleend_pvewujiangContent"; } }
    protected override Type ItemType { get { return typeof(BattleEndPVEWujiangProp); } }

    public void playFx()
    {
        for (int i = 0; i < items.Count; i++)
        {
            GameObject item = items[i] as GameObject;
                BattleEndPVEWujiangProp prop = item.GetComponent<BattleEndPVEWujiangProp>();
                if(prop!=null)
                prop.PlayFx();
        }
    }

    public void stopFx()
    {
        for (int i = 0; i < items.Count; i++)
        {
            GameObject item = items[i] as GameObject;
            BattleEndPVEWujiangProp prop = item.GetComponent<BattleEndPVEWujiangProp>();
            if (prop != null)
            prop.StopFx();
        }
    }
}
