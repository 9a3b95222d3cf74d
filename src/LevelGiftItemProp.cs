/*
 * Renders one level-gift row. Awake gathers the claim button, title, button sprite and three
 * reward slots by container index. DoBindValue fills the slots from the gift's rewards, then sets
 * the claim button's sprite and enabled state from the received flag and the player's level.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using UnityEngine;

public sealed class LevelGiftItemProp : ListItemBase<LevelGiftItem>
{
    public UIButton btnGet;
    public UILabel lbTitle;
    public UISprite spGetBtn;
    public List<PayGiftItemRewardProp> items;

    void Awake()
    {
        var labels = GetComponent<UILabelContainer>().labels;
        var sprites = GetComponent<UISpriteContainer>().sprites;
        var pars = GetComponent<GameObjectContainer>().pars;
        var buttons =  GetComponent<UIButtonContainer>().buttons;
        var onClickWrappers = GetComponent<OnClickContainer>().onClickWrappers;
        onBtnClick = onClickWrappers[0];
        btnGet= buttons[0];
        lbTitle = labels[0];
        spGetBtn= sprites[0];
        items = new List<PayGiftItemRewardProp>
        {
                { pars[0].AddComponent<PayGiftItemRewardProp>() },
                { pars[1].AddComponent<PayGiftItemRewardProp>() },
                { pars[2].AddComponent<PayGiftItemRewardProp>() }
        };
    }

    protected override void DoBindValue(LevelGiftItem val)
    {
        // There are only three slots. Rewards past the third are not shown and unused slots are
        // hidden, so two rewards show slots 0 and 1 and hide slot 2.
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
        // A received gift disables the button. Otherwise a player at or above the gift level can
        // claim it, for example level 25 for a level-20 gift; a lower-level player sees a disabled
        // button.
        if (val.received)
        {
            spGetBtn.spriteName = "ui_com_lingjiang2";
            spGetBtn.MakePixelPerfect();
            ButtonHelper.SetButtonEnabled(btnGet, false);
        }
        else if(SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.Level >= val.level)
        {
            spGetBtn.spriteName = "ui_com_lingjiang1";
            spGetBtn.MakePixelPerfect();
            ButtonHelper.SetButtonEnabled(btnGet, true);
        }
        else
        {
            spGetBtn.spriteName = "ui_com_lingjiang4";
            ButtonHelper.SetButtonEnabled(btnGet, false);
        }
        lbTitle.text = string.Format(Localization.instance.Get("levelGiftDesp"), val.level);
    }
}
