/*
 * Draws one friend row from a FriendRecord. Awake takes its labels, sprites, click wrappers and
 * child objects by index from container components on the same object. DoBindValue then copies the
 * record's fields into those widgets. The owning list sets isInDelete before binding or calling
 * Refresh, so the selection markers follow the list's delete mode. The click wrappers are public
 * so that the list can attach its own handlers to them.
 */
using LocalUtils;
using UnityEngine;

public sealed class FriendItemProp : ListItemBase<FriendRecord>
{
    private UILabel title;
    private UILabel level;
    private UILabel fight;
    private UILabel lastLogin;
    private UISprite icon;
    private UISprite gainSprite;
    private UISprite rewardSprite;
    private UISprite selectSprite;
    private UISprite vip1;
    private GameObject gainObj;
    private GameObject rewardObj;
    private GameObject selectObj;
    private GameObject vip;
    private GameObject hint;
    public OnClickWrapper onIconClick;
    public OnClickWrapper onGainClick;
    public OnClickWrapper onChatClick;
    public OnClickWrapper onBattleClick;
    public OnClickWrapper onSelectClick;
    public bool isInDelete;
    private void Awake()
    {
        //bind element
        var labels = GetComponent<UILabelContainer>().labels;
        var sprites = GetComponent<UISpriteContainer>().sprites;
        var wrappers = GetComponent<OnClickContainer>().onClickWrappers;
        var pars = GetComponent<GameObjectContainer>().pars;
        title = labels[0];
        level = labels[1];
        fight = labels[2];
        lastLogin = labels[3];
        icon = sprites[0];
        gainSprite = sprites[1];
        rewardSprite = sprites[2];
        selectSprite = sprites[3];
        vip1 = sprites[4];
        onBtnClick = wrappers[0];
        onDetailClick = wrappers[1];
        onIconClick = wrappers[2];
        onGainClick = wrappers[3];
        onChatClick = wrappers[4];
        onBattleClick = wrappers[5];
        onSelectClick = wrappers[6];
        gainObj = pars[0];
        rewardObj = pars[1];
        selectObj = pars[2];
        vip = pars[3];
        hint = pars[4];
    }
    /// <summary>
    /// Turns clicks on or off through the button's BoxCollider and swaps the sprite so the button
    /// looks enabled or disabled. The sprite still changes when there is no collider.
    /// </summary>
    private void SetButtonActive(GameObject button, bool enable, UISprite sprite, 
                                 string enabledSprite, string disableSprite)
    {
        var collider = button.GetComponent<BoxCollider>();
        if (collider != null) { collider.enabled = enable; }
        sprite.spriteName = enable ? enabledSprite : disableSprite;
    }
    /// <summary>
    /// Rebinds the record the row already holds, so changes to isInDelete or to the record's flags
    /// show up without binding a new record.
    /// </summary>
    public void Refresh()
    {
        DoBindValue(Value);
    }
    protected override void DoBindValue(FriendRecord val)
    {
        title.text = val.nickName;
        level.text = StarHelper.LevelFormat(val.level);
        fight.text = val.fight.ToString();
        lastLogin.text = val.loginTime;
        AtlasHelper.BindDropSprite(icon, val.headTexture, true);
        //是否是删除状态的按钮状态
        if (isInDelete)
        {
            selectObj.SetActive(true);
            selectSprite.gameObject.SetActive(val.isSelected);
        }
        else
        {
            selectObj.SetActive(false);
            selectSprite.gameObject.SetActive(false);
        }
        // The gain button takes clicks only while hasPower is true, and the reward button only
        // while canReward is true.
        SetButtonActive(gainObj, val.hasPower, gainSprite, "ui_com_icon_lingqu", "ui_com_icon_lingqu2");
        SetButtonActive(rewardObj, val.canReward, rewardSprite, "ui_com_icon_zengsong", "ui_com_icon_zengsong0");
        hint.SetActive(val.hasChat);
        // Any vipLevel of zero or below hides the badge and leaves vip1 unchanged.
        vip.SetActive(val.vipLevel > 0);
        if (val.vipLevel > 0)
        {
            // For example, vipLevel 3 gives "ui_com_vip_wenzi3". MakePixelPerfect then resizes the
            // sprite to fit that image.
            vip1.spriteName = "ui_com_vip_wenzi" + val.vipLevel.ToString();
            vip1.MakePixelPerfect();
        }
    }
}
