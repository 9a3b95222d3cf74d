/*
 * A single reward slot. Awake runs the base Awake, then takes the icon, frame, soul sprites and
 * count label by index. BindValue fills them from a RewardItem, or blanks the slot when given
 * null.
 */
using System;
using UnityEngine;

public sealed class RankRewardItemProp : ItemBase
{
    public UISprite icon;
    public UISprite frame;
    public UILabel count;
    public UISprite soul;

    protected override void Awake()
    {
        // isNull, lbName and lbDesc used below are inherited members.
        base.Awake();

        var labels = GetComponent<UILabelContainer>().labels;
        var sprites = GetComponent<UISpriteContainer>().sprites;

        icon = sprites[0];
        frame = sprites[1];

        count = labels[2];

        soul = sprites[2];
    }

    public void BindValue(RewardItem val)
    {
        if (val != null)
        {
            isNull = false;
            icon.gameObject.SetActive(true);
            AtlasHelper.BindDropSprite(icon, val.itemName);
            count.text = "x" + val.count;

            // Names starting with "soul_" or "chip_" get a head frame shifted down by 4 and show
            // the soul marker. All other names get an item frame colored by DropHelper.DropColor
            // at the origin.
            if (val.itemName.StartsWith("soul_") || val.itemName.StartsWith("chip_"))
            {
                StarHelper.BindHeadFrame(frame, 0);
                frame.transform.localPosition = new Vector3(0, -4, 0);
            }
            else
            {
                StarHelper.BindItemFrame(frame, DropHelper.DropColor(val.itemName));
                frame.transform.localPosition = new Vector3(0, 0, 0);
            }

            lbName.text = DropHelper.DropTitle(val.itemName);
            lbDesc.text = DropHelper.DropDescription(val.itemName);

            soul.gameObject.SetActive(val.itemName.StartsWith("soul_") || val.itemName.StartsWith("chip_"));

        }
        else
        {
			// An empty slot clears the count, hides the icon and soul marker, and binds the frame
			// with -1.
			isNull = true;
            count.text = string.Empty;
            StarHelper.BindItemFrame(frame, -1);
            icon.gameObject.SetActive(false);
            soul.gameObject.SetActive(false);
        }
    }
}
