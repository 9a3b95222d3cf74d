/*
 * Draws one package cell. Awake maps container entries to the count label, icon, frame, soul
 * marker, skill-book badge, the detail click wrapper and the check object. DoBindValue then draws
 * a blank cell for an item without an id, or styles the cell by the id prefix. "soul_" items get a
 * hero head frame, all others an item frame colored by DropColor. "skill_" items also show a badge
 * chosen by their breakLevel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public sealed class PackageContentProp : CheckedItemBase<PackageItemInfo>
{
    public UILabel count;

    public UISprite logo;

    public UISprite spItemFrame;

    public GameObject soul;

    public UISprite jinengshu;

    private void Awake()
    {
        List<UILabel> labels = this.GetComponent<UILabelContainer>().labels;
        List<UISprite> sps = this.GetComponent<UISpriteContainer>().sprites;
        List<GameObject> pars = this.GetComponent<GameObjectContainer>().pars;
        List<OnClickWrapper> onclicks = this.GetComponent<OnClickContainer>().onClickWrappers;
        this.onDetailClick = onclicks[0];
        this.count = labels[0];
        this.logo = sps[0];
        this.spItemFrame = sps[1];
        this.soul = pars[0];
        this.jinengshu = sps[2];
        this.checkObj = pars[1];
    }

    protected override void DoBindValue(PackageItemInfo item)
    {
        if (string.IsNullOrEmpty(item.itemId))
        {
            // Blank cells have no detail click handler and show the plain frame sprite with no
            // icon, count or badges.
            this.onDetailClick.onClick = null;
            SingletonBehaviour<AtlasManager>.instance.LoadAtlas("ui_atlas_1", delegate(UIAtlas atlas)
            {
                this.spItemFrame.atlas = atlas;
            });
            this.spItemFrame.spriteName = "ui_com_wupinbai2";
            this.spItemFrame.MakePixelPerfect();//set width&height
            this.logo.spriteName = string.Empty;
            this.count.text = string.Empty;
            this.soul.SetActive(false);
            this.jinengshu.gameObject.SetActive(false);
        }
        else
        {
            AtlasHelper.BindDropSprite(this.logo, item.itemId, true);
            int colorType = DropHelper.DropColor(item.itemId);
            // Soul items use a head frame at break level 0, shifted down 4 units, with a 142×112
            // check highlight. The else branch must restore the position, sprite and 110×110 size,
            // because cells are rebound to other items.
            if (item.itemId.StartsWith("soul_"))
            {
                this.soul.SetActive(true);
                StarHelper.BindHeadFrame(this.spItemFrame, 0, true);
                this.spItemFrame.gameObject.transform.localPosition = new Vector3(0, -4, 0);
                this.checkObj.GetComponent<UISprite>().spriteName = "ui_com_touxiang_xuanzhong";
                this.checkObj.GetComponent<UISprite>().width = 142;
                this.checkObj.GetComponent<UISprite>().height = 112;
            }
            else
            {
                this.soul.SetActive(false);
                StarHelper.BindItemFrame(this.spItemFrame, colorType, true);
                this.spItemFrame.gameObject.transform.localPosition = new Vector3(0, 0, 0);
                this.checkObj.GetComponent<UISprite>().spriteName = "ui_com_kuang41";
                checkObj.GetComponent<UISprite>().width = checkObj.GetComponent<UISprite>().height = 110;
            }
            if (item.itemId.StartsWith("skill_")) //skillMat
            {
                this.jinengshu.gameObject.SetActive(true);
                // The breakLevel column of this id's "skill_mat" row picks the badge sprite; for
                // example, breakLevel 2 gives "ui_com_jinengshu2".
                int breakLevel = ResTableFullNameWrapper.GetIntItem("skill_mat", item.itemId, "breakLevel");
                this.jinengshu.spriteName = string.Format("ui_com_jinengshu{0}",breakLevel);
            }
            else
            {
                this.jinengshu.gameObject.SetActive(false);
            }
            // Appending the empty string turns the integer count into text.
            this.count.text = item.count + string.Empty;
        }
    }
}
