/*
 * Drives one clickable xiaoGuan slot. Awake pulls its sprite, labels, click wrapper and lock
 * overlay out of container components by index. BindValue then fills them from the "hengsao"
 * table. It compares the player's level with the entry's unlockLevel to choose between an enabled,
 * clickable look with icon and title and a disabled locked look with a formatted unlock message. A
 * click goes through OnXiaoGuanClick, which hands the stored entry to the callback given at bind
 * time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public sealed class HengSaoXiaoGuanProp : MonoBehaviour
{
    public UISprite icon;

    public UILabel xiaoGuanTitle;

    public UILabel lockedTitle;

    public OnClickWrapper clickWrapper;

    public GameObject lockedObj;

    /// <summary>
    /// Set, together with val, only when BindValue takes the unlocked branch.
    /// </summary>
    private Action<HengSaoXiaoGuanInfo> clickXiaoGuan;

    private HengSaoXiaoGuanInfo val;

    private void Awake()
    {
        // Awake needs all four container components on this GameObject; each list's order decides
        // which widget a field gets.
        List<UILabel> labels = base.GetComponent<UILabelContainer>().labels;
        List<UISprite> sprites = base.GetComponent<UISpriteContainer>().sprites;
        List<OnClickWrapper> onClickWrappers = base.GetComponent<OnClickContainer>().onClickWrappers;
        List<GameObject> pars = base.GetComponent<GameObjectContainer>().pars;
        this.icon = sprites[0];
        this.xiaoGuanTitle = labels[0];
        this.lockedTitle = labels[1];
        this.clickWrapper = onClickWrappers[0];
        this.lockedObj = pars[0];
    }

    private void OnXiaoGuanClick(GameObject sender)
    {
        if (this.clickXiaoGuan != null)
        {
            this.clickXiaoGuan(this.val);
        }
    }

    public void BindValue(HengSaoXiaoGuanInfo xiaoGuan, Action<HengSaoXiaoGuanInfo> onXiaoGuanClick)
    {
        IResTable resTable = ResTableContainer.Get("hengsao");
        string xiaoGuanKey = HengSaoTbl.GetXiaoGuanKey(xiaoGuan.daguanId, xiaoGuan.id);
        PlayerInfo playerInfo = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo;
        // Example: level 20 against unlockLevel 20 unlocks because the test is >=; level 19 gets
        // the locked look.
        if (playerInfo.Level >= xiaoGuan.unlockLevel)
        {
            this.icon.gameObject.SetActive(true);
            this.lockedObj.SetActive(false);
            this.clickWrapper.onClick = new Action<GameObject>(this.OnXiaoGuanClick);
            this.clickXiaoGuan = onXiaoGuanClick;
            this.val = xiaoGuan;
            // Columns come back in the order requested, so row[0] is the icon sprite name and
            // row[1] the title.
            string[] row = resTable.GetRow(xiaoGuanKey, new string[]
            {
                "icon",
                "title"
            });
            this.xiaoGuanTitle.text = row[1];
            this.lockedTitle.text = string.Empty;
            this.icon.spriteName = row[0];
            this.icon.MakePixelPerfect();
            ButtonHelper.SetButtonEnabled(base.gameObject, true);
        }
        else
        {
            this.icon.gameObject.SetActive(false);
            this.lockedObj.SetActive(true);
            string[] row2 = resTable.GetRow(xiaoGuanKey, new string[]
            {
                "title",
                "titlelock"
            });
            this.xiaoGuanTitle.text = row2[0];
            // unlockLevel fills the first placeholder of the "titlelock" text, such as the level
            // in an unlock hint.
            this.lockedTitle.text = string.Format(row2[1], xiaoGuan.unlockLevel);
            ButtonHelper.SetButtonEnabled(base.gameObject, false);
        }
    }
}
