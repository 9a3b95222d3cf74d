/*
 * Equipment card used as the before and after preview in the upgrade window. Awake adds the third
 * label and the first two sprites to the inherited ItemBase wiring. Both bind methods clear the
 * inherited isNull flag, set the frame and icon, and take the name and description from the
 * "equip" table.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class EquipItem : ItemBase
{
	public UISprite logo;

	public UISprite frame;

	public UILabel title;

	protected override void Awake()
	{
		base.Awake();
		List<UILabel> labels = this.GetComponent<UILabelContainer>().labels;
		List<UISprite> sprites = this.GetComponent<UISpriteContainer>().sprites;
		this.title = labels[2];
		this.logo = sprites[0];
		this.frame = sprites[1];
	}

	public void BindLevelUp(string equipName, int breakLevel, int equipLevel)
	{
		this.isNull = false;
		StarHelper.BindWeaponFrame(this.frame, breakLevel, true);
		AtlasHelper.BindEquipSprite(this.logo, equipName, true);
		// The title shows the level passed in, so the same card can preview either the current
		// level or the next one.
		this.title.text = StarHelper.LevelFormat(equipLevel);
		this.lbName.text = ResTableFullNameWrapper.GetItem("equip", equipName, "title");
		this.lbDesc.text = ResTableFullNameWrapper.GetItem("equip", equipName, "desp");
	}

	public void BindBreakUp(string equipName, int breakLevel, int star, int leaveBreakLevel)
	{
		this.isNull = false;
		StarHelper.BindWeaponFrame(this.frame, breakLevel, true);
		AtlasHelper.BindEquipSprite(this.logo, equipName, true);
		string item = ResTableFullNameWrapper.GetItem("equip", equipName, "title");
		// The title is coloured by star and gets a "+N" line only when leaveBreakLevel is
		// positive. For example, 3 gives "\n+3", while 0 or a negative value adds nothing.
		this.title.text = string.Format("[{0}]{1}{2}[-]", StarHelper.LabelColor(star), item, (leaveBreakLevel <= 0) ? string.Empty : ("\n+" + leaveBreakLevel + string.Empty));
		this.lbName.text = item;
		this.lbDesc.text = ResTableFullNameWrapper.GetItem("equip", equipName, "desp");
	}
}
