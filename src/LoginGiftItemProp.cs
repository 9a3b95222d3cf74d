/*
 * List entry for one login-gift day. DoBindValue shows up to four reward slots, sets the claim
 * button from the day's status, and fills in a day title. The first click wrapper is assigned to
 * onBtnClick, so ListBase routes its clicks to its button callback.
 */
using UnityEngine;
using Pathfinding.Serialization.JsonFx;
using ProtoBuf;

public sealed class LoginGiftItemProp : ListItemBase<LoginGiftItem>
{
    public UIButton btnGet;
    public UILabel lbTitle;
    public UISprite spGetBtn;
    public System.Collections.Generic.List<PayGiftItemRewardProp> items;

    private void Awake()
    {
        var labels = GetComponent<UILabelContainer>().labels;
        var sprites = GetComponent<UISpriteContainer>().sprites;
        var gameObjs = GetComponent<GameObjectContainer>().pars;
        var buttons = GetComponent<UIButtonContainer>().buttons;
        var onClickWrappers = GetComponent<OnClickContainer>().onClickWrappers;

        onBtnClick = onClickWrappers[0];
        btnGet = buttons[0];
        lbTitle = labels[0];
        spGetBtn = sprites[0];
        items = new System.Collections.Generic.List<PayGiftItemRewardProp>
        {
            gameObjs[0].AddComponent<PayGiftItemRewardProp>(),
            gameObjs[1].AddComponent<PayGiftItemRewardProp>(),
            gameObjs[2].AddComponent<PayGiftItemRewardProp>(),
            gameObjs[3].AddComponent<PayGiftItemRewardProp>()
        };
    }

    /// <summary>
    /// Slots beyond the day's reward count are hidden. For example, three rewards show slots 0 to 2
    /// and hide slot 3.
    /// </summary>
    protected override void DoBindValue(LoginGiftItem val)
    {
        for (int i = 0; i < items.Count; i++)
        {
            if (i < val.rewardItems.Count)
            {
                items[i].gameObject.SetActive(true);
                items[i].BindValue(val.rewardItems[i], 77);
            }
            else
            {
                items[i].gameObject.SetActive(false);
            }
        }

        // Status 1 enables the button. Statuses 0 and 2 disable it with different sprites. Any
        // other value leaves the sprite and button as they were, including state left over from a
        // previous binding.
        switch (val.status)
        {
            case 0:
                spGetBtn.spriteName = "ui_com_lingjiang4";
                ButtonHelper.SetButtonEnabled(btnGet, false);
                break;
            case 1:
                spGetBtn.spriteName = "ui_com_lingjiang1";
                // MakePixelPerfect is called for statuses 1 and 2 only, so status 0 keeps the
                // sprite's current size.
                spGetBtn.MakePixelPerfect();
                ButtonHelper.SetButtonEnabled(btnGet, true);
                break;
            case 2:
                spGetBtn.spriteName = "ui_com_lingjiang2";
                spGetBtn.MakePixelPerfect();

                ButtonHelper.SetButtonEnabled(btnGet, false);
                break;
            default:
                break;
        }

        // The localized "loginGiftDesp" string is used as a format, with the day number as {0}.
        lbTitle.text = string.Format(Localization.instance.Get("loginGiftDesp"), val.day);
    }
}
