/*
 * Shows one opponent card with name, level, rank, VIP badge and guild name, plus a selection
 * marker and effect. BindValue stores the card's index, the opponent and the click callback, and a
 * click reports that index and opponent back. CheckValue is called on every card with the selected
 * index, and only the matching card shows its marker and plays its effect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 王者 - 1 个对手
/// </summary>
public sealed class WangZheOneOppScript : MonoBehaviour
{
	public UILabel playerName;
	public UILabel level;
	public UILabel rank;
	public GameObject checkedObj;
	public OnClickWrapper onClickWrapper;
	public UISprite vipIcon;
	public UISprite vipLevelIcon;
	public GameObject armyObj;
	public UILabel armyName;
	public UI3DFX fx;
	private Action<int, WangZheOpp> onClickEvent;
	private WangZheOpp opp;
	private int index;

	/// <summary>
	/// Each container must hold enough entries: four labels, two objects, one click wrapper, two
	/// sprites and one effect.
	/// </summary>
	void Awake ()
	{
		List<UILabel> labels = GetComponent<UILabelContainer> ().labels;
		List<GameObject> objs = GetComponent<GameObjectContainer> ().pars;
		List<OnClickWrapper> onClicks = GetComponent<OnClickContainer> ().onClickWrappers;
		List<UISprite> sprites = GetComponent<UISpriteContainer> ().sprites;

		this.playerName = labels [0];
		this.level = labels [1];
		this.rank = labels [2];
		this.checkedObj = objs [0];
		this.onClickWrapper = onClicks [0];
		this.vipIcon = sprites [0];
		this.vipLevelIcon = sprites [1];
		this.armyObj = objs [1];
		this.armyName = labels [3];
		this.fx = GetComponent<UI3DFxContainer> ().ui3dFx [0];
	}

	private void DoOnClick (GameObject sender)
	{
		// BindValue must run first, or the callback is null.
		this.onClickEvent (this.index, this.opp);
	}

	public void CheckValue (int checkIndex)
	{
		this.checkedObj.SetActive (this.index == checkIndex);
		if (this.index == checkIndex) {
			// Play only if not already playing, so repeated selection of the same card does not
			// restart the effect.
			if (!this.fx.IsPlaying) {
				this.fx.Play ();
			}
		} else {
			this.fx.Stop ();
		}
	}

	public void BindValue (int index, WangZheOpp opp, Action<int, WangZheOpp> onClickEvent)
	{
		this.index = index;
		this.opp = opp;
		this.onClickEvent = onClickEvent;
		this.onClickWrapper.onClick = this.DoOnClick;
		this.playerName.text = opp.nickName;
		// Level text is formatted by StarHelper.LevelFormat.
		this.level.text = StarHelper.LevelFormat (opp.level);
		this.rank.text = opp.rank.ToString ();
		if (opp.vipLevel > 0) {
			this.vipIcon.gameObject.SetActive (true);
			this.vipLevelIcon.gameObject.SetActive (true);
			// Badge sprite name is the prefix plus the VIP level, e.g. vipLevel 3 gives
			// "ui_com_vip_wenzi3".
			this.vipLevelIcon.spriteName = "ui_com_vip_wenzi" + opp.vipLevel;
			this.vipLevelIcon.MakePixelPerfect ();
		} else {
			this.vipIcon.gameObject.SetActive (false);
			this.vipLevelIcon.gameObject.SetActive (false);
		}
		// Guild row is shown only when the guild name is neither null nor empty.
		if (!string.IsNullOrEmpty (opp.armyName)) {
			this.armyObj.SetActive (true);
			this.armyName.text = opp.armyName;
		} else {
			this.armyObj.SetActive (false);
		}
	}

}
