/*
 * Shows one reward cell with a detail panel that appears while the cell is held. DoBindValue sets
 * the icon, name, description and count, and chooses the frame, stars and overlays from the item
 * name's prefix. OnPress, which NGUI sends on press and release, shows the detail panel while the
 * cell is pressed and hides it on release.
 */
using System;

using UnityEngine;


public sealed class ExploreRewardItemProp : ListItemBase<RewardItem> {
    public UISprite logo;

    public UISprite itemFrame;

    public GameObject soul;

    public UISprite jinengshu;

    public UIPanel detailPanel;

    public UILabel lbName;

    public UILabel lbDesc;

    public GameObject starRoot;

    public UILabel count;

    /// <summary>
    /// OnPress does nothing while this flag is set, and DoBindValue clears it.
    /// </summary>
    bool isNull = false;

    /// <summary>
    /// -1 means the depth has not been computed yet. OnPress computes it once from UIController and
    /// reuses it afterwards.
    /// </summary>
    int depth = -1;

    void Awake() {
        var labels = GetComponent<UILabelContainer>().labels;
        var sprites = GetComponent<UISpriteContainer>().sprites;
        var pars = GetComponent<GameObjectContainer>().pars;
        var panels = GetComponent<UIPanelContainer>().panels;

        logo = sprites[0];
        itemFrame = sprites[1];
        soul = pars[0];
        jinengshu = sprites[2];
        detailPanel = panels[0];
        lbName = labels[0];
        lbDesc = labels[1];
        starRoot = pars[1];
        count = labels[2];
    }

    protected override void DoBindValue(RewardItem item) {
        string key = item.itemName;
        // The panel is hidden on every bind, so a cell bound again while its panel was open starts
        // closed.
        detailPanel.gameObject.SetActive(false);
        isNull = false;

        AtlasHelper.BindDropSprite(logo, key, true);

        lbName.text = DropHelper.DropTitle(key);
        lbDesc.text = DropHelper.DropDescription(key);
        // Names starting with "soul_" or "chip_" show the soul marker.
        soul.gameObject.SetActive(key.StartsWith("soul_") || key.StartsWith("chip_"));

        int quality = DropHelper.DropColor(key);
        // Stars are cleared first, so only "wujiang_" items end up with stars drawn.
        StarHelper.ClearStar(starRoot);

        // "wujiang_" items pass item.count to ShowStar and get a head frame. "soul_" items get the
        // head frame without stars. Everything else gets an item frame from its DropColor quality.
        if (key.StartsWith("soul_") || key.StartsWith("wujiang_")) {
            if (key.StartsWith("wujiang_")) {
                StarHelper.ShowStar(starRoot, item.count, lbName.depth, Vector3.zero, new Vector3(12, 0, 0), 13, true, true);
            }
            StarHelper.BindHeadFrame(itemFrame, 0, true);
        } else {
            StarHelper.BindItemFrame(itemFrame, quality, true);
        }

        // "skill_" items show the jinengshu overlay with the icon from DropHelper, and all other
        // items hide it.
        if (key.StartsWith("skill_")) {
            jinengshu.gameObject.SetActive(true);
            jinengshu.spriteName = DropHelper.jinengshuIcon(key);
        } else {
            jinengshu.gameObject.SetActive(false);
        }

        count.text = "x" + item.count;
    }

    void OnPress(bool isDown) {
        if (isNull) {
            return;
        }

        if (depth < 0) {
            depth = SingletonBehaviour<UIController>.instance.CalcDepthOffset();
        }

        detailPanel.depth = depth;

        if (isDown) {
            NGUITools.SetActive(detailPanel.gameObject, true);
        } else {
            NGUITools.SetActive(detailPanel.gameObject, false);
        }
    }
}
