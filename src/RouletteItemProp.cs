/*
 * Shows one roulette reward with its icon, count, frame, soul marker and two effects. BindValue
 * fills the slot, or blanks it for null. Select marks the item and plays both effects, and Clear
 * unmarks it, stops fx and destroys fx's children. UpdateValue replays the selection effect when
 * the index equals the item id or the item is already selected.
 */
using UnityEngine;
using System.Collections.Generic;

public sealed class RouletteItemProp : ItemBase {

    public UISprite icon;
    public UISprite frame;
    public UILabel count;
    public GameObject soul;
    public UI3DFX selectedObj;
    public UI3DFX fx;
    public RouletteItem item;
    private bool isSelected = false;

    protected override void Awake() {
        base.Awake();
        List<UILabel> labels = GetComponent<UILabelContainer>().labels;
        List<UISprite> sprites = GetComponent<UISpriteContainer>().sprites;
        List<GameObject> pars = GetComponent<GameObjectContainer>().pars;
        List<UI3DFX> ui3dFxList = GetComponent<UI3DFxContainer>().ui3dFx;
        icon = sprites[0];
        frame = sprites[1];
        // The count is label index 2; lbName and lbDesc, used in BindValue, are inherited from
        // ItemBase.
        count = labels[2];
        soul = pars[0];
        selectedObj = pars[1].GetComponent<UI3DFX>();
        fx = ui3dFxList[0];
    }

    public void UpdateValue(int index) {
        if (item.id == index || isSelected) {
            // Turning the object off and then on restarts the selection effect before Play.
            selectedObj.gameObject.SetActive(false);
            selectedObj.gameObject.SetActive(true);
            selectedObj.Play();
        }
    }

    public void Select() {
        isSelected = true;
        selectedObj.gameObject.SetActive(false);
        selectedObj.gameObject.SetActive(true);
        selectedObj.Play();
        fx.Play();
    }

    public void Clear() {
        isSelected = false;
        fx.Stop();
        // Removes every child of the fx object, going from the last index to the first.
        for(int i = fx.transform.childCount - 1; i >= 0; i --) {
            Destroy(fx.transform.GetChild(i).gameObject);
        }
    }

    public void BindValue(RouletteItem val) {
        item = val;
        if (val != null) {
            isNull = false;
            icon.gameObject.SetActive(true);
            AtlasHelper.BindDropSprite(icon, val.itemName);
            count.text = "x" + val.count;
            lbName.text = DropHelper.DropTitle(val.itemName);
            lbDesc.text = DropHelper.DropDescription(val.itemName);
            // A selected item keeps its selection effect playing after a rebind.
            if (isSelected) {
                selectedObj.gameObject.SetActive(false);
                selectedObj.gameObject.SetActive(true);
                selectedObj.Play();
            }

            if (item.itemName.StartsWith("soul_") || item.itemName.StartsWith("wujiang_")) {
                if(item.itemName.StartsWith("soul_")) {
                    soul.gameObject.SetActive(true);
                } else {
                    soul.gameObject.SetActive(false);
                    // wujiang_ items show no count text.
                    count.text = string.Empty;
                }
                StarHelper.BindHeadFrame(frame, 0);
                frame.transform.localPosition = new Vector3(0, -4f, 0);
            } else {
                soul.gameObject.SetActive(item.itemName.StartsWith("chip_"));
                StarHelper.BindItemFrame(frame, DropHelper.DropColor(val.itemName));
                frame.transform.localPosition = new Vector3(0, 0, 0);
            }
        } else {
            // A null item hides the icon and soul, clears the count and binds the frame with color
            // -1.
            isNull = true;
            count.text = string.Empty;
            StarHelper.BindItemFrame(frame, -1);
            icon.gameObject.SetActive(false);
            soul.SetActive(false);
        }
    }
}
