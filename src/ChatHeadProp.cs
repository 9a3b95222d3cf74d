/*
 * Clickable head icon that passes its wujiangId to the handler set by BindItemClick on each click.
 * A later BindItemClick call replaces the earlier handler.
 */
using UnityEngine;
using System;

public sealed class ChatHeadProp : MonoBehaviour {
	
	public UISprite head;
	public OnClickWrapper onItemClick;
	public string wujiangId;
	
	private Action<string> doClick;

	void Awake () {
		var sprites = GetComponent<UISpriteContainer> ().sprites;

		var onclicks = GetComponent<OnClickContainer> ().onClickWrappers;

		head = sprites [0];
		onItemClick = onclicks [0];
	}
	
	public void BindItemClick (Action<string> doClickAction) {
		this.doClick = doClickAction;
		onItemClick.onClick = DoActionClick;
	}
	
	private void DoActionClick (GameObject obj) {
		if (doClick != null) {
			doClick (wujiangId);
		}
	}
}
