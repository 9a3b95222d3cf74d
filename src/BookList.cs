/*
 * Lists BookTech entries as ui_item_booktech items of type BookTechItem and keeps one checked
 * value. A detail click on a checkable item checks it, unchecks the others and reports the value
 * through OnDetailClick.
 */
using System;
using UnityEngine;

public sealed class BookList : CheckedListBase<BookTech>
{
    protected override string PrefabName
    {
        get { return "ui_item_booktech"; }
    }

    protected override Type ItemType
    {
        get { return typeof(BookTechItem); }
    }

    protected override void DoOnDetailClick(ListItemBase<BookTech> script)
    {
        if (script is CheckedItemBase<BookTech>)
        {
            var item = (CheckedItemBase<BookTech>)script;
            SetChecked(item.Value);
        }
    }

    protected override void SetChecked(BookTech val)
    {
        // Every item whose Value equals val is checked, so items with equal values would all
        // appear checked.
        for (int i = 0; i < Items.Length; i++)
        {
            var item = LocalUtils.Utils.FindInParents<CheckedItemBase<BookTech>>(Items[i]);
            if (item.Value.Equals(val))
                item.Checked = true;
            else
                item.Checked = false;
        }
        checkedValue = val;

        // The callback fires only when it is set and the value is not null; checking null still
        // unchecks every item.
        if (null != OnDetailClick && null != checkedValue)
            OnDetailClick(checkedValue);
    }
}
