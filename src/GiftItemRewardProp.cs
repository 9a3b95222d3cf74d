/*
 * Shows one reward item in a gift list: its icon, count, description, frame, and soul or star
 * markers. Awake takes the widgets from the container components by fixed index, so it must run
 * before BindValue. BindValue hides the slot when there is nothing to show. It then picks a
 * head-frame layout for "soul_" and "wujiang_" items and an item-frame layout for everything else.
 */
using UnityEngine;

public sealed class GiftItemRewardProp : MonoBehaviour
{
	public UILabel labelCount;
	public UISprite logo;
    public UISprite spItemFrame;
	public GameObject soul;
	public GameObject starRoot;
	public UILabel lbDesc;
	
	protected void Awake () 
	{
		// The label indices start at 1. labels[0] is not taken here, so the prefab's label order
		// must match these positions.
		var labels = GetComponent<UILabelContainer> ().labels;
		var sprites = GetComponent<UISpriteContainer> ().sprites;
		var pars = GetComponent<GameObjectContainer> ().pars;
		lbDesc = labels [1];
		labelCount = labels [2];
		logo = sprites [0];
		spItemFrame = sprites [1];
		soul = pars[0];
		starRoot = pars[1];	
	}

	public void BindValue(RewardItem item, string desc, int logoSize = 77)
	{
		// A null or empty name, or a count of zero or less, deactivates the whole slot and skips
		// all further binding.
		if(string.IsNullOrEmpty(item.itemName) || item.count <= 0) {
			this.gameObject.SetActive(false);
			return;
		}

		this.gameObject.SetActive(true);
		AtlasHelper.BindDropSprite(logo, item.itemName, logoSize == 77);
		lbDesc.text = desc;
		int color = DropHelper.DropColor (item.itemName);
		labelCount.text = "x" + item.count;
		StarHelper.ClearStar (starRoot);
		if (item.itemName.StartsWith ("soul_") || item.itemName.StartsWith ("wujiang_")) {
			if (item.itemName.StartsWith ("soul_")) {
				soul.gameObject.SetActive (true);
			} else {
				soul.gameObject.SetActive (false);
				// For "wujiang_" items, item.count is passed to ShowStar and the "x" count text is
				// cleared. Such an item shows stars instead of a quantity.
				StarHelper.ShowStar (starRoot, item.count, spItemFrame.depth + 1, Vector3.zero, new Vector3 (12f, 0, 0), 13, true, true);
				labelCount.text = string.Empty;
			}
			StarHelper.BindHeadFrame (spItemFrame, 0, logoSize == 77);
			spItemFrame.gameObject.transform.localPosition = new Vector3 (0, -4f, 0);
		} else {
			soul.SetActive(item.itemName.StartsWith("chip_"));
			StarHelper.BindItemFrame (spItemFrame, color, logoSize == 77);
			spItemFrame.gameObject.transform.localPosition = new Vector3 (0, 0, 0);
		}

		// The default of 77 leaves the sizes as they are. Any other size also sets the frame 7
		// larger: for example, 60 gives a 60×60 logo inside a 67×67 frame.
		if (logoSize != 77)
		{
			logo.height = logoSize;
			logo.width = logoSize;

			spItemFrame.height = logoSize + 7;
			spItemFrame.width = logoSize + 7;
		}
	}
}
