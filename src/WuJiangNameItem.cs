/*
 * List and item pair for WuJiangName values: the list instantiates the ui_item_wujiangname prefab
 * with a WuJiangNameItem, which wires its first click wrapper and shows the value's title in its
 * first label.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public sealed class WuJiangNameItem : ListItemBase<WuJiangName> {

    private void Awake(){
        List<UILabel> lbs = GetComponent<UILabelContainer>().labels;
        List<OnClickWrapper> ocs = GetComponent<OnClickContainer>().onClickWrappers;
        this.onDetailClick = ocs[0];
        this.title = lbs[0];
    }

    public UILabel title;

    protected override void DoBindValue(WuJiangName val)
    {
        this.title.text = val.title;
    }
}

public sealed class WuJiangNameList : ListBase<WuJiangName>
{
    protected override string PrefabName { get { return "ui_item_wujiangname"; } }
    protected override Type ItemType { get { return typeof(WuJiangNameItem); } }
}
