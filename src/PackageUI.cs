/*
 * Displays an inventory of PackageItemInfo records. PackageItemScrollList fills rows of
 * PackageItemProp, PackageLeftInfoProp shows one chosen item and decides which sell and use
 * buttons appear, and PackageSellDetailProp picks a sell quantity with a slider and +/- buttons
 * while keeping the count and total price in step. Each of the three views takes its widgets by
 * index from container components in Awake, so binding relies on Awake having run first. Item kind
 * is read from the id prefixes "soul_" and "skill_". The ProtoContract classes are protobuf-net
 * messages that carry inventory data and sell or use requests.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ProtoBuf;

public sealed class PackageItemProp : ListItemBase<PackageItemInfo>
{
	public UILabel lbName;
	public UILabel lbCount;
	public UISprite logo;
	public UISprite itemFrame;
	public UISprite soul;
	public UISprite jinengshu;

	void Awake()
	{
		// The indices below must match the order of the prefab's container arrays; reordering them
		// in the prefab silently swaps widgets.
		var labels = GetComponent<UILabelContainer>().labels;
		var sprites = GetComponent<UISpriteContainer>().sprites;
		lbName = labels[0];
		lbCount = labels[1];
		logo = sprites[0];
		itemFrame = sprites [1];
		soul = sprites [2];
		jinengshu = sprites [3];
	}

	protected override void DoBindValue(PackageItemInfo val)
	{
		lbName.text = DropHelper.DropTitle(val.itemId);
		AtlasHelper.BindDropSprite(logo, val.itemId, true);
		// A count of 3 shows as "x3".
		lbCount.text = "x" + val.count;
		var color = DropHelper.DropColor(val.itemId);
		// Soul items get the soul marker and a head frame at level 0 in place of the colour-based
		// item frame.
		if (val.itemId.StartsWith("soul_"))
		{
			soul.gameObject.SetActive(true);
			StarHelper.BindHeadFrame(itemFrame, 0, true);
		}
		else {
			soul.gameObject.SetActive (false);
			StarHelper.BindItemFrame (itemFrame, color, true);
		}

		// Checked separately from the soul prefix, so the skill icon is hidden again whenever the
		// row is reused for a non-skill item.
		if (val.itemId.StartsWith ("skill_")) {
			jinengshu.gameObject.SetActive (true);
			jinengshu.spriteName = DropHelper.jinengshuIcon (val.itemId);
		} else {
			jinengshu.gameObject.SetActive (false);
		}
	}
}

/// <summary>
/// Supplies the base list with the row prefab name and PackageItemProp as the component type for
/// its rows.
/// </summary>
public sealed class PackageItemScrollList : ListBase<PackageItemInfo>
{
	protected override string PrefabName {
		get {
			return "ui_item_package";
		}
	}

	protected override Type ItemType {
		get {
			return typeof(PackageItemProp);
		}
	}
}

public sealed class PackageLeftInfoProp : MonoBehaviour
{
	public UISprite logo;
	public UISprite spItemFrame;
	public UILabel nameL;
	public GameObject soul;
	public UISprite jinengshu;
	public UILabel desc1;
	public UILabel desc2;
	public UILabel price;
	public GameObject sellBtn;
	public GameObject useBtn;
	public GameObject sellPriceDetail;
	public GameObject batchUseBtn;

	void Awake()
	{
		var labels = GetComponent<UILabelContainer>().labels;
		var sprites = GetComponent<UISpriteContainer>().sprites;
		var gos = GetComponent<GameObjectContainer> ().pars;
		logo = sprites[0];
		spItemFrame = sprites [1];
		nameL = labels[0];
		soul = gos [0];
		jinengshu = sprites [2];
		desc1 = labels[1];
		desc2 = labels[2];
		price = labels[3];
		sellBtn = gos[1];
		useBtn = gos[2];
		sellPriceDetail = gos[3];
		batchUseBtn = gos [4];
	}

	public void BindValue(PackageItemInfo item)
	{
        // An empty or null id blanks every field and hides all buttons, which leaves the panel
        // showing an empty slot frame.
        if (string.IsNullOrEmpty(item.itemId))
        {
            desc1.text = string.Empty;
            desc2.text = string.Empty;
            price.text = string.Empty;
            nameL.text = string.Empty;
            logo.spriteName = string.Empty;
            jinengshu.spriteName = string.Empty;
            soul.SetActive(false);
            spItemFrame.spriteName = "ui_com_wupinbai2";
            this.SetActive(false, false, false);
        }
        else
        {
            // desc1 is cleared first and then set from the drop description, while desc2 stays
            // empty unless the item-table branch below fills it.
            desc1.text = string.Empty;
            desc2.text = string.Empty;
            price.text = item.price + "";
            nameL.text = DropHelper.DropTitle(item.itemId);
            desc1.text = DropHelper.DropDescription(item.itemId);
            AtlasHelper.BindDropSprite(logo, item.itemId, true);
            var color = DropHelper.DropColor(item.itemId);
            if (item.itemId.StartsWith("soul_"))
            {
                soul.SetActive(true);
                StarHelper.BindHeadFrame(spItemFrame, 0, true);
                // The soul frame is shifted down 4 units, and the else branch moves it back to 0,
                // because the panel is reused across item kinds.
                spItemFrame.transform.localPosition = new Vector3(0, -4, 0);
            }
            else
            {
                soul.SetActive(false);
                StarHelper.BindItemFrame(spItemFrame, color, true);
                spItemFrame.transform.localPosition = new Vector3(0, 0, 0);
            }
            if (item.itemId.StartsWith("skill_"))
            {
                jinengshu.gameObject.SetActive(true);
                int breakLevel = ResTableFullNameWrapper.GetIntItem("skill_mat", item.itemId, "breakLevel");
                jinengshu.spriteName = string.Format("ui_com_jinengshu{0}", breakLevel);
            }
            else
            {
                jinengshu.gameObject.SetActive(false);
                // Only items that are neither skill nor soul read desc2 from the "item" table.
                if (!item.itemId.StartsWith("soul_"))
                {
                    desc2.text = ResTableFullNameWrapper.GetItem("item", item.itemId, "desc2");
                }
                else
                {
                    desc2.text = string.Empty;
                }
            }

            // Item type picks the button layout. Type 3 shows use at x = -80 and sell at x = 80.
            // Types 1, 4 and 5 show only sell, centred at 0. Type 0 shows use at -80 and batch use
            // at 80. Any other type shows only use, centred. Only x is changed; y and z are kept.
            if (item.itemType == 3)
            {
                this.SetActive(true, true, false);
                Vector3 local = useBtn.transform.localPosition;
                useBtn.transform.localPosition = new Vector3(-80f, local.y, local.z);
                Vector3 v = sellBtn.transform.localPosition;
                sellBtn.transform.localPosition = new Vector3(80f, v.y, v.z);
            }
            else if (item.itemType == 1 || item.itemType == 5 || item.itemType == 4)
            {
                this.SetActive(true, false, false);
                Vector3 v2 = sellBtn.transform.localPosition;
                sellBtn.transform.localPosition = new Vector3(0f, v2.y, v2.z);
            }
            else if (item.itemType == 0)
            {
                this.SetActive(false, true, true);
                Vector3 v3 = useBtn.transform.localPosition;
                useBtn.transform.localPosition = new Vector3(-80f, v3.y, v3.z);
                Vector3 v4 = batchUseBtn.transform.localPosition;
                batchUseBtn.transform.localPosition = new Vector3(80f, v4.y, v4.z);
            }
            else
            {
                this.SetActive(false, true, false);
                Vector3 v5 = useBtn.transform.localPosition;
                useBtn.transform.localPosition = new Vector3(0f, v5.y, v5.z);
            }
        }
	}

	/// <summary>
	/// The sell price detail is always shown or hidden together with the sell button.
	/// </summary>
	private void SetActive(bool sell, bool use, bool batchUse)
	{
		sellBtn.SetActive (sell);
		sellPriceDetail.SetActive (sell);
		useBtn.SetActive (use);
        batchUseBtn.SetActive(batchUse);
	}
}

public sealed class PackageSellDetailProp : MonoBehaviour
{
	public UILabel nameL;
	public UILabel priceL;
	public UILabel sellCount;
	public UILabel totalPrice;
	public UISprite logo;
	public UISprite spItemFrame;
	public GameObject soul;
	public UISprite jinengshu;
	public UISlider slider;
	public OnClickWrapper onReduceClick;
	public OnClickWrapper onAddClick;
	/// <summary>
	/// total is the chosen quantity, kept between 1 and max by the buttons. price is the unit price
	/// and max is the owned count.
	/// </summary>
	private int total;
	private int price;
	private int max;
	private float sliderValue;

	public int Total {
		get {
			return total;
		}
	}

	void Awake()
	{
		var labels = GetComponent<UILabelContainer>().labels;
		var sprites = GetComponent<UISpriteContainer>().sprites;
		var sliders = GetComponent<UISliderContainer>().sliders;
		var gos = GetComponent<GameObjectContainer> ().pars;
		var ons = GetComponent<OnClickContainer> ().onClickWrappers;

		nameL = labels[0];
		priceL = labels[1];
		sellCount = labels[2];
		totalPrice = labels[3];
		logo = sprites[0];
		spItemFrame = sprites [1];
		soul = gos [0];
		jinengshu = sprites [2];
		slider = sliders [0];
		onReduceClick = ons [0];
		onAddClick = ons [1];
	}

	public void BindValue(PackageItemInfo item)
	{
		// The handlers are reassigned on every bind, so the +/- buttons always act on the current
		// item's state.
		onReduceClick.onClick = this.OnsellReduceClick;
		onAddClick.onClick = this.OnsellAddClick;
		priceL.text = item.price + "";
		nameL.text = DropHelper.DropTitle(item.itemId);
		AtlasHelper.BindDropSprite(logo, item.itemId, true);
		var color = DropHelper.DropColor(item.itemId);
		if (item.itemId.StartsWith("soul_"))
		{
			soul.SetActive(true);
			StarHelper.BindHeadFrame (spItemFrame, 0, true);
			spItemFrame.transform.localPosition = new Vector3 (0, -4, 0);
		}
		else
		{
			soul.SetActive(false);
			StarHelper.BindItemFrame(spItemFrame, color, true);
			spItemFrame.transform.localPosition = new Vector3 (0, 0, 0);
		}
		if (item.itemId.StartsWith ("skill_")) {
			jinengshu.gameObject.SetActive (true);
			int breakLevel = ResTableFullNameWrapper.GetIntItem ("skill_mat", item.itemId, "breakLevel");
			jinengshu.spriteName = string.Format ("ui_com_jinengshu{0}",breakLevel);
		}
		else {
			jinengshu.gameObject.SetActive (false);
		}
		// The display starts at a quantity of 1 even though the slider starts at 0.
		sellCount.text = "1/" + item.count;
		total = 1;
		max = item.count;
		price = item.price;
		slider.value = 0;
		sliderValue = 0;
		// count + 1 steps puts the slider on multiples of 1/count. With count 5 the steps are 0,
		// 0.2, …, 1.
		slider.numberOfSteps = item.count + 1;
		// Clearing first stops handlers from earlier binds from piling up on the same slider.
		slider.onChange.Clear ();
		// sliderValue stays 0, so this handler recomputes when the slider is anywhere but at 0
		// (within the 0.001 tolerance). There it snaps back to 1/max so the quantity cannot reach
		// 0. With max 5 and price 20, a value of 0.6 gives total = round(3.0) = 3, the text "3/5"
		// and a total price of 60.
		EventDelegate.Add (slider.onChange, () => {
			if(!LocalUtils.Utils.Equals(sliderValue, slider.value, 0.001f))
			{
				total = (int)Math.Round ((double)slider.value * max);
				sellCount.text = total + "/" + max;
				totalPrice.text = (item.price * total).ToString ();
			} else {
				slider.value = 1.0f / max;
			}
		});
		totalPrice.text = item.price + "";
	}

	/// <summary>
	/// Stops at max. Otherwise it raises the quantity by one and moves the slider to match, e.g. 3
	/// of 5 becomes 4 and the value 0.8.
	/// </summary>
	private void OnsellAddClick(GameObject sender)
	{
		if (total >= max)
		{
			return;
		}
		total++;
		sellCount.text =  total + "/" + max;
		totalPrice.text = (price * total).ToString ();
		slider.value = (float)total / max;
        
	}

	/// <summary>
	/// Stops at 1, so the reduce button can never produce a zero quantity.
	/// </summary>
	private void OnsellReduceClick(GameObject sender)
	{
		if (total <= 1)
		{
			return;
		}
		total--;
		sellCount.text = total + "/" + max;
		totalPrice.text = (price * total).ToString ();
		slider.value = (float)total / max;
	}
}

[ProtoContract]
public sealed class PackageItemInfo
{
	/// <summary>
	/// IsRequired makes protobuf-net always write these members, even when they hold default
	/// values.
	/// </summary>
	[ProtoMember(1, IsRequired = true)]
	public string itemId;
	[ProtoMember(2, IsRequired = true)]
	public int itemType;
	[ProtoMember(3, IsRequired = true)]
	public int count;
	[ProtoMember(4, IsRequired = true)]
	public int price;

	/// <summary>
	/// Copies all four fields into this instance, so an existing object can be updated in place.
	/// </summary>
	public void CopyFrom(PackageItemInfo sou)
	{
		itemId = sou.itemId;
		itemType = sou.itemType;
		count = sou.count;
		price = sou.price;
	}
}

[ProtoContract]
public sealed class PackageResp
{
	[ProtoMember(1, IsRequired = true)]
	public bool success;
	[ProtoMember(2, IsRequired = true)]
	public List<PackageItemInfo> items;
	[ProtoMember(3, IsRequired=true)]
	public List<WuJiangBase> infos;
	[ProtoMember(4, IsRequired = true)]
	public PlayerInfo playerInfo;
	[ProtoMember(5, IsRequired = true)]
	public List<FightSoulItem> fightSoulItems;
	[ProtoMember(6, IsRequired = true)]
	public List<RewardItem> rewardItems;

	/// <summary>
	/// The lists start empty, so code that reads a response with no entries does not meet null
	/// collections.
	/// </summary>
	public PackageResp()
	{
		items = new List<PackageItemInfo>();
		infos = new List<WuJiangBase> ();
		fightSoulItems = new List<FightSoulItem> ();
		rewardItems = new List<RewardItem> ();
	}
}


[ProtoContract]
public sealed class PackageSellItem
{
	[ProtoMember(1, IsRequired = true)]
	public  string itemId;
	[ProtoMember(2, IsRequired = true)]
	public  int sellCount;
}

[ProtoContract]
public sealed class PackageSellItems
{
	[ProtoMember(1, IsRequired = true)]
	public List<string> itemIds;
	/// <summary>
	/// Starts itemIds as an empty list, so a new request can have ids added right away.
	/// </summary>
	public PackageSellItems()
	{
		itemIds = new List<string> ();
	}
}

[ProtoContract]
public sealed class PackageUseItem
{
	[ProtoMember(1, IsRequired = true)]
	public string itemId;
	/// <summary>
	/// Tells the receiver whether the item is used as a batch or singly. It matches the batch-use
	/// button that PackageLeftInfoProp shows for type-0 items.
	/// </summary>
	[ProtoMember(2, IsRequired = true)]
	public bool isBatchUse;
}
