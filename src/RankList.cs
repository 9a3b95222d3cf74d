/*
 * List of ranked-player rows from the "ui_item_rankItem" prefab. BindValue copies ValStrFormat
 * onto each RankItem before the base binding runs, so the format is already set when the row fills
 * its value label.
 */
using System;
using UnityEngine;

public sealed class RankList : ListBase<RankPlayerInfo>
{
    string valStrFormat;
    public string ValStrFormat
    {
        get
        {
            return valStrFormat;
        }
        set
        {
            valStrFormat = value;
        }
    }

    protected override string PrefabName
    {
        get
        {
            return "ui_item_rankItem";
        }
    }

    protected override Type ItemType
    {
        get
        {
            return typeof(RankItem);
        }
    }

    protected override void BindValue(RankPlayerInfo val, GameObject obj)
    {
        RankItem rankItem = obj.GetComponent<RankItem>();
        rankItem.ValStrFormat = ValStrFormat;

        base.BindValue(val, obj);
    }
}
