/*
 * Binds one BattleDropItem into a list row that shows its icon, frame, count, name and
 * description, and shows a detail panel while the row is held down. Awake takes the widget
 * references from the container components by fixed index. DoBindValue styles the row according to
 * the prefix of the item name. OnPress toggles the detail panel. A null item hides the row and
 * sets isNull, so later presses are ignored.
 */
using UnityEngine;
using System.Collections.Generic;
using LocalUtils;

public sealed class BattleEndItemProp : ListItemBase<BattleDropItem>
{
    public UISprite icon;
    public UISprite spItemFrame;
    public UILabel count;
    public GameObject soul;

    public UISprite jinengshu;
    public UIPanel detailPanel;
    public UILabel nameL;
    public UILabel desc;
    public GameObject starRoot;
    /// <summary>
    /// Set by DoBindValue. While it is true, OnPress returns at once because the hidden row has no
    /// item to detail.
    /// </summary>
    bool isNull = false;


    /// <summary>
    /// -1 means the depth is not computed yet. OnPress fetches an offset from UIController on the
    /// first press and reuses it afterwards.
    /// </summary>
    int depth = -1;

    void Awake()
    {
        // The indexes must match the order of widgets in the prefab's containers: labels[0] is the
        // count, labels[1] the name and labels[2] the description. A missing entry throws here.
        List<UILabel> labels = this.GetComponent<UILabelContainer>().labels;
        List<UISprite> sprites = this.GetComponent<UISpriteContainer>().sprites;
        List<GameObject> pars = this.GetComponent<GameObjectContainer>().pars;
        List<UIPanel> panels = this.GetComponent<UIPanelContainer>().panels;
        this.icon = sprites[0];
        this.spItemFrame = sprites[1];
        this.count = labels[0];
        this.soul = pars[0];

        this.jinengshu = sprites[2];
        this.detailPanel = panels[0];
        this.nameL = labels[1];
        this.desc = labels[2];
        this.starRoot = pars[1];
    }

    protected override void DoBindValue(BattleDropItem item)
    {
        if (item == null)
        {
            isNull = true;
            this.gameObject.SetActive(false);
        }
        else
        {
            isNull = false;
            this.gameObject.SetActive(true);
            AtlasHelper.BindDropSprite(icon, item.name, true);
            // The size is reset on every bind because the soul_/wujiang_ branch below widens the
            // icon to 85, and a row bound again would otherwise keep that width.
            icon.height = icon.width = 58;
            this.count.gameObject.SetActive(true);
            this.count.text = "x" + item.count;
           
            int colorIdx = DropHelper.DropColor(item.name);
            // Stars are cleared on every bind so that stars from an earlier wujiang_ binding do
            // not stay visible.
            StarHelper.ClearStar(this.starRoot);
            spItemFrame.height = spItemFrame.width = 65;

            // Names starting with soul_ or wujiang_ get the head frame. For soul_ the soul marker
            // is shown and the "xN" count stays. For wujiang_ item.count is passed to ShowStar and
            // the count text is blanked.
            if (item.name.StartsWith("soul_") || item.name.StartsWith("wujiang_"))
            {
                if (item.name.StartsWith("soul_"))
                {
                    soul.gameObject.SetActive(true);
                }
                else
                {
                    soul.gameObject.SetActive(false);
                    StarHelper.ShowStar(this.starRoot, item.count, nameL.depth, Vector3.zero, new Vector3(12, 0, 0));
                    this.count.text = string.Empty;
                }

              
                StarHelper.BindHeadFrame(spItemFrame, 0, false);
                spItemFrame.width = 87;
                icon.width = 85;
                this.spItemFrame.transform.localPosition = new Vector3(0f,-2f,0f);
            }
            else
            {
                // For other items, the soul marker shows only for chip_ names and the frame
                // follows the drop colour. The position is reset because the head-frame branch
                // moves the frame down by 2.
                soul.SetActive(item.name.StartsWith("chip_"));
                StarHelper.BindItemFrame(spItemFrame, colorIdx, false);
                this.spItemFrame.transform.localPosition = new Vector3(0f, 0f, 0f);
            }

            // Only skill_ items show the extra jinengshu sprite, whose name DropHelper derives
            // from the item name.
            if (item.name.StartsWith("skill_"))
            {
                this.jinengshu.gameObject.SetActive(true);
                jinengshu.spriteName = DropHelper.jinengshuIcon(item.name);
            }
            else
            {
                this.jinengshu.gameObject.SetActive(false);
            }

            // The detail panel starts hidden and appears only during a press.
            this.detailPanel.gameObject.SetActive(false);
            this.nameL.gameObject.SetActive(true);
            this.nameL.text = DropHelper.DropTitle(item.name);
            this.desc.gameObject.SetActive(true);
            this.desc.text = DropHelper.DropDescription(item.name);
        }
    }

    void OnPress( bool isDown )
    {
        if (isNull)
            return;
        if( depth < 0 )
            depth = SingletonBehaviour<UIController>.instance.CalcDepthOffset();
        detailPanel.depth = depth;
        // The panel is visible only while the row is held: press shows it and release hides it.
        if( isDown )
        {
            NGUITools.SetActive( detailPanel.gameObject, true );
        }
        else
        {
            NGUITools.SetActive( detailPanel.gameObject, false );
        }
    }
}
