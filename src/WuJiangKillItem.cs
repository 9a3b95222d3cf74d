/*
 * Three UI pieces for a per-level list. WuJiangKillItem shows one KillDetail entry with a lock
 * overlay and a level-dependent effect. WuJiangKillList builds those items from the
 * ui_item_wujiangkill prefab and hands each one the shared WuJiang before binding.
 * WuJiangKillItemProp shows a YaoShuiItem with its package count and routes taps to caller
 * callbacks. The list's wuJiang must be set before items are bound, because each item compares
 * that WuJiang's killLevel with its entry's level.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public sealed class WuJiangKillItem : CheckedItemBase<KillDetail>
{
    private void Awake(){
        List<UILabel> lbs = GetComponent<UILabelContainer>().labels;
        List<UISprite> sps = GetComponent<UISpriteContainer>().sprites;
        List<OnClickWrapper> ocs = GetComponent<OnClickContainer>().onClickWrappers;
        List<GameObject> gos = GetComponent<GameObjectContainer>().pars;
        List<UI3DFX> fxs = GetComponent<UI3DFxContainer>().ui3dFx;

        // Widgets are taken by fixed index, so the prefab must supply at least one click wrapper,
        // two game objects, one label, one sprite and one effect.
        this.onDetailClick = ocs[0];
        this.checkObj = gos[0];

        this.title = lbs[0];
        this.icon = sps[0];
        this.lockedObj = gos[1];
        this.fx = fxs[0];
    }

    public UILabel title;
    public UISprite icon;
    public GameObject lockedObj;
    public UI3DFX fx;

    public WuJiang wuJiang{get;set;}


    /// <summary>
    /// Picks the effect by level band: 15 and up uses _5, 13–14 _4, 10–12 _3, 7–9 _2, 4–6 _1 and
    /// 1–3 _0. For example, level 11 plays fx_ui_zhanqian_3, while a level below 1 passes an empty
    /// name. The lock overlay is hidden only in the effect's completion callback.
    /// </summary>
    public void PlayFx()
    {
        string fxname = string.Empty;
        if(this.Value.level >= 15)
        {
            fxname = "fx_ui_zhanqian_5";
        }
        else if(this.Value.level >= 13)
        {
            fxname = "fx_ui_zhanqian_4";
        }
        else if(this.Value.level >= 10)
        {
            fxname = "fx_ui_zhanqian_3";
        }
        else if(this.Value.level >= 7)
        {
            fxname = "fx_ui_zhanqian_2";
        }
        else if(this.Value.level >= 4)
        {
            fxname = "fx_ui_zhanqian_1";
        }
        else if(this.Value.level >= 1)
        {
            fxname = "fx_ui_zhanqian_0";
        }

        this.fx.Play(fxname, ()=>{
            this.lockedObj.SetActive(false);
        });
    }

    protected override void DoBindValue(KillDetail val)
    {
        this.title.text = WuJiangKillTbl.getTitle(val.level, true);
        this.icon.spriteName = WuJiangKillTbl.getIcon(val.level);

        // The entry stays locked while the WuJiang's killLevel is below the entry's level. For
        // example, killLevel 6 against level 7 shows the lock, and an equal or higher killLevel
        // hides it.
        if(this.wuJiang.killLevel < val.level)
        {
            this.lockedObj.SetActive(true);
        }
        else
        {
            this.lockedObj.SetActive(false);
        }
    }
}

public sealed class WuJiangKillItemProp : MonoBehaviour
{
    private void Awake(){
        List<UILabel> lbs = GetComponent<UILabelContainer>().labels;
        List<UISprite> sps = GetComponent<UISpriteContainer>().sprites;
        List<OnClickWrapper> ocs = GetComponent<OnClickContainer>().onClickWrappers;

        // Fixed indices: two click wrappers (item tap first, then the add button), three labels
        // and one sprite must exist.
        this.itemClick = ocs[0];
        this.addBtn = ocs[1];

        this.title = lbs[0];
        this.addVal = lbs[1];
        this.num = lbs[2];
        this.icon = sps[0];

        this.itemClick.onClick = OnItemClick;
        this.addBtn.onClick = OnAddClick;
    }

    public UILabel title;
    public UILabel addVal;
    public UILabel num;
    public UISprite icon;

    public OnClickWrapper itemClick;
    public OnClickWrapper addBtn;

    private YaoShuiItem item;
    private System.Action<YaoShuiItem> itemClickEvent;
    private System.Action<YaoShuiItem> addClickEvent;

    /// <summary>
    /// The two tap handlers exclude each other: an item tap forwards only when the package holds
    /// the item, and the add button forwards only when it does not. Both re-check the package at
    /// tap time.
    /// </summary>
    public void OnItemClick(GameObject sender){
        if(this.itemClickEvent != null && this.HasWuJiangKillItem())
        {
            this.itemClickEvent(this.item);
        }
    }
    public void OnAddClick(GameObject sender){
        if(this.addClickEvent != null && !this.HasWuJiangKillItem())
        {
            this.addClickEvent(this.item);
        }
    }

    /// <summary>
    /// Looks the item up by name in HttpWrapper's package and counts it as held only with a count
    /// above zero; BindValue must have run first, since this reads item.name.
    /// </summary>
    public bool HasWuJiangKillItem()
    {
        PackageItemInfo pi = SingletonBehaviour<HttpWrapper>.instance.GetPackageItem(this.item.name);
        return pi != null && pi.count > 0;
    }

    /// <summary>
    /// Stores the item and both callbacks for the tap handlers, then renders using the package
    /// count read once here. A positive count shows a white icon, hides the add button and prints
    /// e.g. "x3"; otherwise the icon turns gray, the add button shows and the count is blank.
    /// </summary>
    public void BindValue(YaoShuiItem val, System.Action<YaoShuiItem> clickItem, System.Action<YaoShuiItem> clickAdd)
    {
        this.item = val;
        this.itemClickEvent = clickItem;
        this.addClickEvent = clickAdd;

        AtlasHelper.BindDropSprite(this.icon, string.Format("item_xiaohao_zhanqian_{0}", val.id), true);
        this.title.text = DropHelper.DropTitle(val.name);
        this.addVal.text = "+" + val.exp;

        PackageItemInfo pi = SingletonBehaviour<HttpWrapper>.instance.GetPackageItem(val.name);

        if(pi != null && pi.count > 0)
        {
            this.icon.color = Color.white;
            this.addBtn.gameObject.SetActive(false);
            this.num.text = "x" + pi.count;
        }
        else
        {
            this.icon.color = Color.gray;
            this.addBtn.gameObject.SetActive(true);
            this.num.text = string.Empty;
        }
    }
}

public sealed class WuJiangKillList : CheckedListBase<KillDetail> {

    protected override string PrefabName { get { return "ui_item_wujiangkill"; } }
    protected override Type ItemType { get { return typeof(WuJiangKillItem); } }

    public WuJiang wuJiang{get;set;}

    /// <summary>
    /// Gives the item the shared WuJiang before the base binding runs, because the item's
    /// DoBindValue reads wuJiang.killLevel.
    /// </summary>
    protected override void BindValue(KillDetail val, GameObject obj)
    {
        WuJiangKillItem item = obj.GetComponent<WuJiangKillItem>();
        item.wuJiang = this.wuJiang;
        base.BindValue(val, obj);
    }

    /// <summary>
    /// Plays the effect on the first item whose entry level equals the given level, then stops; if
    /// no item matches, nothing plays.
    /// </summary>
    public void playFx(int level)
    {
        for (int i = 0; i < this.items.Count; i++)
        {
            GameObject obj = this.items[i];
            WuJiangKillItem item = obj.GetComponent<WuJiangKillItem>();
            if(item != null && item.Value.level == level)
            {
                item.PlayFx();
                break;
            }
        }
    }
}
