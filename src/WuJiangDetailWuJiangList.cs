/*
 * Hero list whose checkable rows come from the ui_item_wujiangdetailwujiang prefab. playFx plays
 * the effect on the first checked row only, then stops; if no row is checked it does nothing.
 */
using System;

public sealed class WuJiangDetailWuJiangList : CheckedListBase<WuJiangBase>
{
    protected override string PrefabName
    {
        get { return "ui_item_wujiangdetailwujiang"; }
    }

    protected override Type ItemType
    {
        get { return typeof(WuJiangDetailWuJiangItem); }
    }

    public void playFx()
    {
        for (int i = 0; i < items.Count; ++i)
        {
            var go = items[i];
            var goItem = go.GetComponent<WuJiangDetailWuJiangItem>();

            if (goItem != null && goItem.Checked)
            {
                goItem.PlayFx();
                break;
            }
        }
    }
}
