/*
 * Shows one dice-board reward slot. BindValue takes a DiceItem and sets the icon, quantity, name,
 * description, frame and soul marker from its itemName prefix, or clears the slot when given null.
 */
using UnityEngine;

internal sealed class BigMillionaireItemProp : ItemBase
{
    public UISprite icon, frame;
    public UILabel count;
    public GameObject soul;
    public UI3DFX fx;
    public DiceItem item;

    protected override void Awake()
    {
        base.Awake();
        var labels = GetComponent<UILabelContainer>().labels;
        var sps = GetComponent<UISpriteContainer>().sprites;
        var ds = GetComponent<GameObjectContainer>().pars;
        var fxs = GetComponent<UI3DFxContainer>().ui3dFx;
        icon = sps[0];
        frame = sps[1];
        count = labels[2];
        soul = ds[0];
        fx = fxs[0];
    }

    public void BindValue(DiceItem val)
    {
        item = val;
        if (val != null)
        {
            isNull = false;
            icon.gameObject.SetActive(true);
            AtlasHelper.BindDropSprite(icon, val.itemName, true);
            count.text = "x" + val.count;
            lbName.text = DropHelper.DropTitle(val.itemName);
            lbDesc.text = DropHelper.DropDescription(val.itemName);
            // soul_ and wujiang_ items use the head frame; soul_ also shows the soul marker, while
            // wujiang_ hides it and blanks the quantity. Other items show the marker only for
            // chip_ and take a coloured item frame from DropColor.
            if (item.itemName.StartsWith("soul_") ||
                item.itemName.StartsWith("wujiang_"))
            {
                if (item.itemName.StartsWith("soul_"))
                {
                    soul.gameObject.SetActive(true);
                }
                else
                {
                    soul.gameObject.SetActive(false);
                    count.text = string.Empty;
                }
                StarHelper.BindHeadFrame(frame, 0, true);
            }
            else
            {
                soul.gameObject.SetActive(item.itemName.StartsWith("chip_"));
                StarHelper.BindItemFrame(frame, DropHelper.DropColor(val.itemName), true);
            }
        }
        else
        {
            // A null value marks the slot empty, hides the icon and the marker, and binds frame
            // style -1.
            isNull = true;
            count.text = string.Empty;
            StarHelper.BindItemFrame(frame, -1, true);
            icon.gameObject.SetActive(false);
            soul.SetActive(false);
        }
    }
}
