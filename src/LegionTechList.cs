/*
 * Lists legion techs and copies its LegionLevel onto each row before calling the base binding.
 */
using System;
using UnityEngine;

public sealed class LegionTechList : CheckedListBase<LegionTech>
{
    public int LegionLevel { get; set; }

    protected override string PrefabName { get { return "ui_item_legiontech"; } }
    protected override Type ItemType { get { return typeof(LegionTechItem); } }

    protected override void BindValue(LegionTech val, GameObject obj)
    {
        var script = obj.GetComponent<LegionTechItem>();
        script.LegionLevel = LegionLevel;

        base.BindValue(val, obj);
    }
}
