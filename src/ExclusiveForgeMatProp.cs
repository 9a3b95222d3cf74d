/*
 * Shows one forge material slot: its drop icon, a frame colored by the item's star value, its name
 * and description, and an owned/required count. Awake takes the count label at index 2 and the
 * icon and frame sprites at indexes 0 and 1. An empty or null itemId hides the slot and sets
 * isNull.
 */
using UnityEngine;

public sealed class ExclusiveForgeMatProp : ItemBase
{
    public UISprite logo;
    public UISprite spItemFrame;
	
	public UILabel materialNumLabel;
	
	protected override void Awake()
	{
		base.Awake();
		var labels = GetComponent<UILabelContainer>().labels;
		var sprites = GetComponent<UISpriteContainer>().sprites;
		
		materialNumLabel = labels[2];

		logo = sprites[0];
        spItemFrame = sprites[1];
	}
	
	public void BindValue(string itemId, int ownNum, int requireNum)
	{
		if (!string.IsNullOrEmpty(itemId))
		{
			isNull = false;
			gameObject.SetActive(true);
			// The detail panel is hidden on every bind, so a newly bound slot starts collapsed.
			detailPanel.gameObject.SetActive(false);

            AtlasHelper.BindDropSprite(logo, itemId, true);
			lbDesc.text = DropHelper.DropDescription(itemId);

            int itemStar = DropHelper.DropColor(itemId);
            StarHelper.BindItemFrame(spItemFrame, itemStar, true);
			lbName.text = DropHelper.DropTitle(itemId);

            // For example, ownNum 3 and requireNum 5 display as "3/5".
            materialNumLabel.text = ownNum + "/" + requireNum;
		}
		else
		{
			isNull = true;
			gameObject.SetActive(false);
		}
	}
}
