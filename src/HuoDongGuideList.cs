/*
 * List of HuoDongGuideItem rows built from the 'ui_item_huodongguide' prefab, the asset
 * huodongguideUIManager caches before filling it.
 */
using UnityEngine;
using System;



/// <summary> 玩法指引list </summary>
public sealed class HuoDongGuideList : ListBase<HuoDongGuideItem>
{
    protected override string PrefabName
    {
        get
        {
            return "ui_item_huodongguide";
        }
    }

    protected override Type ItemType
    {
        get
        {
            return typeof(HuoDongGuideItemProp);
        }
    }
}
