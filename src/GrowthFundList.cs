/*
 * A list of growth-fund level rows built from the "ui_item_growthfund" prefab and shown as
 * GrowthFundProp.
 */
using UnityEngine;

public sealed class GrowthFundList : ListBase<GrowthFundLevelItem>
{
    protected override string PrefabName
    {
        get
        {
            return "ui_item_growthfund";
        }
    }

    protected override System.Type ItemType
    {
        get
        {
            return typeof(GrowthFundProp);
        }
    }
    #region method
    /// <summary>
    /// Calls showFx on each row that has a GrowthFundProp.
    /// </summary>
    public void playFx()
    {
        for (int i = 0; i < items.Count; i++)
        {
            GameObject item = items[i];
            GrowthFundProp prop = item.GetComponent<GrowthFundProp>();
            if (prop != null)
            {
                prop.showFx();
            }
        }
    }
    #endregion
}
