/*
 * Shop row for a gift item whose name, color, icon and description text come from the "item"
 * resource table, looked up by the item id. Awake takes the widgets by index from its container
 * components. DoBindValue then fills them and builds the description from several table columns.
 */
using UnityEngine;
using System;

public sealed class PayItemProp : ListItemBase<GiftItem> {
    public UILabel labelName;
    public UILabel labelPrice;
    public UILabel labelDescription;
    public UISprite logo;
    public UISprite recommend;
    public UISprite spItemFrame;
    public UISprite priceIcon;

    private IResTable itemsRes;

    private void Awake() {
        var labels = GetComponent<UILabelContainer>().labels;
        var sprits=GetComponent<UISpriteContainer>().sprites;
        var onClick = GetComponent<OnClickContainer>().onClickWrappers;
        onDetailClick = onClick[0];
        labelName=labels[0];
        labelPrice=labels[1];
        labelDescription=labels[2];
        logo=sprits[0];
        recommend=sprits[1];
        spItemFrame = sprits[2];
        priceIcon = sprits[3];
    }
    
    protected override void DoBindValue (GiftItem item) {
        // The table is fetched the first time a value is bound and then reused.
        if (itemsRes == null) {
            itemsRes = ResTableContainer.jgv("item");
        }
        StarHelper.BindItemFrame(spItemFrame, Convert.ToInt32(itemsRes.Get(item.itemId, "color")));
        AtlasHelper.BindDropSprite(logo, item.itemId);
        labelName.text = itemsRes.Get(item.itemId, "name");
        labelPrice.text = item.price + string.Empty;
        // desc1 is a format string taking the count. For gift types 0 and 3 it adds desc2 with
        // firstAddCount on first pay, or else desc4 with addCount when that is positive.
        string description = string.Format(itemsRes.Get(item.itemId, "desc1"), item.count);
        if (item.giftType == 0 || item.giftType == 3) {
            if (item.isFirstPay) {
                description += string.Format(itemsRes.Get(item.itemId, "desc2"), item.firstAddCount);
            } else if (item.addCount > 0) {
                description += string.Format(itemsRes.Get(item.itemId, "desc4"), item.addCount);
            }
        }
        // desc3 goes on a new line for gift type 3, or when the player's level reaches the
        // server's unlockJTLevel; an empty desc3 adds nothing.
        if (item.giftType == 3 || SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.Level >= SingletonBehaviour<HttpWrapper>.instance.SysInfo.unlockJTLevel) {
            string text = itemsRes.Get(item.itemId, "desc3");
            if (!string.IsNullOrEmpty(text)) {
                description += "\n" + text;
            }
        }
        labelDescription.text = description;
        if (!item.isRecommend) {
            recommend.gameObject.SetActive(false);
        }
        priceIcon.MakePixelPerfect();
    }
}
