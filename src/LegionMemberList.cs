/*
 * Lists legion members using the ui_item_legionmember row prefab, and forwards a click on a row's
 * packet button to the OnPacketClick callback along with that row's bound member.
 */
using System;
using UnityEngine;
using Utils = LocalUtils.Utils;

public sealed class LegionMemberList : ListBase<LegionMember>
{
    private Action<LegionMember> onPacketEvent;

    protected override string PrefabName { get { return "ui_item_legionmember"; } }
    protected override Type ItemType { get { return typeof(LegionMemberItem); } }

    public Action<LegionMember> OnPacketClick
    {
        get { return onPacketEvent; }
        set { onPacketEvent = value; }
    }

    private void DoOnPacketClick(LegionMemberItem script)
    {
        if (onPacketEvent != null)
            onPacketEvent(script.Value);
    }

    /// <summary>
    /// The clicked object sits inside the row, so the row component is found by searching its
    /// parents.
    /// </summary>
    private void OnPacketClickEvent(GameObject sender)
    {
        var script = Utils.FindInParents<LegionMemberItem>(sender);
        DoOnPacketClick(script);
    }

    protected override void BindValue(LegionMember val, GameObject obj)
    {
        var script = obj.GetComponent<LegionMemberItem>();
        // A row with no packet click wrapper gets no handler.
        if (script.onPacket != null)
            script.onPacket.onClick = OnPacketClickEvent;
        base.BindValue(val, obj);
    }

    public void ShowRedPacket()
    {
        // Restarts the packet animation on every row that has a LegionMemberItem.
        foreach (GameObject go in items)
        {
            var script = go.GetComponent<LegionMemberItem>();
            if (script != null)
                script.ShowRedPacket();
        }
    }
}
