/*
 * A fight soul grid with ListBase set to pad with empty items, which CreateEmptyItem builds.
 * playFx replays the main effect on every spawned item that has a FightSoulListItem.
 */
using UnityEngine;

using System;

public sealed class FightSoulList : ListBase<CheckedFightSoulItem>
{
	protected override CheckedFightSoulItem CreateEmptyItem()
	{
		return new CheckedFightSoulItem();
	}

    protected override bool AddEmptyIfNotFull
    {
        get
        {
            return true;
        }
    }

	protected override string PrefabName {
		get { return "ui_item_fightsoul"; }
	}

	protected override System.Type ItemType {
        get
        {
            return typeof(FightSoulListItem);
        }
    }

    /// <summary>
    /// Objects without a FightSoulListItem are skipped.
    /// </summary>
    public void playFx()
    {
        for (int i = 0; i < items.Count; i++)
        {
            var obj = items[i];
            var item = obj.GetComponent<FightSoulListItem>();
            if (item != null)
            {
                item.showFx();
            }

        }
    }
}
