/*
 * Shows one VIP level's privileges: the privilege text from the VipRight table, prices, up to four
 * rewards and a buy button. The button's enabled state and caption follow the gift status.
 * BindValue stores the gift and callback, and a button click passes that gift back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
///     	VIP特权列表项
/// </summary>
public sealed class VIPRightProp : MonoBehaviour
{
    private UILabel content;
    private UILabel oriPrice;
    private UILabel nowPrice;
    private UILabel buyTitle;
    private List<PayGiftItemRewardProp> items;
    private OnClickWrapper onBtnClick;
    private Action<VIPLevelGiftItem> clickEvent;
    private VIPLevelGiftItem item;

    private void Awake()
    {
        List<UILabel> labels = GetComponent<UILabelContainer>().labels;
        List<OnClickWrapper> onClickEvents = GetComponent<OnClickContainer>().onClickWrappers;
        List<GameObject> gos = GetComponent<GameObjectContainer>().pars;

        // Widgets are taken by position: click wrapper 0, labels 0 to 3, and gos 0 to 3, which
        // become reward slots.
        onBtnClick = onClickEvents[0];
        content = labels[0];
        oriPrice = labels[1];
        nowPrice = labels[2];
        buyTitle = labels[3];
        items = new List<PayGiftItemRewardProp>
                    {
                        gos[0].AddComponent<PayGiftItemRewardProp>(),
                        gos[1].AddComponent<PayGiftItemRewardProp>(),
                        gos[2].AddComponent<PayGiftItemRewardProp>(),
                        gos[3].AddComponent<PayGiftItemRewardProp>(),
                    };
    }

    public void BindValue(VIPLevelGiftItem val, Action<VIPLevelGiftItem> action)
    {
        item = val;
        onBtnClick.onClick = OnBtnClick;
        clickEvent = action;

        // Looked up by the VIP level as a string, in the right column.
        content.text = ResTableFullNameWrapper.GetItem("VipRight",val.vipLevel.ToString(),"right");
        oriPrice.text = val.oriPrice.ToString();
        nowPrice.text = val.nowPrice.ToString();

        // At most four rewards are shown, and unused slots are hidden.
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

        Localization local = Localization.instance;
        // Status 1 enables the button, while 0 and 2 disable it, with 2 captioned as already
        // bought. Other values keep the previous caption and button state.
        if (val.status == 0)
        {
            buyTitle.text = local.Get("VIPGift_Buy");
            ButtonHelper.SetButtonEnabled(onBtnClick.gameObject, false, "ui_com_anniu1", "ui_com_anniu1", false);
        }
        else if (val.status == 1)
        {
            ButtonHelper.SetButtonEnabled(onBtnClick.gameObject, true, "ui_com_anniu1", "ui_com_anniu1", false);
            buyTitle.text = local.Get("VIPGift_Buy");
        }
        else if (val.status == 2)
        {
            ButtonHelper.SetButtonEnabled(onBtnClick.gameObject, false, "ui_com_anniu1", "ui_com_anniu1", false);
            buyTitle.text = local.Get("VIPGift_IsBuy");
        }
        
    }

    private void OnBtnClick(GameObject sender)
    {
        // Does nothing when no callback was bound.
        if (clickEvent != null)
        {
            clickEvent(item);
        }
    }

}
