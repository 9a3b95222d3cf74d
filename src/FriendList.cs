/*
 * Shows a list of friend rows built from the ui_item_friend prefab, using FriendItemProp as each
 * row. BindValue copies the list's delete mode into each row. It then points the row's click
 * wrappers at handlers that find the clicked row and pass its FriendRecord to the matching public
 * Action. Setting IsInDelete clears isSelected on every record and redraws all rows. Each Action
 * must be assigned before its button can be clicked, because the handlers call it directly.
 */
using System;
using LocalUtils;
using UnityEngine;

public sealed class FriendList : ListBase<FriendRecord>
{
    /// <summary>
    /// Each callback receives the FriendRecord of the row whose button was clicked.
    /// </summary>
    public Action<FriendRecord> onIconEvent;
    public Action<FriendRecord> onGainEvent;
    public Action<FriendRecord> onChatEvent;
    public Action<FriendRecord> onBattleEvent;
    public Action<FriendRecord> onSelectEvent;

    //是否处于删除状态下
    private bool isInDelete;

    #region Override properties
    protected override string PrefabName { get { return "ui_item_friend"; } }
    protected override Type ItemType { get { return typeof(FriendItemProp); } }
    #endregion
    /// <value>
    ///   <c>true</c> 删除状态；否则，非删除状态.
    /// </value>
    public bool IsInDelete
    {
        get { return isInDelete; }
        set
        {
            isInDelete = value;
            //按钮状态切换时，清除选中状态
            for (int i = 0; i < dataValues.Length; i++)
            {
                dataValues[i].isSelected = false;
            }
            // The records were changed in place, so the rows have to be redrawn to drop their
            // ticks.
            Refresh();
        }
    }
    /// <summary>
    /// Updates only the rows that currently exist in items. It copies the delete mode into each row
    /// first, then rebinds it.
    /// </summary>
    public void Refresh()
    {
        for (int i = 0; i < items.Count; i++)
        {
            var itemProp = items[i].GetComponent<FriendItemProp>();
            itemProp.isInDelete = isInDelete;
            itemProp.Refresh();
        }
    }

    #region Click Events

    private void OnChatClickEvent(GameObject sender)
    {
        // FindInParents climbs from the clicked widget up to its row, so buttons nested inside the
        // row still resolve to that row's record.
        var itemProp = sender.FindInParents<FriendItemProp>();
        onChatEvent(itemProp.Value);
    }
    private void OnBattleClickEvent(GameObject sender)
    {
        var itemProp = sender.FindInParents<FriendItemProp>();
        onBattleEvent(itemProp.Value);
    }
    private void OnGainClickEvent(GameObject sender)
    {
        var itemProp = sender.FindInParents<FriendItemProp>();
        onGainEvent(itemProp.Value);
    }
    private void OnIconClickEvent(GameObject sender)
    {
        var itemProp = sender.FindInParents<FriendItemProp>();
        onIconEvent(itemProp.Value);
    }
    private void OnSelectClickEvent(GameObject sender)
    {
        var itemProp = sender.FindInParents<FriendItemProp>();
        onSelectEvent(itemProp.Value);
    }
    protected override void BindValue(FriendRecord val, GameObject obj)
    {
        var itemProp = obj.GetComponent<FriendItemProp>();
        // The delete mode is copied before the base binding, so any drawing that binding triggers
        // uses the current mode.
        itemProp.isInDelete = isInDelete;
        base.BindValue(val, obj);
        // Plain assignment replaces any earlier handler, so a reused row that is bound again does
        // not collect duplicate callbacks.
        itemProp.onIconClick.onClick = OnIconClickEvent;
        itemProp.onGainClick.onClick = OnGainClickEvent;
        itemProp.onChatClick.onClick = OnChatClickEvent;
        itemProp.onBattleClick.onClick = OnBattleClickEvent;
        itemProp.onSelectClick.onClick = OnSelectClickEvent;
    }
    #endregion
}
