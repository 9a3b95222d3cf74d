/*
 * Shows one BookTech entry in a checkable list. Awake takes its widgets from the container
 * components by index, and DoBindValue fills the name and icon from BookTechTbl and marks inactive
 * techs as locked.
 */
using UnityEngine;

public sealed class BookTechItem : CheckedItemBase<BookTech>
{
	public UISprite icon;
	public UILabel techName;
	public GameObject lockIcon;

	void Awake ()
	{
		var labels = GetComponent<UILabelContainer>().labels;
		var sprites = GetComponent<UISpriteContainer>().sprites;
		var onClickWrappers = GetComponent<OnClickContainer>().onClickWrappers;
		var pars = GetComponent<GameObjectContainer>().pars;
		
		checkObj = pars[0];
		onDetailClick = onClickWrappers[0];
		
		icon = sprites[0];
		techName = labels[0];
		
		lockIcon = pars[1];
	}
	
	protected override void DoBindValue (BookTech val)
	{
		techName.text = BookTechTbl.GetTechName (val.techType);
		BookTechTbl.BindIcon (val.techType, icon, true);
		
		lockIcon.gameObject.SetActive (!val.isActive);
		if (!val.isActive) {
			// Inactive techs get a grey tint of 180/255 (about 0.71) on each channel. Active ones
			// are reset to white because the item can be rebound.
			icon.color = new Color (180f / 255, 180f / 255, 180f / 255);
		} else {
			icon.color = new Color (1f, 1f, 1f);
		}
	}
}
