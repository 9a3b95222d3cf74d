/*
 * Binds one store grid cell to a StoreItem: art, name, quantity, total price, currency icon, and
 * the sold-out, discount and lock badges. DoBindValue picks the fight-soul layout or the item
 * layout by itemId prefix. For items it varies the frame, count badge and side marker between hero
 * souls, chips and others. A null item blanks the cell. playFx restarts the fight-soul effect only
 * for unsold fight souls. Awake must run first, because it binds the widgets by container index.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class StoreItemProp : ListItemBase<StoreItem>
{
    public GameObject itemObj;
    public GameObject fightSoulObj;
    public UILabel nameLabel;
    public UILabel countLabel;
    public UILabel priceLabel;
    public UISprite typeIcon;
    public UISprite soldOutIcon;
    public UISprite discountIcon;
    public UISprite locked;
    void Awake()
    {
        List<UILabel> labels = GetComponent<UILabelContainer>().labels;
        List<UISprite> sprites = GetComponent<UISpriteContainer>().sprites;
        List<GameObject> pars = GetComponent<GameObjectContainer>().pars;
        List<OnClickWrapper> wrappers = GetComponent<OnClickContainer>().onClickWrappers;

        // onDetailClick comes from the base class and takes wrappers[0].
        onDetailClick = wrappers[0];
        itemObj = pars[0];
        fightSoulObj = pars[1];
        nameLabel = labels[0];
        priceLabel = labels[1];
        countLabel = labels[2];
        typeIcon = sprites[0];
        soldOutIcon = sprites[1];
        discountIcon = sprites[2];
        locked = sprites[3];
    }

    public void playFx()
    {
        // Sold fight souls are skipped, in line with DoBindValue, which stops their effect. Id and
        // level come from the third-to-last and last characters of itemId.
        if (Value != null)
        {
            if (Value.itemId.StartsWith("fightsoul_") && !Value.isBought)
            {
                UI3DFX fx = fightSoulObj.transform.GetChild(1).GetComponent<UI3DFX>();
                int fightSoulId = int.Parse(Value.itemId.Substring(Value.itemId.Length - 3, 1));
                int fightSoulLevel = int.Parse(Value.itemId.Substring(Value.itemId.Length - 1, 1));
                FightSoulHelper.PlayFightSoulFX(fx, fightSoulId, fightSoulLevel);
            }
        }
    }

    protected override void DoBindValue(StoreItem item)
    {
        // A null item clears every label and hides all art and badges, leaving an empty cell.
        if (item == null)
        {
            itemObj.SetActive(false);
            fightSoulObj.SetActive(false);
            nameLabel.text = string.Empty;
            countLabel.text = string.Empty;
            priceLabel.text = string.Empty;
            typeIcon.gameObject.SetActive(false);
            soldOutIcon.gameObject.SetActive(false);
            discountIcon.gameObject.SetActive(false);
            locked.gameObject.SetActive(false);
            return;
        }
        typeIcon.gameObject.SetActive(true);
        if (item.itemId.StartsWith("fightsoul_"))
        {
            itemObj.SetActive(false);
            fightSoulObj.SetActive(true);
            UISprite frame = fightSoulObj.transform.GetChild(0).GetComponent<UISprite>();
            int fightSoulId = int.Parse(item.itemId.Substring(item.itemId.Length - 3, 1));
            int fightSoulLevel = int.Parse(item.itemId.Substring(item.itemId.Length - 1, 1));
            frame.spriteName = FightSoulHelper.fightSoulFrameSpriteName(fightSoulLevel);
            nameLabel.text = Localization.instance.Get("fightsoul_" + fightSoulId);
            // Stops the effect for a sold fight soul. An unsold one's effect is not started here;
            // playFx starts it.
            if (item.isBought)
            {
                UI3DFX fx = fightSoulObj.transform.GetChild(1).GetComponent<UI3DFX>();
                fx.Stop();
            }
            countLabel.text = string.Empty;
        }
        else
        {
            itemObj.SetActive(true);
            fightSoulObj.SetActive(false);
            UISprite icon, frame;
            GameObject countObj;            
            UISprite sptItemLeft;
            icon = itemObj.transform.GetChild(0).GetComponent<UISprite>();
            frame = itemObj.transform.GetChild(1).GetComponent<UISprite>();
            countObj = itemObj.transform.GetChild(2).gameObject;            
            sptItemLeft = itemObj.transform.GetChild(3).GetComponent<UISprite>();

            int frameColor = DropHelper.DropColor(item.itemId);
            if (item.itemId.StartsWith("soul_"))
            {
                //  武将碎片
                StarHelper.BindHeadFrame(frame, 0, true);                
                countObj.SetActive(true);                
                sptItemLeft.gameObject.SetActive(true);
                // The side marker is "ui_com_hou1" when the actor table's posType for the hero is
                // nonzero, and "ui_com_qian1" otherwise.
                sptItemLeft.spriteName = ResTableFullNameWrapper.GetIntItem("actor", item.itemId.Substring("soul_".Length), "posType") != 0 ? "ui_com_hou1" : "ui_com_qian1";
				// Hero souls and chips place the frame at y 22; plain items use y 26.
				frame.transform.localPosition = new Vector3(0.0f, 22.0f, 0.0f);
            }
            else if (item.itemId.StartsWith("chip_"))
            {
                sptItemLeft.gameObject.SetActive(false);
                StarHelper.BindItemFrame(frame, frameColor, true);
                countObj.SetActive(true);
				frame.transform.localPosition = new Vector3(0.0f, 22.0f, 0.0f);
            }
            else
            {
                sptItemLeft.gameObject.SetActive(false);
                StarHelper.BindItemFrame(frame, frameColor, true);
                countObj.SetActive(false);
				frame.transform.localPosition = new Vector3(0.0f, 26.0f, 0.0f);
            }
            nameLabel.text = DropHelper.DropTitle(item.itemId);
            AtlasHelper.BindDropSprite(icon, item.itemId, true);
            countLabel.text = "x" + item.count;
        }

        // Shows the total, price times count; for example, 20 × 5 gives 100. The currency branches
        // below use the same mapping as StoreDetailProp.
        priceLabel.text = (item.price * item.count).ToString();
        if (item.typeId.Equals("yuanbao"))
        {
            typeIcon.spriteName = "ui_com_yuanbao1";
        }
        else if (item.typeId.Equals("jjc"))
        {
            typeIcon.spriteName = "ui_com_rongyu1";
        }
        else if (item.typeId.Equals("gcbz"))
        {
            typeIcon.spriteName = "ui_com_shengwang1";
        }
        else if (item.typeId.Equals("wz"))
        {
            typeIcon.spriteName = "ui_com_wangzhe0";
        }
        else if (item.typeId.Equals("hb"))
        {
            typeIcon.spriteName = "ui_com_cailiao77";
        }
        else if (item.typeId.Equals("shenmi"))
        {
            typeIcon.spriteName = storeUIManager.ICON_SM;
        }
        else if (item.typeId.Equals("jg"))
        {
            typeIcon.spriteName = "ui_com_jungong";
        }
        else
        {
            typeIcon.spriteName = "ui_com_gongxian";
        }
        typeIcon.MakePixelPerfect();

        soldOutIcon.gameObject.SetActive(item.isBought);
        discountIcon.gameObject.SetActive(item.disCount > 0);
        // A sold item hides the lock. Otherwise the cell stays locked while the current level id
        // is at or below item.levelId; for example, current 10 with levelId 10 is still locked.
        if (item.isBought)
        {
            soldOutIcon.gameObject.SetActive(true);
            locked.gameObject.SetActive(false);
        }
        else
        {
            soldOutIcon.gameObject.SetActive(false);
            locked.gameObject.SetActive(HttpWrapper.instance.CurrentLevelId <= item.levelId);
        }
    }
}
