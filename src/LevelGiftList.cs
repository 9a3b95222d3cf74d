/*
 * Tells ListBase which prefab and item type to use for LevelGiftItem rows.
 */
using System;
using UnityEngine;

public sealed class LevelGiftList : ListBase<LevelGiftItem>
{
    protected override string PrefabName { get { return "ui_item_levelgift"; } }
    protected override Type ItemType { get { return typeof (LevelGiftItemProp); } }
}
