/*
 * Shows one wujiang in the plain battle-end list: portrait, break-level head frame, display name
 * and level after battle. A null entry hides the row. Awake takes the widgets from the container
 * components by index, so the prefab's order must match.
 */
using UnityEngine;
using System.Collections.Generic;

public sealed class BattleEndWujiangProp : ListItemBase<BattleEndWuJiang>
{
    public UISprite logo;

    public UISprite spHeadFrame;

    public UILabel lbName;

    public UILabel level;

    void Awake()
    {
        List<UILabel> labels = this.GetComponent<UILabelContainer>().labels;
        List<UISprite> sprites = this.GetComponent<UISpriteContainer>().sprites;

        this.logo = sprites[0];
        this.spHeadFrame = sprites[1];

        this.lbName = labels[0];
        this.level = labels[1];
    }

    protected override void DoBindValue(BattleEndWuJiang wuJiang)
    {
        if (wuJiang == null)
        {
            this.gameObject.SetActive(false);
        }
        else
        {
            this.gameObject.SetActive(true);
            AtlasHelper.BindDropSprite(logo, wuJiang.name, true);
            StarHelper.BindHeadFrame(spHeadFrame, wuJiang.breakLevel, true);
            this.lbName.text = DropHelper.DropTitle(wuJiang.name);
            // Only the level after battle is shown; this row has no level-change animation.
            this.level.text = "" + wuJiang.newLevel;
        }
    }
}
