/*
 * Shows one reward with its name, drop sprite, count, frame and stars. Awake takes its widgets by
 * position from the container components. BindValue chooses the frame, soul marker and star row
 * from the item name's prefix, and resize sets the logo and frame to fixed sizes.
 */
using UnityEngine;
using System.Collections.Generic;

public sealed class RewardItemProp : MonoBehaviour {
    public UILabel lbName;
    public UILabel lbCount;
    public UISprite logo;
    public UISprite itemFrame;
    public UISprite soul;
    public GameObject starRoot;

    void Awake() {
        List<UILabel> labels = GetComponent<UILabelContainer>().labels;
        List<UISprite> sprites = GetComponent<UISpriteContainer>().sprites;
        List<GameObject> pars = GetComponent<GameObjectContainer>().pars;
        // Widget roles depend on list order: the labels are name then count, and the sprites are
        // logo, frame, then soul.
        lbName = labels[0];
        lbCount = labels[1];
        logo = sprites[0];
        itemFrame = sprites[1];
        soul = sprites[2];
        starRoot = pars[0];
    }

    public void BindValue(RewardItem item, bool resize = false) {
        lbName.text = DropHelper.DropTitle(item.itemName);
        AtlasHelper.BindDropSprite(logo, item.itemName);
        if(resize) {
            logo.height = logo.width = 58;
        }
        lbCount.text = "x" + item.count;
        int color = DropHelper.DropColor(item.itemName);
        StarHelper.ClearStar(starRoot);
        if (item.itemName.StartsWith("soul_") || item.itemName.StartsWith("wujiang_")) {
            if(item.itemName.StartsWith("soul_")) {
                soul.gameObject.SetActive(true);
            } else {
                soul.gameObject.SetActive(false);
                // For wujiang_ items the count is drawn as stars, so the count text is cleared.
                int starNum = item.count;
                StarHelper.ShowStar(starRoot, starNum, lbName.depth, Vector3.zero, new Vector3(12, 0, 0), 13, true, true);
                lbCount.text = string.Empty;
            }
            StarHelper.BindHeadFrame(itemFrame, 0);
            itemFrame.transform.localPosition = new Vector3(0, -4, 0);
        } else {
            // Other items show the soul marker only for chip_ names and get a frame picked by drop
            // color.
            soul.gameObject.SetActive(item.itemName.StartsWith("chip_"));
            StarHelper.BindItemFrame(itemFrame, color);
            itemFrame.transform.localPosition = new Vector3(0, 0, 0);
        }
        if (resize) {
            itemFrame.height = itemFrame.width = 65;
            // Items with a head frame get a wider logo and frame than the 65 square set just
            // above.
            if (item.itemName.StartsWith("soul_") || 
                item.itemName.StartsWith("wujiang_")) {
                logo.width = 86;
                itemFrame.width = 87;
            }
        }
    }
}
