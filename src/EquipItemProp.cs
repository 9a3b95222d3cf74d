/*
 * One equipment tab (weapon, cloth or accessory) in the upgrade window. It shows the icon, a
 * star-coloured name, the level and the frame, plus a selection marker, a hint marker and an
 * effect. Awake reads the widgets by index; the third label is optional. BindValue picks the slot
 * from bindType, marks the tab as selected when bindType equals currentType, and then fills the
 * display, the hint and the next-breakup label in that order. The hint is decided by upgradeType:
 * 1 asks wujiangdetailUIManager whether a breakup is possible, and 2 asks whether a level-up is
 * possible.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class EquipItemProp : MonoBehaviour
{
	public UISprite icon;

	public UISprite frame;

	public UILabel equipName;

	public UILabel level;

	public UILabel nextBreakupLevel;

	public GameObject selected;

	public GameObject hint;

	public UI3DFX fx;

	private void Awake()
	{
		List<UILabel> labels = base.GetComponent<UILabelContainer>().labels;
		List<UISprite> sprites = base.GetComponent<UISpriteContainer>().sprites;
		List<GameObject> pars = base.GetComponent<GameObjectContainer>().pars;
		List<UI3DFX> ui3dFx = base.GetComponent<UI3DFxContainer>().ui3dFx;
		this.icon = sprites[0];
		this.frame = sprites[1];
		this.equipName = labels[0];
		this.level = labels[1];
		// Some prefabs have only two labels. nextBreakupLevel then stays null, and
		// LoadNextBreakLevel skips its work.
		if (labels.Count >= 3)
		{
			this.nextBreakupLevel = labels[2];
		}
		this.selected = pars[0];
		this.hint = pars[1];
		this.fx = ui3dFx[0];
	}

	public void BindValue(WuJiang wuJiang, int upgradeType, int bindType, int currentType)
	{
		// Only unselected tabs stop their effect. The selected tab leaves its effect as it is.
		if (bindType == currentType)
		{
			this.selected.SetActive(true);
		}
		else
		{
			this.selected.SetActive(false);
			this.fx.Stop();
		}
		// bindType 0 is the weapon, 1 the cloth and 2 the accessory. Any other value changes only
		// the selection marker.
		switch (bindType)
		{
		case 0:
			this.LoadWeapon(wuJiang.weapon);
			this.LoadHint(wuJiang, wuJiang.weapon, upgradeType, wuJiang.weaponMat1, wuJiang.weaponMat2, wuJiang.nextBreakWeaponLevel);
			this.LoadNextBreakLevel(wuJiang, wuJiang.nextBreakWeaponLevel, wuJiang.weapon.detail);
			return;
		case 1:
			this.LoadEquip(wuJiang.cloth);
			this.LoadHint(wuJiang, wuJiang.cloth, upgradeType, wuJiang.clothMat1, wuJiang.clothMat2, wuJiang.nextBreakClothLevel);
			this.LoadNextBreakLevel(wuJiang, wuJiang.nextBreakClothLevel, wuJiang.cloth.detail);
			return;
		case 2:
			this.LoadEquip(wuJiang.accessory);
			this.LoadHint(wuJiang, wuJiang.accessory, upgradeType, wuJiang.accMat1, wuJiang.accMat2, wuJiang.nextBreakAccLevel);
			this.LoadNextBreakLevel(wuJiang, wuJiang.nextBreakAccLevel, wuJiang.accessory.detail);
			return;
		default:
			return;
		}
	}

	private void LoadWeapon(Equipment equip)
	{
		// The weapon icon and title come from detail.modelName, while LoadEquip uses equip.name.
		// This matches how EquipUpgradeUIManager.CurEquipName picks the name.
		AtlasHelper.BindEquipSprite(this.icon, equip.detail.modelName, true);
		this.equipName.text = string.Format("[{0}]{1}[-]", StarHelper.LabelColor(equip.detail.star), ResTableFullNameWrapper.GetItem("equip", equip.detail.modelName, "title"));
		this.level.text = string.Empty + equip.detail.level;
		StarHelper.BindWeaponFrame(this.frame, equip.detail.breakLevel, true);
	}

	private void LoadEquip(Equipment equip)
	{
		AtlasHelper.BindEquipSprite(this.icon, equip.name, true);
		this.equipName.text = string.Format("[{0}]{1}[-]", StarHelper.LabelColor(equip.detail.star), ResTableFullNameWrapper.GetItem("equip", equip.name, "title"));
		this.level.text = string.Empty + equip.detail.level;
		StarHelper.BindWeaponFrame(this.frame, equip.detail.breakLevel, true);
	}

	private void LoadHint(WuJiang wuJiang, Equipment equip, int upgradeType, UseMaterial mat1, UseMaterial mat2, int needLevel)
	{
		// For any upgradeType other than 1 or 2, the hint keeps its current active state.
		if (upgradeType == 1)
		{
			this.hint.SetActive(wujiangdetailUIManager.CanBreakupEquip(wuJiang, equip, mat1, mat2, needLevel));
			return;
		}
		if (upgradeType == 2)
		{
			this.hint.SetActive(wujiangdetailUIManager.CanLevelUpEquip(wuJiang, equip));
		}
	}

	private void LoadNextBreakLevel(WuJiang wuJiang, int nextBreakLevel, EquipAttrDetail attrDetail)
	{
		if (null != this.nextBreakupLevel)
		{
			Localization localization = Localization.instance;
			// The label shows only while the hero's level is below the required level and the
			// break level is below the system's maxEquipStar. For example, hero level 30 with a
			// next breakup level of 40 shows the text formatted with 40.
			if (wuJiang.detail.level < nextBreakLevel && attrDetail.breakLevel < SingletonBehaviour<HttpWrapper>.instance.SysInfo.maxEquipStar)
			{
				this.nextBreakupLevel.gameObject.SetActive(true);
				this.nextBreakupLevel.text = string.Format(localization.Get("equipBreakupLevel"), nextBreakLevel);
				return;
			}
			this.nextBreakupLevel.gameObject.SetActive(false);
		}
	}
}
