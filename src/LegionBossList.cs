/*
 * Item and list pair for legion bosses. LegionBossItemProp binds the boss icon, head frame and
 * talent sprites plus its check object from containers. LegionBossList supplies the prefab name
 * and this item type to CheckedListBase.
 */
using System;
using UnityEngine;
using LocalUtils;

public sealed class LegionBossItemProp : CheckedItemBase<LegionBossItem>
{
    public UISprite icon;
    public UISprite headFrame;
    public UISprite talent;
    
    private void Awake()
    {
        var sprites = GetComponent<UISpriteContainer>().sprites;
        var gameObjects = GetComponent<GameObjectContainer>().pars;
        var onClickWrappers = GetComponent<OnClickContainer>().onClickWrappers;
        
        onDetailClick = onClickWrappers[0];

        checkObj = gameObjects[0];

        icon = sprites[0];
        headFrame = sprites[1];
        talent = sprites[2];
    }

    
    protected override void DoBindValue(LegionBossItem val)
    {
        // bossId and level are combined with + to form the key passed to
        // LegionBossTbl.getBreakLevel, whose result selects the head frame.
        var id_level = val.bossId + val.level;
        
        AtlasHelper.BindDropSprite(icon, val.bossId, true);
        StarHelper.BindHeadFrame(headFrame, LegionBossTbl.getBreakLevel(id_level), true);
        talent.spriteName = AssetHelper.TalentIcon(val.bossId);

    }
}

public sealed class LegionBossList : CheckedListBase<LegionBossItem>
{
    protected override string PrefabName
    {
        get
        {
            return "ui_item_legionboss";
        }
    }

    protected override Type ItemType
    {
        get
        {
            return typeof(LegionBossItemProp);
        }
    }
}
