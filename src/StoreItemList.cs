/*
 * Store grid list. Cells are built from the "ui_item_store" prefab with StoreItemProp, empty
 * entries pad a list that is not full, and playFx replays the fight-soul effect on every cell that
 * has a StoreItemProp.
 */
using UnityEngine;

public sealed class StoreItemList : ListBase<StoreItem>
{
    protected override string PrefabName { get { return "ui_item_store"; } }
    protected override System.Type ItemType { get { return typeof(StoreItemProp); } }
    protected override bool AddEmptyIfNotFull { get { return true; } }

    public void playFx()
    {
        for (int i = 0; i < items.Count; i++)
        {
            GameObject obj = items[i];
            StoreItemProp prop = obj.GetComponent<StoreItemProp>();
            if (prop != null)
            {
                prop.playFx();
            }
        }
    }
}
