/*
 * Shows one reward item: its name, drop icon, a frame chosen by the item table's "color" value,
 * and its count. It also fills the lbName and lbDesc labels used by ItemBase.
 */
using UnityEngine;
public sealed class LoginRewarItemProp : ItemBase
{
    public UILabel lbName1;
    public UILabel labelCount;//数量标签
    public UISprite logo;
    public UISprite spItemFrame;

    public void BindValue(RewardItem item)
    {
        // Clearing isNull marks this slot as holding an item.
        isNull = false;
        lbName1.text = DropHelper.DropTitle(item.itemName);
        AtlasHelper.BindDropSprite(logo, item.itemName, true);
        StarHelper.BindItemFrame(spItemFrame, ResTableFullNameWrapper.GetIntItem("item", item.itemName, "color"), true);

        // Appending string.Empty turns the count into text, so 5 becomes "5".
        labelCount.text = item.count + string.Empty;

        lbName.text = DropHelper.DropTitle(item.itemName);
        lbDesc.text = DropHelper.DropDescription(item.itemName);
    }
}
