/*
 * Runs the first-payment gift window. Awake takes widgets from the container components and wires
 * the claim and pay buttons. LoadValue fetches the gift response the first time and afterwards
 * reuses the stored one. Binding rebuilds the reward grid and then sets the claim button from
 * ReceivedStatus. A successful claim refreshes the top bar, runs the update callback, re-applies
 * the button state and shows the received items. The static Show opens the window with the reward
 * item asset and calls the instance Show with the update callback. It then hands the window's
 * GameObject to cacheObj.
 */
using System;
using UnityEngine;

public sealed class firstpaygiftUIManager : JiangLiUIBase<firstpaygiftUIManager>
{
	public UIGrid gridFirstPay;
	public UIButton btnGetFirstPay;
	public UISprite btnIcon;
	public OnClickWrapper lingquBtn;
	public OnClickWrapper payBtn;
	private FirstPayGiftResp firstPayGiftResp;

	protected override void Awake ()
	{
		base.Awake ();
		var sprites = GetComponent<UISpriteContainer> ().sprites;
		var buttons = GetComponent<UIButtonContainer> ().buttons;
		var grids = GetComponent<UIGridContainer> ().grids;
		var onClicks = GetComponent<OnClickContainer> ().onClickWrappers;
		this.gridFirstPay = grids [0];
		this.btnGetFirstPay = buttons [0];
		this.btnIcon = sprites [0];
		this.lingquBtn = onClicks [0];
		this.payBtn = onClicks [1];
		this.lingquBtn.onClick = OnGetFirstPayBtnClick;
		this.payBtn.onClick = OnPayBtnClick;
	}

	public static void Show (GameObject parent, GameObject obj, Action update, Action<GameObject> cacheObj)
	{
		Show (parent, obj, "ui_win_firstpaygift", (script) => {
			script.Show (update);
			cacheObj (script.gameObject);
		}, "ui_item_paygift_reward");
	}

	protected override void LoadValue ()
	{
		base.LoadValue ();
		// The response is kept in a field, so only the first load hits the server; later loads
		// just refresh the button.
		if (this.firstPayGiftResp == null) 
		{
			InitFirstPayGift ();
		} else 
		{
			LoadFirstPayGift ();
		}
	}

	private void InitFirstPayGift ()
	{
		SingletonBehaviour<HttpWrapper>.instance.FirstPayGift ((resp) => {
			firstPayGiftResp = resp;
			this.BindFirstPayGift ();
		}, null);
	}

	private void BindFirstPayGift ()
	{
		// Freeing from the last child backwards keeps the remaining indices valid if a freed child
		// leaves the transform.
		for (int i =this.gridFirstPay.transform.childCount-1;i>=0; i--) {
			LocalUtils.Utils.Free (this.gridFirstPay.transform.GetChild (i).gameObject);
		}
		foreach (var item in this.firstPayGiftResp.rewardItemList) {
			var go = SingletonBehaviour<ObjectCache>.instance.CreateObject ("ui_item_paygift_reward", false) as GameObject;
			LocalUtils.Utils.SetActive (go, true);
			LocalUtils.Utils.MakeRelation (go, this.gridFirstPay.gameObject, true);
			var script = go.AddComponent<PayGiftItemRewardProp> ();
			script.BindValue (item, 77);
			NGUITools.SetLayer (go.gameObject, this.gridFirstPay.gameObject.layer);
			script.detailPanel.gameObject.SetActive (false);
		}
		this.gridFirstPay.Reposition ();
		this.gridFirstPay.ScrollView.ResetPosition ();
		// Runs only after the grid is rebuilt, so the button state always follows fresh data.
		LoadFirstPayGift ();
	}

	private void LoadFirstPayGift ()
	{
		// Status 0 clears the icon and disables the button without activating it; 1 shows and
		// enables it with the first icon; 2 shows it disabled with the second icon. Any other
		// value changes nothing.
		switch (this.firstPayGiftResp.ReceivedStatus) {
		case 0:
			this.btnIcon.spriteName = string.Empty;
			DisableButton (this.btnGetFirstPay.gameObject);
			break;
		case 1:
			this.btnGetFirstPay.gameObject.SetActive (true);
			EnableButton (this.btnGetFirstPay.gameObject);
			this.btnIcon.spriteName = "ui_com_lingjiang1";
			this.btnIcon.MakePixelPerfect ();
			break;
		case 2:
			this.btnGetFirstPay.gameObject.SetActive (true);
			DisableButton (this.btnGetFirstPay.gameObject);
			this.btnIcon.spriteName = "ui_com_lingjiang2";
			this.btnIcon.MakePixelPerfect ();
			break;
		}
	}
		
	private void OnGetFirstPayBtnClick (GameObject sender)
	{
		// Names are read before the claim request is sent and passed to the received-item view.
		var allWuJiangNames = SingletonBehaviour<HttpWrapper>.instance.GetAllWuJiangNames ();
		SingletonBehaviour<HttpWrapper>.instance.GetFirstPayGift ((resp) => {
			if (resp.status) {
				SingletonBehaviour<TopWindowContent>.instance.UpdateValueWithOutOther ();
				this.onUpdate ();
				// Re-applies the button state from the stored response; nothing is fetched again
				// here.
				this.LoadFirstPayGift ();
				ReceivedItemView.ShowReceivedItemView (this.gameObject, this.viewObj, this.firstPayGiftResp.rewardItemList, allWuJiangNames, o => this.viewObj = o, true);
			}
		}, null);
	}

	private void OnPayBtnClick (GameObject sender)
	{
		SingletonBehaviour<TopWindowContent>.instance.AddGold (this.gameObject);
	}
}
