/*
 * Configures a Fodder list to build its rows from the "ui_item_fodder" prefab, each driven by a
 * HorseFodderItem.
 */
using System;
using UnityEngine;

public sealed class HorseFodderList : ListBase<Fodder>
{
    protected override string PrefabName
    {
        get
        {
            return "ui_item_fodder";
        }
    }

    protected override Type ItemType
    {
        get
        {
            return typeof(HorseFodderItem);
        }
    }
}
