/*
 * Shows one XianRenXiaoGuan stage in a UI cell and passes clicks to a callback. Awake takes its
 * widgets from container components by index, so BindValue must run after Awake. BindValue draws
 * either the stage title or a locked overlay, based on the stage and the player's level.
 */
using UnityEngine;
using System;

public sealed class XianRenXiaoGuanProp : MonoBehaviour {
	public UILabel title;
	public OnClickWrapper clickWrapper;
	public GameObject lockedObj;
	public UISprite icon;
	public UILabel lockedLabel;
	public UISprite background;

	Action<XianRenXiaoGuan> clickXiaoGuan;
	XianRenXiaoGuan val;

	/// <summary>
	/// The index order must match the prefab's containers: labels 0 and 1 are title and
	/// lockedLabel, and sprites 0 and 1 are icon and background.
	/// </summary>
	void Awake() {
		var labels = GetComponent<UILabelContainer>().labels;
		var pars = GetComponent<GameObjectContainer>().pars;
		var onClicks = GetComponent<OnClickContainer>().onClickWrappers;
		var sprites = GetComponent<UISpriteContainer>().sprites;
		this.title = labels[0];
		this.clickWrapper = onClicks[0];
		this.lockedObj = pars[0];
		this.icon = sprites[0];
		this.lockedLabel = labels[1];
		this.background = sprites[1];
	}

	void OnXiaoGuanClick(GameObject sender) {
		if (this.clickXiaoGuan != null)
			this.clickXiaoGuan(val);
	}

	public void BindValue(XianRenXiaoGuan xiaoGuan, Action<XianRenXiaoGuan> onXiaoGuanClick) {
		this.clickWrapper.onClick = OnXiaoGuanClick;
		this.clickXiaoGuan = onXiaoGuanClick;
		this.val = xiaoGuan;

		// The sprite number is the id plus one; id 0 gives "ui_com_liezhuan1".
		icon.spriteName = "ui_com_liezhuan" + (xiaoGuan.xiaoguanId + 1);
		icon.MakePixelPerfect();

		// The stage is locked if it is flagged or the player is under unlockLevel. The level
		// message wins over the generic locked text whenever the level is too low.
		if (xiaoGuan.isLocked || HttpWrapper.instance.PlayerInfo.Level < xiaoGuan.unlockLevel) {
			lockedObj.SetActive(true);
			title.text = string.Empty;
			ButtonHelper.SetButtonEnabled(gameObject, false);
			if (HttpWrapper.instance.PlayerInfo.Level < xiaoGuan.unlockLevel) {
				lockedLabel.text = string.Format(Localization.instance.Get("UnLockLevel"), xiaoGuan.unlockLevel);	
			} else {
				var localizStr = Localization.instance.Get("xianren_lockedtitle");
				lockedLabel.text = localizStr;
			}
		} else {
			lockedObj.SetActive(false);
			// The title key uses the zero-based id, unlike the icon name.
			title.text = Localization.instance.Get("xianrenguanqia_" + xiaoGuan.xiaoguanId);
			ButtonHelper.SetButtonEnabled(gameObject, true);
		}
	}
}
