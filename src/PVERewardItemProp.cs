/*
 * Shows one reward entry: an icon, a description text, a frame and a soul marker, all taken by
 * position from the container components.
 */
using UnityEngine;

public sealed class PVERewardItemProp : MonoBehaviour
{
	public UISprite icon;
	public UILabel desc;
	public UISprite frame;
	public UISprite soul;

	private void Awake()
	{
		var labels = GetComponent<UILabelContainer>().labels;
		var sprites = GetComponent<UISpriteContainer>().sprites;
		desc = labels[0];
		icon = sprites[0];
		frame = sprites[1];
		soul = sprites[2];
	}

	public void BindValue(string itemName, string descVal)
	{
		AtlasHelper.BindDropSprite(icon, itemName, true);

		desc.text = descVal;

		// Names starting "soul_" or "wujiang_" get head frame 4; any other name gets an item frame
		// at DropHelper's quality.
		if (itemName.StartsWith("soul_") || itemName.StartsWith("wujiang_"))
		{
			StarHelper.BindHeadFrame(frame, 4, true);
		}
		else
		{
			var quality = DropHelper.DropColor(itemName);
			StarHelper.BindItemFrame(frame, quality, true);
		}
		// So "soul_x" gets the head frame and the marker, while "chip_x" gets an item frame and
		// the marker.
		soul.gameObject.SetActive(
			itemName.StartsWith("soul_") || itemName.StartsWith("chip_")
		);
	}
}
