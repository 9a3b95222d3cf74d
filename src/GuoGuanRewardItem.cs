/*
 * Shows one RewardItem in a slot. BindValue chooses the logo, title, description, frame, stars and
 * extra sprites from the prefix of the drop's item name, or blanks the slot when given null.
 * Pressing a filled slot shows its detail panel while the press is held and hides it on release.
 * The panel's depth is computed once from UIController and then reused.
 */
using UnityEngine;
using System.Collections.Generic;
public sealed class GuoGuanRewardItem : MonoBehaviour
{
    UILabel count;
    UILabel itemName;
    UILabel desp;
    UISprite logo;
    UISprite frame;
    UISprite soul;
    UISprite jinengshu;
    GameObject detail;
    
    GameObject starRoot;
    UIPanel detailPanel;
    
    RewardItem dropItem;
    
    /// <summary>
    /// -1 means the depth has not been computed yet. OnPress fills it on the first press of a
    /// filled slot.
    /// </summary>
    int depth = -1;
    
    void Awake()
    {
        List<UILabel> labels = GetComponent<UILabelContainer>().labels;
        count = labels[0];
        itemName = labels[1];
        desp = labels[2];
        List<UISprite> sprites = GetComponent<UISpriteContainer>().sprites;
        logo = sprites[0];
        frame = sprites[1];
        soul = sprites[2];
        jinengshu = sprites[3];
        List<GameObject> objects = GetComponent<GameObjectContainer>().pars;
        starRoot = objects[0];
        detail = objects[1];
        detailPanel = detail.GetComponent<UIPanel>();
    }
        
    public void BindValue(RewardItem drop)
    {
        this.dropItem = drop;    
        // The detail panel is hidden on every bind, including a rebind while it is showing.
        detailPanel.gameObject.SetActive(false);
        if (dropItem != null)
        {
            count.gameObject.SetActive(true);
            count.text = drop.count.ToString();
            
            string dropName = drop.itemName;
            // A name that starts with "[" is replaced by item_tongyongcailiao1, and every lookup
            // below uses the replacement.
            if (dropName.StartsWith("["))
            {
                dropName = "item_tongyongcailiao1";
            }
            AtlasHelper.BindDropSprite(logo, dropName, true);
            itemName.text = DropHelper.DropTitle(dropName);
            desp.text = DropHelper.DropDescription(dropName);            
            
            
            soul.gameObject.SetActive(dropName.StartsWith("soul_") || dropName.StartsWith("chip_"));
            int quality = DropHelper.DropColor(dropName);
            // Stars from the previous drop are cleared before any are added for this one.
            StarHelper.ClearStar(starRoot);
            // A wujiang_ name passes drop.count to ShowStar and binds the head frame with 0, and a
            // soul_ name gets the head frame without stars. A chip_ name or any other name gets an
            // item frame from DropColor's quality.
            if (dropName.StartsWith("soul_") || dropName.StartsWith("wujiang_"))
            {
                if (dropName.StartsWith("wujiang_"))
                {
                    StarHelper.ShowStar(starRoot, drop.count, itemName.depth, Vector3.zero, new Vector3(12f, 0f, 0f), 13, true, true);
                }
                StarHelper.BindHeadFrame(frame, 0, true);
            }
            else
            {
                StarHelper.BindItemFrame(frame, quality, true);
            }

            if (dropName.StartsWith("skill_"))
            {
                jinengshu.gameObject.SetActive(true);
                jinengshu.spriteName = DropHelper.jinengshuIcon(dropName);
            }
            else
            {
                jinengshu.gameObject.SetActive(false);
            }
        }
        else
        {
            count.gameObject.SetActive(false);
            StarHelper.ClearStar(starRoot);
            // An empty slot gets a blank logo and an item frame with quality -1.
            logo.spriteName = string.Empty;
            StarHelper.BindItemFrame(frame, -1, true);            
            soul.gameObject.SetActive(false);
            jinengshu.gameObject.SetActive(false);
        }
    }
    
    void OnPress(bool isDown)
    {
        if (dropItem == null)
        {
            return;
        }
        // Only the first press computes a depth, so later presses reuse the same value.
        if (depth < 0)
        {
            depth = UIController.instance.CalcDepthOffset();
        }
        detailPanel.depth = depth;
        
        if ( isDown)
        {
            NGUITools.SetActive(detailPanel.gameObject, true);
        }
        else
        {
            NGUITools.SetActive(detailPanel.gameObject, false);
        }
    }
}
