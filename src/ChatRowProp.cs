/*
 * Binds one ChatDetail to a chat row: sender name, text, head sprite and VIP badge. Head clicks
 * are reported through onHeadClick with the detail and the clicked object's world position. Awake
 * must run before BindValue, because it fetches the labels and sprites that the binding writes to.
 */
using UnityEngine;
using System;

public sealed class ChatRowProp : MonoBehaviour {
	
	public UILabel content;

	public UILabel sender;
	public UISprite vipIcon;
	public UISprite viplevel;
	public UISprite background;
	public UISprite logo;
	//有点击事件
	public Action<ChatDetail, Vector3> onHeadClick;
	
	private ChatDetail chatDetail;

	private OnClickWrapper onClickWrapper;
	
	void Awake(){
		var labels = GetComponent<UILabelContainer>().labels;

		var sprites =  GetComponent<UISpriteContainer> ().sprites;
		content = labels [0];
		sender = labels [1];
		vipIcon = sprites [0];
		viplevel = sprites [1];
		background = sprites [2];
		logo = sprites [3];

		var onclicks = GetComponent<OnClickContainer>();
		// The click container is optional, and rows without one never raise onHeadClick.
		if (onclicks != null) {
			var onClickWrappers = onclicks.onClickWrappers;
			onClickWrapper = onClickWrappers [0];
			onClickWrapper.onClick = DoOnClick;
		}
	}
	
	private void DoOnClick (GameObject sender) {
		if (onHeadClick != null) {
			onHeadClick (chatDetail, sender.transform.position);
		}
	}
	
	/// <summary>
	/// Empty until BindValue has run.
	/// </summary>
	public string SenderId {
		get {
			if (chatDetail != null) {
				return chatDetail.senderId;
			}
			return string.Empty;
		}
	}

	public void BindValue (ChatDetail detail, bool isMySpeak){
		chatDetail = detail;
		sender.text = detail.sender;
		content.text = detail.context;	

		if (! string.IsNullOrEmpty(detail.textureName)) {
			AtlasHelper.BindDropSprite(logo, detail.textureName, true);
		}
		else {
			// Rows whose detail has no texture name show this fixed head sprite instead.
			AtlasHelper.BindDropSprite(logo, "ui_head_npc54", true);
		}
		
		if (detail.vip > 0) {
			vipIcon.gameObject.SetActive(true);
			viplevel.gameObject.SetActive(true);
			// The level sprite name is built from the VIP level; for example, vip 3 selects
			// ui_com_vip_wenzi3.
			viplevel.spriteName = "ui_com_vip_wenzi" + detail.vip;
			viplevel.MakePixelPerfect();
		}
		else {
			vipIcon.gameObject.SetActive(false);
			viplevel.gameObject.SetActive(false);
		}
		
		if (isMySpeak) {
			// Text wider than 440 pixels (40 times 11) is capped at that width and wraps, and the
			// label grows in height instead.
			if (content.width > 40 * 11) {
				content.overflowMethod = UILabel.Overflow.ResizeHeight;
				content.width = 40 * 11;
			}
		}
		else {
			if (content.width > 40 * 11) {
				content.overflowMethod = UILabel.Overflow.ResizeHeight;
				content.width = 40 * 11;
			}
		}
	}
}
