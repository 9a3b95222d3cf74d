/*
 * List item for one DaGuanIndex. Binding fills the name from the pve_daguan table and shows the
 * lock and hint markers. The check state switches the icon between the table's enabled and
 * disabled sprite columns, and a locked entry refuses both clicks.
 */
using UnityEngine;

public sealed class PVEDaGuanItem : CheckedItemBase<DaGuanIndex>
{
	public const string pveDaguan_icon = "icon";
	public const string pveDaguan_disableicon = "disableicon";

	public GameObject lockSprite, hint;
	private UISprite icon;

	/// <summary>
	/// References are read by position, so the order of entries in each container component must
	/// match these indexes.
	/// </summary>
	private void Awake()
	{
		var labels = GetComponent<UILabelContainer>().labels;
		var pars = GetComponent<GameObjectContainer>().pars;
		var clicks = GetComponent<OnClickContainer>().onClickWrappers;
		var sprites = GetComponent<UISpriteContainer>().sprites;

		onDetailClick = clicks[0];
		btnLabel = labels[0];
		lockSprite = pars[0];
		hint = pars[1];
		icon = sprites[0];
	}

	public override bool CanClickDetail()
	{
		return !Value.locked;
	}

	public override bool CanClickBtn()
	{
		return !Value.locked;
	}

	protected override void afterCheck(bool isChecked)
	{
		var daguanStr = PVEHelper.GetDaGuanKey(Value.id);
		if (isChecked)
		{
			icon.spriteName = ResTableFullNameWrapper.GetItem("pve_daguan", daguanStr, pveDaguan_icon);
		}
		else
		{
			icon.spriteName = ResTableFullNameWrapper.GetItem("pve_daguan", daguanStr, pveDaguan_disableicon);
		}
	}

	protected override void DoBindValue(DaGuanIndex val)
	{
		var daguanStr = PVEHelper.GetDaGuanKey(val.id);
		btnLabel.text = ResTableFullNameWrapper.GetItem("pve_daguan", daguanStr, "name");

		lockSprite.SetActive(val.locked);
		if (val.locked)
		{
			lockSprite.SetActive(true);
		}
		else
		{
			lockSprite.SetActive(false);
		}

		// Binding always starts with the disabled icon; afterCheck sets the enabled one when the
		// item is checked.
		icon.spriteName = ResTableFullNameWrapper.GetItem("pve_daguan", daguanStr, pveDaguan_disableicon);

		// The hint shows when any box status equals 1, the status that PVEStarRewardProp labels
		// with the "daguanrewardcanreceive" text.
		hint.SetActive(val.boxStatusList.Exists(status => status == 1));
	}

}
