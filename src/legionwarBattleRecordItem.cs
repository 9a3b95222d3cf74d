/*
 * Fills one row of the legion war battle record list from a fight record: both sides' names,
 * levels and head sprites, plus a win or loss icon. Awake takes the widgets from containers by
 * position, and DoBindValue writes the record into them.
 */
using UnityEngine;

public sealed class legionwarBattleRecordItem : ListItemBase<LegionWarFightRecord>
{
    void Awake()
    {
        var labels = GetComponent<UILabelContainer>().labels;
        var sprites = GetComponent<UISpriteContainer>().sprites;
        var onClicks = GetComponent<OnClickContainer>().onClickWrappers;

        friendNameLbl = labels[0];
        friendLevelLbl = labels[1];
        enemyNameLbl = labels[2];
        enemyLevelLbl = labels[3];

        friendIcon = sprites[0];
        enemyIcon = sprites[1];
        this.isWinIcon = sprites[2];

        this.onDetailClick = onClicks[0];
    }

    protected override void DoBindValue(LegionWarFightRecord val)
    {
        var loc = Localization.instance;
        this.friendNameLbl.text = val.player.nickName;
        // Both level labels use the same localized template, with the level as its only argument.
        this.friendLevelLbl.text = string.Format(loc.Get("legionwar_record_playerLevel"), val.player.level);

        this.enemyNameLbl.text = val.enemy.nickName;
        this.enemyLevelLbl.text = string.Format(loc.Get("legionwar_record_playerLevel"), val.enemy.level);

        // Head sprites are bound from each side's headTexture, and the isWin flag picks one of two
        // sprite names.
        AtlasHelper.BindDropSprite(this.friendIcon, val.player.headTexture, false);
        AtlasHelper.BindDropSprite(this.enemyIcon, val.enemy.headTexture, false);
        this.isWinIcon.spriteName = val.isWin ? "ui_com_hubao_icon_sheng01" : "ui_com_hubao_icon_bai01";
    }

    public UILabel friendNameLbl;
    public UILabel friendLevelLbl;

    public UILabel enemyNameLbl;
    public UILabel enemyLevelLbl;

    public UISprite friendIcon;
    public UISprite enemyIcon;

    public UISprite isWinIcon;
    // 组件定义结束
}
