/*
 * Item and list pair for legion flag choices. Each LegionFlagItem shows the sprite named by
 * LegionFlag.name, and LegionFlagList supplies the "ui_item_chooseFlag" prefab and this item type
 * to ListBase.
 */
using System;
using UnityEngine;
using LocalUtils;

public sealed class LegionFlagItem : ListItemBase<LegionFlag>
{
    private UISprite icon;

    private void Awake()
    {
        var sprites = GetComponent<UISpriteContainer>().sprites;
        icon = sprites[0];

        var onClickWrappers = GetComponent<OnClickContainer>().onClickWrappers;
        onDetailClick = onClickWrappers[0];
    }
    
    protected override void DoBindValue(LegionFlag val)
    {
        icon.spriteName = val.name;
    }
}

public sealed class LegionFlagList : ListBase<LegionFlag>
{
    protected override string PrefabName
    {
        get
        {
            return "ui_item_chooseFlag";
        }
    }

    protected override Type ItemType
    {
        get
        {
            return typeof(LegionFlagItem);
        }
    }
}
