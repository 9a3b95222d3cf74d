/*
 * Adds selection to ScrollList: each bound item's SelectItemBase gets click handlers, and checked
 * values are kept by value in checkedValue, so checks survive recycling. Single-select mode
 * applies when isMultiply is false or maxCount is 1; otherwise up to maxCount values may be
 * checked, and maxCount <= 0 means no limit. Because InitUpdateList clears the selection, every
 * rebuild, including those from Add and Remove, starts with nothing checked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public sealed class SelectListBase<T> : ScrollList<T> {

    private Action<T> onItemClick;

    private Action<T> onCheckClick;

    /// <summary>
    /// False once the multi-select limit is reached, which disables the unchecked items.
    /// </summary>
    protected bool enableChecked;

    /// <summary>
    /// Checked data values, compared with Equals.
    /// </summary>
    protected List<T> checkedValue = new List<T>();

    private bool isMultiply;

    private int maxCount;

    public bool EnableChecked {
        get {
            return enableChecked;
        }
    }

    public bool IsMultiply {
        get {
            return isMultiply;
        }
        set {
            isMultiply = value;
        }
    }

    public int MaxCount
    {
        get
        {
            return maxCount;
        }
        set
        {
            maxCount = value;
        }
    }

    public T[] CheckedValue {
        get {
            return checkedValue.ToArray();
        }
    }

    /// <summary>
    /// Checks val from code. Single mode replaces the selection and re-marks every pooled item;
    /// multi mode marks the first matching pooled item, adds val and refreshes enabled states, or
    /// logs an error at the limit. Values outside the pool get marked when BindValue later meets
    /// them.
    /// </summary>
    public void SetChecked(T val) {
        if (!isMultiply || maxCount == 1)
        {
            checkedValue.Clear();
            checkedValue.Add(val);
            
            for (int i = 0; i < Items.Length; i++)
            {
                var itemScript = LocalUtils.Utils.FindInParents<SelectItemBase<T>>(Items[i]);
                if (!IsCheckedValue(itemScript.Value))
                {
                    itemScript.Checked = false;
                }
                else
                {
                    itemScript.Checked = true;
                }
            }
        }
        else {
            if (checkedValue.Count < maxCount || maxCount <= 0)
            {
                for (int i = 0; i < Items.Length; i++)
                {
                    var itemScript = LocalUtils.Utils.FindInParents<SelectItemBase<T>>(Items[i]);
                    if (itemScript.Value.Equals(val))
                    {
                        itemScript.Checked = true;
                        break;
                    }
                }
                checkedValue.Add(val);
                UpdateCheckStatus();
            }
            else {
                Debug.LogError("selectCount > maxCount");
            }
        }
        
    }

    protected void UpdateCheckStatus()
    {
        // Example: maxCount 3 with two checked values keeps this true; a third makes it false,
        // disabling every unchecked item while checked ones stay enabled so they can be unchecked.
        enableChecked = checkedValue.Count < maxCount || maxCount <= 0;
        for (int i = 0; i < Items.Length; i++)
        {
            var itemScript = LocalUtils.Utils.FindInParents<SelectItemBase<T>>(Items[i]);
            if (!IsCheckedValue(itemScript.Value))
            {
                itemScript.EnableChecked = enableChecked;
            }
            else
            {
                itemScript.EnableChecked = true;
            }
        }
    }

    protected bool IsCheckedValue(T val) {
        for (int i = 0; i < checkedValue.Count; i++)
        {
            if (checkedValue[i].Equals(val)) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Each rebuild starts with an empty selection and items enabled.
    /// </summary>
    protected override void InitUpdateList()
    {
        checkedValue.Clear();
        enableChecked = true;
    }

    public Action<T> OnItemClick {
        get {
            return onItemClick;
        }
        set {
            onItemClick = value;
        }
    }

    public Action<T> OnCheckClick {
        get {
            return onCheckClick;
        }
        set {
            onCheckClick = value;
        }
    }

    protected void DoOnClick(SelectItemBase<T> script) {
        if (onItemClick != null) {
            onItemClick(script.Value);
        }
    }

    void OnClick(GameObject sender) {
        var script = LocalUtils.Utils.FindInParents<SelectItemBase<T>>(sender);
        DoOnClick(script);
    }

    /// <summary>
    /// Toggles the clicked item. Single mode unchecks every other pooled item and keeps at most
    /// this value. Multi mode adds the value only below the limit, so a click at the limit does
    /// nothing and fires no callback; unchecking removes the first equal value. onCheckClick gets
    /// the value on both check and uncheck.
    /// </summary>
    protected void DoOnCheck(SelectItemBase<T> script)
    {
        var isCheck = !script.Checked;
        var sender = script.gameObject;
        if (!isMultiply || maxCount == 1)
        {
            script.Checked = isCheck;
            for (int i = 0; i < Items.Length; i++)
            {
                if (sender != Items[i])
                {
                    var itemScript = LocalUtils.Utils.FindInParents<SelectItemBase<T>>(Items[i]);
                    itemScript.Checked = false;
                }
            }
            checkedValue.Clear();
            if (isCheck)
            {
                checkedValue.Add(script.Value);
            }
            if (onCheckClick != null)
            {
                onCheckClick(script.Value);
            }
        }
        else {

            if (isCheck)
            {
                if (checkedValue.Count < maxCount || maxCount <= 0)
                {
                    script.Checked = isCheck;
                    checkedValue.Add(script.Value);
                    if (onCheckClick != null)
                    {
                        onCheckClick(script.Value);
                    }
                    UpdateCheckStatus();
                }
            }
            if (!isCheck)
            {
                script.Checked = isCheck;
                checkedValue.Remove(script.Value);
                if (onCheckClick != null)
                {
                    onCheckClick(script.Value);
                }
                UpdateCheckStatus();
            }
        } 
    }

    void OnChecked(GameObject sender) {
        var script = LocalUtils.Utils.FindInParents<SelectItemBase<T>>(sender);
        DoOnCheck(script);
    }

    /// <summary>
    /// Runs on every bind, recycling included, so handlers are rewired and the check mark comes
    /// from checkedValue, not from the object's previous value.
    /// </summary>
    protected override void BindValue(T val, GameObject obj)
    {
        var script = obj.GetComponent<SelectItemBase<T>>();
        if (script.onChecked != null) {
            script.onChecked.onClick = OnChecked;
        }
        if (script.OnClick != null)
        {
            script.OnClick.onClick = OnClick;
        }
        script.Value = val;
        if (IsCheckedValue(val))
        {
            script.Checked = true;
            script.EnableChecked = true;
        }
        else
        {
            script.Checked = false;
            // Unchecked items stay enabled in single mode and while the multi-select limit is not
            // reached.
            script.EnableChecked = !isMultiply || maxCount == 1 || checkedValue.Count < maxCount || maxCount <= 0;
        }
    }
}
