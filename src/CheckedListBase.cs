/*
 * Extends ListBase with a single selected value, keeping every CheckedItemBase item's mark in step
 * with checkedValue. Setting CheckedValue first scrolls the value into view and then applies it.
 * Clicking an unchecked item selects it, and each new non-null selection raises OnDetailClick.
 * When the selected value is removed, the selection moves to a neighbouring entry.
 */
using UnityEngine;
using System;

public class CheckedListBase<T> : ListBase<T>
{
    protected T checkedValue = default(T);

    public T CheckedValue
    {
        get { return checkedValue; }
        set
        {
            DoBeforeChecked(value);
            SetChecked(value);
        }
    }

    private void DoBeforeChecked(T value)
    {
        // FindIndex returns 0 for a value that is not in the data, so an unknown value scrolls to
        // the first position.
        int index = FindIndex(value);
        if(!IsVisible(value))
        {
            UpdatePosition(index);
            Reposition();
        }
    }

    protected virtual void SetChecked(T val)
    {
        // Assigning the value that is already checked does nothing and raises no event; for a
        // value-type T the null test is always false, so only Equals decides.
        if(checkedValue == null || !checkedValue.Equals(val))
        {
            for(int i = 0; i < Items.Length; i++)
            {
                CheckedItemBase<T> script = LocalUtils.Utils.FindInParents<CheckedItemBase<T>>(Items[i]);
                if(script.Value.Equals(val))
                {
                    script.Checked = true;
                }
                else
                {
                    script.Checked = false;
                }
            }

            checkedValue = val;
            if(OnDetailClick != null && checkedValue != null)
            {
                OnDetailClick(checkedValue);
            }     
        }
    }

    protected override void DoOnDetailClick(ListItemBase<T> script)
    {
        if(script is CheckedItemBase<T>)
        {
            CheckedItemBase<T> item = (CheckedItemBase<T>)script;
            // Clicking an item that is already checked changes nothing.
            if(!item.Checked)
            {
                SetChecked(item.Value);
            }
        }
    }

    protected override void BindValue(T val, GameObject obj)
    {
        base.BindValue(val, obj);
        CheckedItemBase<T> item = obj.GetComponent<CheckedItemBase<T>>();
        // Rebinding an item restores its mark from checkedValue, so the mark survives items being
        // rebound.
        if(val.Equals(checkedValue))
        {
            item.Checked = true;
        }
        else
        {
            item.Checked = false;
        }
    }

    /// <summary>
    /// Runs while val is still in dataValues. The selection moves to the next entry, or to the
    /// previous one when val is last; for example, removing index 1 of 5 selects index 2. Only
    /// checkedValue changes: item marks are not updated and OnDetailClick is not raised.
    /// </summary>
    protected override void BeforeRemove(T val)
    {
        // A null reference-type selection means nothing is checked, so there is nothing to move.
        if(checkedValue != null && checkedValue.Equals(val))
        {
            int index = 0;
            for(int i = 0; i < dataValues.Length; i++)
            {
                if(dataValues[i].Equals(val))
                {
                    index = i;
                    break;
                }
            }
            // For example, removing index 4 of 5 selects index 3. Removing the only entry clears
            // the selection.
            if(index >= dataValues.Length - 1)
            {
                if(index > 0)
                {
                    index--;
                }
                else
                {
                    index = dataValues.Length;
                }
            }
            else
            {
                index++;
            }

            if(index < dataValues.Length)
            {
                checkedValue = dataValues[index];
            }
            else
            {
                checkedValue = default(T);
            }
        }
    }

    private int FindIndex(T val)
    {
        for(int i = 0; i < dataValues.Length; i++)
        {
            if(dataValues[i].Equals(val))
            {
                return i;
            }
        }
        return 0;
    }
}
