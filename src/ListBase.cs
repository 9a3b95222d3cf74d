/*
 * Generic scroll list that adds detail-click and button-click callbacks and an optional button
 * title to ScrollList. BindValue wires each item's click wrappers to this list's handlers, applies
 * the title, and sets the item's Value, which redraws the item. A click looks up the ListItemBase
 * in the sender's parents, asks the item whether it accepts the click, then calls an overridable
 * hook that forwards the item's value to the public callback.
 */
using System;
using UnityEngine;
using LocalUtils;

public class ListBase<T> : ScrollList<T>
{
    private Action<T> onDetailClick;
    public Action<T> OnDetailClick
    {
        get { return onDetailClick; }
        set { onDetailClick = value; }
    }

    private Action<T> onBtnClick;
    public Action<T> OnBtnClick
    {
        get { return onBtnClick; }
        set { onBtnClick = value; }
    }

    private string btnTitle;
    public string BtnTitle
    {
        get { return btnTitle; }
        set { btnTitle = value; }
    }

    /// <summary>
    /// Redraws every item in Items from its current value without replacing that value.
    /// </summary>
    public void Refresh()
    {
        for (int i = 0; i < Items.Length; i++)
        {
            var item = Utils.FindInParents<ListItemBase<T>>(Items[i]);
            item.Refresh();
        }
    }

    /// <summary>
    /// Rebinds only the first item whose value Equals val, then stops.
    /// </summary>
    public void UpdateValue(T val)
    {
        for (int i = 0; i < Items.Length; i++)
        {
            var item = Utils.FindInParents<ListItemBase<T>>(Items[i]);
            if (item.Value.Equals(val))
            {
                BindValue(val, Items[i]);
                break;
            }
        }
    }

    //如果需要定制详情，可以重载DoOnDetailClick方法来定制单项事件处理
    protected virtual void DoOnDetailClick(ListItemBase<T> script)
    {
        if (onDetailClick != null)
            onDetailClick(script.Value);
    }

    /// <summary>
    /// The search goes through the sender's parents, so the click wrapper may sit on a child of the
    /// item.
    /// </summary>
    private void OnDetailClickEvent(GameObject sender)
    {
        var script = Utils.FindInParents<ListItemBase<T>>(sender);
         
        if(script.CanClickDetail())
            DoOnDetailClick(script);
    }

    //如果需要定制按钮，可以重载DoOnBtnCheck方法来定制单项事件处理
    protected virtual void DoOnBtnCheck(ListItemBase<T> script)
    {
        if (onBtnClick != null)
            onBtnClick(script.Value);
    }

    private void OnBtnClickEvent(GameObject sender)
    {
        var script = Utils.FindInParents<ListItemBase<T>>(sender);
        if (script.CanClickBtn())
            DoOnBtnCheck(script);
    }

    /// <summary>
    /// Returns the first entry in items whose value Equals val, or null when there is none.
    /// </summary>
    private GameObject FindObjOfVal(T val)
    {
        for (int i = 0; i < items.Count; ++i)
        {
            var it = items[i].GetComponent<ListItemBase<T>>();
            if (it.Value.Equals(val))
                return items[i];
        }

        return null;
    }

    protected bool IsVisible(T val)
    {
        var obj = FindObjOfVal(val);
        if(obj == null)
            return false;

        return IsVisible(obj);
    }

    /// <summary>
    /// The title is applied only when non-empty, so an item otherwise keeps its current label.
    /// Value is set last because its setter triggers the item's DoBindValue.
    /// </summary>
    protected override void BindValue(T val, GameObject obj)
    {
        var script = obj.GetComponent<ListItemBase<T>>();
        if (script.onDetailClick != null)
            script.onDetailClick.onClick = OnDetailClickEvent;
        if (script.onBtnClick != null)
            script.onBtnClick.onClick = OnBtnClickEvent;
        if(!string.IsNullOrEmpty(btnTitle))
            script.BtnTitle = btnTitle;
        script.Value = val;
    }
}
