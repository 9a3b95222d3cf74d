/*
 * Displays one VIP level gift in a list entry: up to four reward slots, the original and current
 * price, a button whose state and icon follow the gift status, and a title formatted with the VIP
 * level. Awake builds the reward slots by adding PayGiftItemRewardProp to four prefab objects.
 */
using System.Collections.Generic;
using UnityEngine;

/**
 * VIP礼包条目
 */
public sealed class VIPGiftItemProp : ListItemBase<VIPLevelGiftItem>
{
    public GameObject btnGet;
    public UILabel oriPrice;
    public UILabel nowPrice;
    public UILabel lbTitle;
    public UISprite btnIcon;
    public List<PayGiftItemRewardProp> items;

    #region life circle
    private void Awake()
    {
        // pars[0] to pars[3] become reward slots and pars[4] is the get button, so the prefab
        // needs at least five objects.
        List<UILabel> labels = GetComponent<UILabelContainer>().labels;
        List<GameObject> pars = GetComponent<GameObjectContainer>().pars;
        List<OnClickWrapper> onClicks = GetComponent<OnClickContainer>().onClickWrappers;
        List<UISprite> sprites = GetComponent<UISpriteContainer>().sprites;

        onBtnClick = onClicks[0];
        btnGet = pars[4];
        oriPrice = labels[0];
        nowPrice = labels[1];
        lbTitle = labels[3];
        btnIcon = sprites[0];
        this.items = new List<PayGiftItemRewardProp>
                         {
                             pars[0].AddComponent<PayGiftItemRewardProp>(),
                             pars[1].AddComponent<PayGiftItemRewardProp>(),
                             pars[2].AddComponent<PayGiftItemRewardProp>(),
                             pars[3].AddComponent<PayGiftItemRewardProp>()
                         };
    }

    
    #endregion
    protected override void DoBindValue(VIPLevelGiftItem val)
    {
        // Slots beyond the gift's reward count are hidden, and rewards past the fourth are not
        // shown.
        for (int i = 0; i < this.items.Count; i++)
        {
            if (i < val.rewardItems.Count)
            {
                items[i].gameObject.SetActive(true);
                items[i].BindValue(val.rewardItems[i], 60);
            }
            else
            {
                items[i].gameObject.SetActive(false);
            }
        }
        oriPrice.text = val.oriPrice.ToString();
        nowPrice.text = val.nowPrice.ToString();
        Localization ins = Localization.instance;

        // Status 0 and 2 disable the button with different icons, and 1 enables it for buying. Any
        // other value leaves the button as the previous binding set it.
        switch (val.status)
        {
            case 0:
                ButtonHelper.SetButtonEnabled(btnGet, false);
                btnIcon.spriteName = "ui_com_lingjiang4";
                break;
            case 1:
                ButtonHelper.SetButtonEnabled(btnGet, true);
                btnIcon.spriteName = "ui_com_goumai1";
                break;
            case 2:
                ButtonHelper.SetButtonEnabled(btnGet, false);
                btnIcon.spriteName = "ui_com_lingjiang2";
                break;
        }

        lbTitle.text = string.Format(ins.Get("VIPGiftTitle"),val.vipLevel);
    }
}
