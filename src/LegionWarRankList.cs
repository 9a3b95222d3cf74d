/*
 * Lists legion war rank entries, and BindValue copies myLegionID onto each row's legionWarRankItem
 * component before calling the base binding.
 */
using UnityEngine;
using System;

public sealed class LegionWarRankList : ListBase<LegionWarRankItem>
{
    protected override string PrefabName { get { return "ui_item_legionWarRank"; } }
    protected override Type ItemType { get { return typeof(legionWarRankItem); } }

    private int id;

    public int myLegionID
    {
        get { return id; }
        set { id = value; }
    }

    protected override void BindValue(LegionWarRankItem val, GameObject obj)
    {
        // The prefab must carry this component, or the assignment below has nothing to set.
        var script = obj.GetComponent<legionWarRankItem>();
        script.myLegionID = id;
        base.BindValue(val, obj);
    }
}
