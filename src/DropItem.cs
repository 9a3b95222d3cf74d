/*
 * Shows one dropped reward in a list cell and shows its details while the cell is pressed. Awake
 * takes the widgets from container components by index. DoBindValue fills them from a string key,
 * or blanks them when the key is empty. It also sets isNull, which OnPress reads so that empty
 * cells ignore presses. The detail panel's depth is computed on the first press and reused after
 * that.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public sealed class DropItem : ListItemBase<string>
{
	public UISprite logo;

	public UISprite itemFrame;

	public GameObject soul;

	public UISprite jinengshu;

	public UIPanel detailPanel;

	public UILabel lbName;

	public UILabel lbDesc;

	public GameObject starRoot;

	/// <summary>
	/// Set by DoBindValue. While it is true, OnPress does nothing, so a blank cell never opens the
	/// detail panel.
	/// </summary>
	private bool isNull;

	/// <summary>
	/// A value of -1 means the depth is not computed yet. The first real press asks UIController
	/// for an offset and keeps it for later presses.
	/// </summary>
	private int depth = -1;

	private void Awake()
	{
		// Widgets are taken by position, so the prefab's container order must match these indexes.
		// For example, sprites[2] must be the jinengshu sprite and pars[1] the star root.
		List<UILabel> labels = this.GetComponent<UILabelContainer>().labels;
		List<UISprite> sprites = this.GetComponent<UISpriteContainer>().sprites;
		List<GameObject> pars = this.GetComponent<GameObjectContainer>().pars;
		List<UIPanel> panels = this.GetComponent<UIPanelContainer>().panels;
		this.logo = sprites[0];
		this.itemFrame = sprites[1];
		this.soul = pars[0];
		this.jinengshu = sprites[2];
		this.detailPanel = panels[0];
		this.lbName = labels[0];
		this.lbDesc = labels[1];
		this.starRoot = pars[1];
	}

	protected override void DoBindValue(string itemName)
	{
		// Every rebind hides the detail panel, including one left open by an earlier press.
		this.detailPanel.gameObject.SetActive(false);
		if (!string.IsNullOrEmpty(itemName))
		{
			this.isNull = false;
			// Any key that starts with "[" is swapped for one fixed key before the lookups below.
			// Icon, title, description and colour then all come from that entry.
			if (itemName.StartsWith("["))
			{
				itemName = "item_tongyongcailiao1";
			}
			AtlasHelper.BindDropSprite(this.logo, itemName, true);
			this.lbName.text = DropHelper.DropTitle(itemName);
			this.lbDesc.text = DropHelper.DropDescription(itemName);
			this.soul.gameObject.SetActive(itemName.StartsWith("soul_") || itemName.StartsWith("chip_"));
			int num = DropHelper.DropColor(itemName);
			StarHelper.ClearStar(this.starRoot);
			// soul_ and wujiang_ keys get the head frame at level 0, shifted 4 units down. All
			// other keys get an item frame coloured by DropColor.
			if (itemName.StartsWith("soul_") || itemName.StartsWith("wujiang_"))
			{
				StarHelper.BindHeadFrame(this.itemFrame, 0, true);
				this.itemFrame.transform.localPosition = new Vector3(0f, -4f, 0f);
			}
			else
			{
				StarHelper.BindItemFrame(this.itemFrame, num, true);
				this.itemFrame.transform.localPosition = new Vector3(0f, 0f, 0f);
			}
			// Only skill_ keys show the extra jinengshu sprite, with an icon chosen from the key.
			if (itemName.StartsWith("skill_"))
			{
				this.jinengshu.gameObject.SetActive(true);
				this.jinengshu.spriteName = DropHelper.jinengshuIcon(itemName);
				return;
			}
			this.jinengshu.gameObject.SetActive(false);
			return;
		}
		else
		{
			StarHelper.ClearStar(this.starRoot);
			this.logo.spriteName = string.Empty;
			this.isNull = true;
			// An empty cell gets the item frame with -1 in place of a colour from DropColor.
			StarHelper.BindItemFrame(this.itemFrame, -1, true);
			this.soul.gameObject.SetActive(false);
			this.jinengshu.gameObject.SetActive(false);
			return;
		}
	}

	private void OnPress(bool isDown)
	{
		if (this.isNull)
			return;

		if (this.depth < 0)
			this.depth = SingletonBehaviour<UIController>.instance.CalcDepthOffset();

		this.detailPanel.depth = this.depth;
		if (isDown)
			NGUITools.SetActive(this.detailPanel.gameObject, true);
		else
			NGUITools.SetActive(this.detailPanel.gameObject, false);
	}
}
