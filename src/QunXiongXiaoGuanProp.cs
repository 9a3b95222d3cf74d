/*
 * Unity component that draws one xiaoguan slot. Awake takes its widgets from the container
 * components by fixed index, and BindValue must run after that to fill them from the qunxiong
 * table and the player's level. An unlocked slot shows its icon, title and stars and passes clicks
 * on with the bound QunXiongXiaoGuanInfo. A locked slot shows the lock overlay and text and
 * disables the button.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class QunXiongXiaoGuanProp : MonoBehaviour
{
	public UISprite icon;
	public UILabel xiaoGuanTitle;
	public UILabel lockedTitle;
	public GameObject starRoot;
	public OnClickWrapper clickWrapper;
	public GameObject lockedObj;

	private System.Action<QunXiongXiaoGuanInfo> clickXiaoGuan;
	private QunXiongXiaoGuanInfo val;

	/// <summary>
	/// These indexes must match the order in which the prefab's containers list their widgets:
	/// pars[0] is the star root and pars[1] the lock overlay.
	/// </summary>
	private void Awake()
	{
		List<UILabel> labels = GetComponent<UILabelContainer>().labels;
		List<UISprite> sprites = GetComponent<UISpriteContainer>().sprites;
		List<GameObject> pars = GetComponent<GameObjectContainer>().pars;
		List<OnClickWrapper> onClickWrappers = GetComponent<OnClickContainer>().onClickWrappers;

		icon = sprites[0];
		xiaoGuanTitle = labels[0];
		lockedTitle = labels[1];
		starRoot = pars[0];
		clickWrapper = onClickWrappers[0];
		lockedObj = pars[1];
	}

	/// <summary>
	/// Passes the stored val to the callback that the unlocked branch of BindValue set; does
	/// nothing until that has happened.
	/// </summary>
	private void OnXiaoGuanClick(GameObject sender)
	{
		if(clickXiaoGuan != null)
		{
			clickXiaoGuan(val);
		}
	}

	public void BindValue(QunXiongXiaoGuanInfo xiaoGuan, System.Action<QunXiongXiaoGuanInfo> onXiaoGuanClick)
	{
		IResTable t = ResTableContainer.Get(QunXiongTbl.QunXiong_tbl);
		string xiaoGuanKey = QunXiongTbl.GetXiaoGuanKey(xiaoGuan.daguanId, xiaoGuan.id);
		PlayerInfo playerInfo = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo;

		// The slot counts as unlocked when the level equals unlockLevel or exceeds it, so level 10
		// with unlockLevel 10 takes this branch.
		if(playerInfo.Level >= xiaoGuan.unlockLevel)
		{
			icon.gameObject.SetActive(true);
			lockedObj.SetActive(false);
			clickWrapper.onClick = OnXiaoGuanClick;
			clickXiaoGuan = onXiaoGuanClick;
			val = xiaoGuan;
			// icon
			string[] strs = t.GetRow(xiaoGuanKey, new string[] {
				QunXiongTbl.QunXiong_icon,
				QunXiongTbl.QunXiong_title,
			});
			// strs follows the requested column order, so index 1 is the title and index 0 the
			// icon sprite name.
			xiaoGuanTitle.text = strs[1];

			// With one or more stars, the status text is cleared and StarHelper draws the stars
			// under starRoot. With zero stars, the localized unlocked status is shown instead.
			if(xiaoGuan.star > 0)
			{
				lockedTitle.text = string.Empty;
				StarHelper.ShowStar(starRoot, xiaoGuan.star, icon.depth, Vector3.zero, new Vector3(30, 0, 0), 30, true, true);
			}
			else
			{
				lockedTitle.text = Localization.instance.Get("guanqiaStatus_unlock");
			}

			icon.spriteName = strs[0];
			icon.MakePixelPerfect();

			ButtonHelper.SetButtonEnabled(gameObject, true);
		}
		else
		{
			icon.gameObject.SetActive(false);
			lockedObj.SetActive(true);

			string[] strs = t.GetRow(xiaoGuanKey, new string[] {
				QunXiongTbl.QunXiong_title,
				QunXiongTbl.QunXiong_titleLock,
			});

			xiaoGuanTitle.text = strs[0];
			// The titlelock column holds a format string whose {0} receives unlockLevel.
			lockedTitle.text = string.Format(strs[1], xiaoGuan.unlockLevel);

			ButtonHelper.SetButtonEnabled(gameObject, false);
		}
	}
}
