/*
 * Checked list of DropSourceItem values whose rows use the ui_item_dropguide prefab as
 * dropGuideItem components.
 */
using System;
using UnityEngine;

public sealed class DropGuideList : CheckedListBase< DropSourceItem >
{
    protected override string PrefabName
    {
        get { return UIPage.ui_item_dropguide.ToString(); }
    }

    protected override Type ItemType
    {
        get { return typeof(dropGuideItem); }
    }
}
