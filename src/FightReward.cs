/*
 * Shows reward tiers gated by a fight value. FightRewardItemProp shows up to three reward slots, a
 * claim button in one of three states, a title with the needed fight value and a remaining-count
 * line. FightRewardList copies its TopFight into each item before the base binding, and the item
 * compares that value against the tier's needFight.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public sealed class FightRewardItemProp : ListItemBase<FightRewardItem>
{
    void Awake()
    {
        var labels = GetComponent<UILabelContainer> ().labels;
        var exts = GetComponent<UISpriteContainer>().sprites;
        var pars = GetComponent<GameObjectContainer> ().pars;
        var buttons = GetComponent<UIButtonContainer> ().buttons;
        var onClickWrappers = GetComponent<OnClickContainer> ().onClickWrappers;
        this.onBtnClick = onClickWrappers[0]; 
        this.btnGet = buttons [0]; 
        this.lbTitle = labels [0]; 
        this.leaveCount = labels [1];
        this.spGetBtn = exts [0];
        // Exactly three reward slots are made, each by adding a PayGiftItemRewardProp to a child
        // object. Rewards past the third are never shown.
        this.items = new List<PayGiftItemRewardProp> ();
        this.items.Add (pars [0].AddComponent<PayGiftItemRewardProp> ());
        this.items.Add (pars [1].AddComponent<PayGiftItemRewardProp> ());
        this.items.Add (pars [2].AddComponent <PayGiftItemRewardProp> ());
    }

    public int TopFight{ get; set; }

    public UIButton btnGet;

    public UILabel lbTitle;

    public UILabel leaveCount;

    public UISprite spGetBtn;

    public List<PayGiftItemRewardProp> items;
    protected override void DoBindValue (FightRewardItem val)
    {
        // Slot i is shown only when the reward list has an entry i. For example, two rewards
        // activate slots 0 and 1 and hide slot 2.
        for (int i = 0; i < items.Count; i++) {
            if (i < val.rewardItemList.Count) {
                items [i].gameObject.SetActive (true);
                items [i].BindValue (val.rewardItemList [i], 77);
            } else {
                items [i].gameObject.SetActive (false);
            }
        }
        // A received tier always shows the disabled received sprite. Otherwise the button is
        // enabled only when TopFight is at least needFight and leaveCount is above 0. With
        // TopFight 5000, needFight 4000 and leaveCount 0, it stays disabled.
        if (val.received) {
            spGetBtn.spriteName = "ui_com_lingjiang2";
            spGetBtn.MakePixelPerfect ();
            ButtonHelper.SetButtonEnabled (btnGet, false);
        } else {
            if (TopFight >= val.needFight && val.leaveCount > 0) {
                spGetBtn.spriteName = "ui_com_lingjiang1";
                spGetBtn.MakePixelPerfect ();
                ButtonHelper.SetButtonEnabled (btnGet, true);
            } else {
                spGetBtn.spriteName = "ui_com_lingjiang4";
                ButtonHelper.SetButtonEnabled (btnGet, false);
            }
        }
        lbTitle.text = string.Format (Localization.instance.Get ("FightRewardDesp"), val.needFight);
        // The count line appears only when totalCount is below 100000000. Otherwise the line is
        // cleared and the title moves to y 0.
        if (val.totalCount < 100000000) {
			leaveCount.text = string.Format (Localization.instance.Get ("FightRewardCount"), val.totalCount, val.leaveCount);
			// When the formatted count is wider than 200, the label switches to ShrinkContent at
			// 350 by 20, and both labels are moved up or down by a few units.
			if(leaveCount.width > 200)
			{
				leaveCount.overflowMethod = UILabel.Overflow.ShrinkContent;
				leaveCount.width = 350;
				leaveCount.height = 20;
				leaveCount.transform.localPosition = new Vector3(-40,-12,0);
				lbTitle.transform.localPosition = new Vector3(-40,8,0);
			}

        } else {
            leaveCount.text = string.Empty;
            lbTitle.transform.localPosition = new Vector3(-40,0,0);
        }
    }
}

public sealed class FightRewardList : ListBase<FightRewardItem>
{
    protected override string PrefabName {
        get {
            return "ui_item_fightreward";
        }

    }

    protected override Type ItemType {
        get {
            return typeof(FightRewardItemProp);
        }

    }

    /// <summary>
    /// Copied into each item in BindValue before the base binding, and used as the player's fight
    /// value in the claim check.
    /// </summary>
    public int TopFight{ get; set; }

    protected override void BindValue (FightRewardItem val, GameObject obj)
    {
        var item = obj.GetComponent<FightRewardItemProp>();
        item.TopFight = TopFight;
        base.BindValue (val, obj);
    }
}
