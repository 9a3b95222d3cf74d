/*
 * Renders one reward entry in a list cell and picks one of three layouts from the item name. An
 * empty name shows a placeholder, a name starting with "fightsoul_" shows the fight-soul panel,
 * and any other name shows the general item panel. Awake maps the cell's container components to
 * fields by fixed index, and DoBindValue fills the chosen layout. showFx is called separately
 * after binding; it plays or stops the fight-soul effect for the bound value.
 */
using System;
using UnityEngine;

public sealed class ReceivedItemProp : ListItemBase<RewardItem>
{
    #region Field

    public UILabel lbName;
    public UILabel lbCount;
    public UISprite logo;
    public UISprite itemFrame;
    public UISprite soul;
    public UISprite jinengshu;
    public GameObject itemObj;
    public GameObject fightsoulObj;
    public UISprite fightsoulFrame;
    public UI3DFX fightsoulFx;
    public UILabel fightsoulName;
    public UILabel fightsoulCount;
    public GameObject starRoot;
    public GameObject emptyObj;

    #endregion

    #region Function

    private void Awake()
    {
        // Each container is read by position, so these indexes must match the order set on the
        // prefab; note that sprites[4] is the fight-soul frame, not a general item sprite.
        var labels = GetComponent<UILabelContainer>().labels;
        var sprites = GetComponent<UISpriteContainer>().sprites;
        var pars = GetComponent<GameObjectContainer>().pars;
        var fxs = GetComponent<UI3DFxContainer>().ui3dFx;

        lbName = labels[0];
        lbCount = labels[1];
        logo = sprites[0];
        itemFrame = sprites[1];
        soul = sprites[2];
        jinengshu = sprites[3];
        itemObj = pars[0];
        fightsoulObj = pars[1];
        fightsoulFrame = sprites[4];
        fightsoulFx = fxs[0];
        fightsoulName = labels[2];
        fightsoulCount = labels[3];
        starRoot = pars[2];
        emptyObj = pars[3];
    }

    public void showFx()
    {
        // Any value that is not a fight soul stops the effect, and that includes the empty
        // placeholder.
        if (Value == null || string.IsNullOrEmpty(Value.itemName) || !Value.itemName.StartsWith("fightsoul_"))
        {
            fightsoulFx.Stop();
            return;
        }

        var name = Value.itemName;
        // The name must end with a digit, any one character, then a digit. The third-from-last
        // character is the group and the last is the star, so a name ending "1_4" gives groupId 1
        // and star 4; any other ending makes int.Parse throw.
        var groupId = int.Parse(name.Substring(name.Length - 3, 1));
        var star = int.Parse(name.Substring(name.Length - 1, 1));

        FightSoulHelper.PlayFightSoulFX(fightsoulFx, groupId, star);
    }

    protected override void DoBindValue(RewardItem val)
    {
        if (!string.IsNullOrEmpty(val.itemName))
        {
            emptyObj.SetActive(false);
            if (!val.itemName.StartsWith("fightsoul_"))
            {
                itemObj.SetActive(true);
                fightsoulObj.SetActive(false);
                AtlasHelper.BindDropSprite(logo, val.itemName);
                lbName.text = DropHelper.DropTitle(val.itemName);
                lbCount.text = "x" + val.count;

                int DropColor = DropHelper.DropColor(val.itemName);

                // Stars are cleared for every non-fight-soul item, and only the wujiang_ branch
                // below adds them again. That branch draws val.count stars, so for those items
                // count is a star level and the "x" count text is blanked.
                StarHelper.ClearStar(starRoot);

                if (val.itemName.StartsWith("soul_") || val.itemName.StartsWith("wujiang_"))
                {
                    if (val.itemName.StartsWith("soul_"))
                    {
                        soul.gameObject.SetActive(true);
                    }
                    else
                    {
                        soul.gameObject.SetActive(false);
                        StarHelper.ShowStar(starRoot, val.count, lbName.depth, Vector3.zero, new Vector3(12, 0, 0), 13, true);
                        lbCount.text = string.Empty;
                    }

                    // soul_ and wujiang_ items use the head frame at y 6; all other items use a
                    // colour-based item frame at y 10.
                    StarHelper.BindHeadFrame(itemFrame, 0);
                    itemFrame.transform.localPosition = new Vector3(0, 6);
                }
                else
                {
                    StarHelper.BindItemFrame(itemFrame, DropColor);
                    soul.gameObject.SetActive(val.itemName.StartsWith("chip_"));
                    itemFrame.transform.localPosition = new Vector3(0, 10);
                }

                // The skill_ overlay is decided apart from the frame branch above.
                if (val.itemName.StartsWith("skill_"))
                {
                    jinengshu.gameObject.SetActive(true);
                    jinengshu.spriteName = DropHelper.jinengshuIcon(val.itemName);
                }
                else
                {
                    jinengshu.gameObject.SetActive(false);
                }
            }
            else
            {
                itemObj.SetActive(false);
                fightsoulObj.SetActive(true);

                var name = val.itemName;
                // This parses the name the same way as showFx. The group picks the localized name
                // key "fightsoul_" + groupId, and the star picks the frame sprite and the name
                // colour.
                var groupId = int.Parse(name.Substring(name.Length - 3, 1));
                var star = int.Parse(name.Substring(name.Length - 1, 1));

                fightsoulFrame.spriteName = FightSoulHelper.fightSoulFrameSpriteName(star);
                fightsoulName.text = Localization.instance.Get("fightsoul_" + groupId);
                fightsoulName.color = FightSoulHelper.StarColor(star);
                fightsoulCount.text = "x" + val.count;
            }
        }
        else
        {
            // An empty name, like the one CreateEmptyItem in ReceivedItemScrollList produces,
            // shows only the placeholder.
            emptyObj.SetActive(true);
            itemObj.SetActive(false);
            fightsoulObj.SetActive(false);
        }
    }

    #endregion
}
