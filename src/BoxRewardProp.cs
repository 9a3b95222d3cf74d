/*
 * Shows one reward box. BindValue sets the status icon, the effect, the required count and up to
 * three reward slots, and stores a click callback. Pressing and holding opens a detail panel above
 * the other UI.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public sealed class BoxRewardProp : MonoBehaviour
{
	public UISprite icon;
	public UILabel count;
	public List<RewardItemProp> items;
	public UIPanel detailPanel;
	public OnClickWrapper clickWrapper;
	
	public UI3DFX fx;
	
	void Awake()
	{
		var labels =	GetComponent<UILabelContainer>().labels;
		var sprites = GetComponent<UISpriteContainer>().sprites;
		var pars = GetComponent<GameObjectContainer> ().pars;
		var panels = GetComponent<UIPanelContainer>().panels;
		var onClickWrappers = GetComponent<OnClickContainer>().onClickWrappers;
		var ui3dFx = GetComponent<UI3DFxContainer>().ui3dFx;
		
		this.icon = sprites [0];
		this.count = labels [0];
		this.detailPanel = panels [0];
		this.clickWrapper = onClickWrappers [0];
		
		// Three RewardItemProp slots are created here on pars 0 to 2, and BindValue fills them in
		// order.
		items = new List<RewardItemProp>(); 
		items.Add(pars [0].AddComponent<RewardItemProp> ());
		items.Add(pars [1].AddComponent<RewardItemProp> ());
		items.Add(pars [2].AddComponent<RewardItemProp> ());
		
		this.fx = ui3dFx [0];
		detailPanel.gameObject.SetActive(false);
	}
	
	private BoxRewardItem myVal;
	
	/// <summary>
	/// Passes the value stored by the latest BindValue to the callback given with it.
	/// </summary>
	private void DoClick (GameObject sender)
	{
		if (clickAction != null) {
			clickAction(myVal);
		}
	}
	
	private Action<BoxRewardItem> clickAction;
	
	public void BindValue (int index, BoxRewardItem val, Action<BoxRewardItem> clickEvent)
	{
		this.myVal = val;
		this.clickWrapper.onClick = DoClick;
		this.clickAction = clickEvent;
		
		icon.spriteName = BoxRewardTbl.getCanNotReceiveIcon(index, val.status);
		icon.MakePixelPerfect ();
		
		// Only status 1 plays the effect, and it is not restarted if it is already playing. Any
		// other status stops it.
		if(val.status==1){
			if(!fx.IsPlaying){
				fx.Play();
			}
		}else{
			fx.Stop ();
		}
		
		count.text = val.needCount.ToString ();
		
		for (var i = 0; i < items.Count; i++) {
			// Reward items beyond the three slots are not shown, and unused slots are hidden.
			if (i < val.rewardItems.Count) {
				items [i].gameObject.SetActive (true);
				items [i].BindValue (val.rewardItems [i], false);
			} else {
				items [i].gameObject.SetActive (false);
			}
		}
	}
	
	/// <summary>
	/// -1 means the detail panel depth has not been computed yet.
	/// </summary>
	private int depth = -1;
	
	private void OnPress (bool isDown)
	{
		// The depth is computed on the first press and reused after that.
		if (depth < 0) {
			depth = SingletonBehaviour<UIController>.instance.CalcDepthOffset () + 1;
		}
		
		detailPanel.depth = depth;
		detailPanel.gameObject.SetActive (isDown);
	}

}
