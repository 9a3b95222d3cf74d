/*
 * Reward icon cell that finds its label, sprites and child objects by index in its container
 * components. BindValue then shows an item by name and count, picking a hero-star layout, a soul
 * marker or an ordinary item frame by the item name's prefix.
 */
using UnityEngine;

public sealed class PayGiftItemRewardProp : ItemBase {
    public UILabel labelCount;
    public UISprite logo;
    public UISprite spItemFrame;
    public GameObject soul;
    public GameObject starRoot;

    /// <summary>
    /// The fixed indices must match the order of entries in the prefab's containers.
    /// </summary>
    protected override void Awake() {
        base.Awake();
        var labels= GetComponent<UILabelContainer>().labels;
        var sprites = GetComponent<UISpriteContainer>().sprites;
        var pars = GetComponent<GameObjectContainer>().pars;
        labelCount= labels[2];
        logo = sprites[0];
        spItemFrame = sprites[1];
        soul=pars[0];
        starRoot=pars[1];
    }
    
    /// <summary>
    /// A logoSize of 77 is the default; helpers receive only whether it is 77. An empty name or a
    /// count of zero or less hides the cell and sets isNull.
    /// </summary>
    public void BindValue(RewardItem item,int logoSize=77) {
        if (!string.IsNullOrEmpty(item.itemName) && item.count > 0) {
            isNull = false;
            gameObject.SetActive(true);
            AtlasHelper.BindDropSprite(logo, item.itemName, logoSize==77);
            lbDesc.text = DropHelper.DropDescription(item.itemName);
            var color = DropHelper.DropColor(item.itemName);
            labelCount.text = "x" + item.count;
            StarHelper.ClearStar(starRoot);
            // For "wujiang_" items the count is drawn as stars and the count label is cleared.
            // "soul_" items show the soul object. Both use a head frame lowered by 4.
            if (item.itemName.StartsWith("soul_") || item.itemName.StartsWith("wujiang_")) {
                if (item.itemName.StartsWith("soul_")) {
                    soul.gameObject.SetActive(true);
                } else {
                    soul.gameObject.SetActive(false);
                    StarHelper.ShowStar(starRoot, item.count, spItemFrame.depth + 1, Vector3.zero, new Vector3(12, 0, 0), 13);
                    labelCount.text = string.Empty;
                }
                StarHelper.BindHeadFrame(spItemFrame, 0, logoSize==77);
                spItemFrame.gameObject.transform.localPosition = new Vector3(0, -4, 0);
            } else {
                // Any other item shows the soul object only for a "chip_" prefix and gets a
                // colored item frame at its normal position.
                soul.SetActive(item.itemName.StartsWith("chip_"));
                StarHelper.BindItemFrame(spItemFrame, color, logoSize==77);
                spItemFrame.gameObject.transform.localPosition = new Vector3(0, 0, 0);
            }
            // The frame is kept 7 larger than the logo, e.g. a logoSize of 60 gives a frame of 67.
            if (logoSize != 77) {
                logo.width = logo.height = logoSize;
                spItemFrame.width=spItemFrame.height=logoSize+7;
            }
            lbName.text = DropHelper.DropTitle(item.itemName);
        } else {
            isNull = true;
            gameObject.SetActive(false);
        }
    }
}
