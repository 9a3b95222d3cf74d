/// <summary>
/// 物品属性条目
/// </summary>
using System;
using System.Collections.Generic;
using UnityEngine;

/**
 * 物品属性（需要）UI条目
 */
public sealed class UseMatPropItem : ItemBase
{
    public UILabel title;
    public UILabel num;
    public UISprite icon;
    public UISprite frame;
    public OnClickWrapper onClickEvent;
    private UseMaterial material;
    private System.Action<UseMaterial> onAddClick;

    /// <summary>
    /// Takes title and num from labels 2 and 3, and icon and frame from sprites 0 and 1; the click
    /// wrapper is only hooked up in BindValue.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        List<UILabel> labels = GetComponent<UILabelContainer>().labels;
        List<UISprite> sprites = GetComponent<UISpriteContainer>().sprites;
        List<OnClickWrapper> onClicks = GetComponent<OnClickContainer>().onClickWrappers;
        title = labels[2];
        num = labels[3];
        icon = sprites[0];
        frame = sprites[1];
        onClickEvent = onClicks[0];
    }

    /// <summary>
    /// Passes the material from the last non-empty binding to the current add callback, if one is
    /// set.
    /// </summary>
    private void DoOnClick(GameObject obj) 
    {
        if (onAddClick != null)
        {
            onAddClick(material);
        }
    }

    public void BindValue(UseMaterial mat, System.Action<UseMaterial> addAction)
    {
        // An empty material name turns the entry into a blank slot. A click handler from an
        // earlier binding stays attached but does nothing, because onAddClick is cleared.
        if(string.IsNullOrEmpty(mat.name))
        {
            // 把此条目置空
            this.isNull = true;
            onAddClick = null;
            icon.spriteName = string.Empty;
            frame.spriteName = "ui_com_wupinbai2";
            title.text = string.Empty;
            num.text = string.Empty;
        }else
        {
            material = mat;
            onAddClick = addAction;
            onClickEvent.onClick = DoOnClick;
            AtlasHelper.BindDropSprite(icon, material.name, true);
            PackageItemInfo item =  SingletonBehaviour<HttpWrapper>.instance.GetPackageItem(mat.name);

            // Shows the owned and needed counts through the localized format, with 0 owned when
            // the package has no such item. The format's colour code f6c73d is then swapped for
            // the one GetColorStr picks.
            num.text = string.Format(Localization.instance.Get("leavecountformat"),
                item != null ? item.count : 0, mat.needCount);
            num.text = num.text.Replace("f6c73d", GetColorStr(item, mat.needCount));
            
            // Frame and title colour both come from the item's drop colour, and the title is
            // wrapped in a colour tag.
            int color = DropHelper.DropColor(material.name);
            StarHelper.BindItemFrame(frame, color, true);
            string dropTitle = DropHelper.DropTitle(material.name);
            title.text = string.Format("[{0}]{1}[-]", StarHelper.LabelColor(color), dropTitle);

            lbName.text = dropTitle;
            lbDesc.text = DropHelper.DropDescription(material.name);
        }
    }

    /// <summary>
    /// s数量文本颜色 已有数量小于扫荡消耗VIP数量
    /// </summary>
    private string GetColorStr(PackageItemInfo item, int needCount)
    {
        // Red when the item is absent or short, e.g. 3 owned against 5 needed. Otherwise it
        // returns the same gold code, so the replace leaves the text unchanged.
        if (item == null || item.count < needCount)
        {
            Debug.Log("1");
            return "ff0000";
        }
        Debug.Log("2");
        return "f6c73d";
    }
}
