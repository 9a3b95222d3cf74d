/*
 * Scroll list of login-gift days. Each LoginGiftItem is built from the "ui_item_logingift" prefab
 * with a LoginGiftItemProp component, and all click handling comes from ListBase.
 */
using System;
using UnityEngine;
using Pathfinding.Serialization.JsonFx;
using ProtoBuf;
public sealed class LoginGiftList : ListBase<LoginGiftItem>
{
    protected override string PrefabName
    {
        get { return "ui_item_logingift"; }
    }

    protected override Type ItemType
    {
        get { return typeof(LoginGiftItemProp); }
    }
}
