/*
 * List entry that takes two labels, a sprite and a click wrapper by index from its containers in
 * Awake, and forwards clicks to a callback with itself as the argument.
 */
using System;
using UnityEngine;
using LocalUtils;

public sealed class LeftZoneProp : MonoBehaviour
{
	public UILabel zoneFrom;
	public UILabel zoneTo;
	public UISprite choose;

	public OnClickWrapper onItemClick;

	public int zonePartIndex = 0;

	private Action<LeftZoneProp> doClick;
	
	private void Awake()
	{
		var labels = GetComponent<UILabelContainer>().labels;
		var sprites = GetComponent<UISpriteContainer>().sprites;
		var onClickWrappers = GetComponent<OnClickContainer>().onClickWrappers;
		
		zoneFrom = labels[0];
		zoneTo = labels[1];
		
		choose = sprites[0];
		
		onItemClick = onClickWrappers[0];
	}

	public void BindItemClick(Action<LeftZoneProp> doClickAction)
	{
		doClick = doClickAction;
		// onItemClick is assigned in Awake, so this must run after Awake.
		onItemClick.onClick = DoActionClick;
	}
	
	private void DoActionClick(GameObject obj)
	{
		if (doClick != null)
		{
			doClick(this);
		}
	}
}
