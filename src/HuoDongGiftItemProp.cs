/*
 * Binds one HuoDongGift row: up to four reward slots, a claim button whose sprite and enabled
 * state follow ReceivedStatus, and a progress label formatted with ValStrFormat from count and
 * needCount. Awake pulls its widgets from container components and adds a PayGiftItemRewardProp to
 * each of four slot objects.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using System;

public sealed class HuoDongGiftItemProp : ListItemBase<HuoDongGift>
{
    public UIButton btnGet;
    public UILabel lbTitle;

    public UISprite spGetBtn;

    public List<PayGiftItemRewardProp> items;

    public string ValStrFormat{get;set;}

    #region implemented abstract members of PageBehaviour
    void Awake()
    {
        var lbs = this.GetComponent<UILabelContainer>().labels;
        var sprite = this.GetComponent<UISpriteContainer>().sprites;
        var objCon = this.GetComponent<GameObjectContainer>().pars;
        var btns = this.GetComponent<UIButtonContainer>().buttons;
		var clickCon = this.GetComponent<OnClickContainer>().onClickWrappers;
		// The first OnClickWrapper becomes the base class's onBtnClick, the click target for this
		// row.
		onBtnClick = clickCon[0];
    
        btnGet = btns[0];
        lbTitle = lbs[0];
        spGetBtn = sprite[0];


        // There are exactly four reward slots, so the prefab must supply at least four objects.
        this.items = new List<PayGiftItemRewardProp>{
            objCon[0].AddComponent<PayGiftItemRewardProp>(),
            objCon[1].AddComponent<PayGiftItemRewardProp>(),
            objCon[2].AddComponent<PayGiftItemRewardProp>(),
            objCon[3].AddComponent<PayGiftItemRewardProp>(),
        };
    }
    #endregion

    protected override void DoBindValue(HuoDongGift val)
    {
        var list = val.rewarItemList;
        // Slot i shows reward i when it exists and is hidden otherwise, so rewards past the fourth
        // are not displayed. With three rewards, slot 3 is hidden.
        for (int i = 0; i < items.Count; i++)
        {
            if (i < list.Count)
            {
                this.items[i].gameObject.SetActive(true);
                this.items[i].BindValue(list[i], 77);
            }
            else
            {
                this.items[i].gameObject.SetActive(false);
            }
        }



        // Only status 1 enables the button. Statuses 0 and 2 disable it with different sprites,
        // and any other value leaves the sprite and button as they were.
        switch (val.ReceivedStatus)
        {
            case 0:
                this.spGetBtn.spriteName = "ui_com_lingjiang4";
                spGetBtn.GetComponent<UISprite>().MakePixelPerfect();
                ButtonHelper.SetButtonEnabled(btnGet, false);
                break;
            case 1:
                this.spGetBtn.spriteName = "ui_com_lingjiang1";
                spGetBtn.MakePixelPerfect();
                ButtonHelper.SetButtonEnabled(btnGet, true);
                break;
            case 2:
                this.spGetBtn.spriteName = "ui_com_lingjiang2";
				spGetBtn.MakePixelPerfect();
                ButtonHelper.SetButtonEnabled(btnGet, false);
                break;
        }

        // Clamps count to needCount on the bound object itself. A count of 7 against a needCount
        // of 5 is stored as 5 and formatted with 5 and 5.
        if (val.count > val.needCount)
        {
            val.count = val.needCount;
        }

        // ValStrFormat must be set before binding; HuoDongGiftList copies it in.
        this.lbTitle.text = string.Format(ValStrFormat, val.count, val.needCount);
    }
}
