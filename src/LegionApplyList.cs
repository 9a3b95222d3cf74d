/*
 * Item and list pair for legion applications. LegionApplyItem takes its widgets and two click
 * wrappers by container index, then fills the icon, nickname and formatted level from an
 * ApplyRecord. LegionApplyList supplies the prefab name and this item type to ListBase.
 */
using System;
using UnityEngine;
using LocalUtils;

public sealed class LegionApplyItem : ListItemBase<ApplyRecord>
{
    private UISprite icon;
    private UILabel nickName;
    private UILabel level;
    
    private void Awake()
    {
        var sprites = GetComponent<UISpriteContainer>().sprites;
        icon = sprites[0];

        var labels = GetComponent<UILabelContainer>().labels;
        nickName = labels[0];
        level = labels[1];
        
        var onClickWrappers = GetComponent<OnClickContainer>().onClickWrappers;
        // Wrapper order matters: index 0 becomes the detail click and index 1 the button click.
        onDetailClick = onClickWrappers[0];
        onBtnClick = onClickWrappers[1];
    }
    
    protected override void DoBindValue(ApplyRecord val)
    {
        AtlasHelper.BindDropSprite(icon, val.headTexture, false);
        nickName.text = val.nickName;
        level.text = StarHelper.LevelFormat(val.level);
    }
}

public sealed class LegionApplyList : ListBase<ApplyRecord>
{
    protected override string PrefabName
    {
        get
        {
            return "ui_item_legionapply";
        }
    }

    protected override Type ItemType
    {
        get
        {
            return typeof(LegionApplyItem);
        }
    }
}
