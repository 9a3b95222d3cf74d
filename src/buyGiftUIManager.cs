/*
 * Runs a daily paid gift window. On show it caches the received-item asset, asks the server for
 * the gift state and fills in the title, description and item list. The pay button checks a config
 * flag and whether a gift is offered, and records the VIP level. It then chains the buy,
 * create-order and pay callbacks and checks the gift state again. That recheck shows the rewards
 * and may open a VIP level-up window before closing. The resp field, which holds the latest check
 * result, is shared by all these steps.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LocalUtils;

public sealed class buygiftUIManager : UIManager
{
	private UI3DFX starFx;
								private UI3DFX titleFx;
	private GameObject scrollObj;
	private UIGrid grid;
	private ReceivedItemScrollList receiveList;
														/// <summary>
														/// Latest checkBuyGift result; it is read by
														/// BindValue, doBack, ReceivedBack and the pay
														/// callback.
														/// </summary>
														private CheckBuyGiftResp resp;
	private GameObject viewObj;
	/// <summary>
	/// VIP level taken just before a purchase, so ReceivedBack can tell whether the purchase raised
	/// it.
	/// </summary>
	private int oldVip;
		private GameObject payBtn;
	private UILabel lbTitle;
	private UILabel lbDesp;
	private List<string> allWuJiangNames;
	
	/// <summary>
	/// Depends on each container's order: effects 0 and 1 are star and title, objects 0 and 1 are
	/// scroll area and pay button, labels 0 and 1 are title and description.
	/// </summary>
	protected override void InitOther ()
	{
		ShowWindowAni = true;
		BackWindowAni = true;
		ShowShadow = true;
		
		var fxs = GetComponent<UI3DFxContainer>().ui3dFx;
		starFx = fxs[0];
		titleFx = fxs[1];
		
		grid = GetComponent<UIGridContainer> ().grids[0];	
		
		var gobjs = GetComponent<GameObjectContainer> ().pars;
		
		scrollObj = gobjs[0];
		receiveList = scrollObj.AddComponent<ReceivedItemScrollList> ();
		receiveList.grid = grid;
		
	
		payBtn = gobjs[1];
		
		var labels = GetComponent<UILabelContainer>().labels;
		lbTitle = labels[0];
		lbDesp = labels[1];
	}
		
		private void BindValue(Action onFinished)
	{
		// With no gift to show and no reward to hand out, a warning appears and confirming it runs
		// doBack.
		if(!resp.hasShowItem && !resp.hasRewardItem)
		{
			var localization = Localization.instance;
		
			ShowWarning(localization.Get("Hint"),
																				localization.Get("noTodayBuyGift"),
			            localization.Get("sure"),
			             ()=>{
				doBack();
			}, false);
		}
		else
		{
							// Both branches enable the pay button the same way; only an offered
							// gift fills the labels and the item list.
							if(resp.hasShowItem)
			{
								ButtonHelper.SetButtonEnabled(payBtn, true, "ui_com_anniu14","ui_com_anniu15", false);
								var localization = Localization.instance;
								
								lbTitle.text = string.Format(localization.Get("buygift_title"), resp.showItem.price);
								lbDesp.text = string.Format(localization.Get("buygift_desp"), resp.showItem.price, resp.showItem.point);
				receiveList.UpdateList(resp.showItem.items ,0);
				receiveList.Reposition();
			}
			else
			{	
								ButtonHelper.SetButtonEnabled(payBtn, true, "ui_com_anniu14","ui_com_anniu15", false);
			}
			
			if(resp.hasRewardItem)
			{
				var items = resp.buyGiftResp.rewardItems;
			
				// The view callback stores the created object in viewObj for reuse. The close
				// callback runs onFinished, or doBack when none was given.
				ReceivedItemView.ShowReceivedItemView(gameObject, viewObj,items, allWuJiangNames , (o)=>{
					viewObj = o;
				},()=>{
					if(onFinished != null)
						onFinished();
					else
						doBack();
				});
			}
		}
	}
	protected override string groupName {
		get {
			return "buyGift";
		}
	}
	private void doCheckBuyGift(Action checkFinished, Action bindFinished)
	{
		// The names are fetched before the request so that BindValue can pass them to the
		// received-item view.
		allWuJiangNames = SingletonBehaviour<HttpWrapper>.instance.GetAllWuJiangNames ();
				SingletonBehaviour<HttpWrapper>.instance.checkBuyGift((resp)=>{
			this.resp = resp;
			BindValue(bindFinished);
			if(checkFinished != null)
				checkFinished();
		});
	}
	protected override void DoInitShow (object[] pars, Action onFinished)
	{	
				
		// The received-item asset is cached first, because BindValue may build that view.
		// onFinished is passed as checkFinished, so the window reports itself ready only after the
		// first bind.
		SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, ()=>{
			doCheckBuyGift(onFinished,null);
		}, new string[]{"ui_item_receiveditem"});
		
	}
	private void doBack ()
	{		
				// The window closes only while no gift is on offer; a still-offered gift keeps it
				// open.
				if(resp == null || !resp.hasShowItem)
			OnCloseBtnClick(gameObject);
	}

	private void ReceivedBack()
	{	
		var back = new Action(doBack);
		// VIP level-up example: oldVip 2 and new level 3 opens the level-up window with oldVip and
		// doBack. An equal level goes straight to doBack.
		if(resp.hasRewardItem && resp.buyGiftResp.playerInfo.VipLevel > oldVip)
		{
			ShowWindow(gameObject, "ui_win_viplevelup", new object[]{oldVip, back});
		}
		else
		{
			doBack();
		}
	}
	
	
		private bool IsNoPay()
	{
		var config = SingletonBehaviour<ResourceManager>.instance.LoadConfig();
		
		// A missing IsNoPay key means payment is on.
		if(config.ContainsKey("IsNoPay"))
		{
			return (bool) config["IsNoPay"];
		}else
		{
			return false;
		}
	}
	
	
	void OnPayBtnClick (GameObject sender)
	{		
		if(IsNoPay())
		{
			SingletonBehaviour<FloatView>.instance.Show(Localization.instance.Get ("payfunctionnotopen"),2f,0.5f);
			return;
		}
		
		if(!SingletonBehaviour<HttpWrapper>.instance.ShowBuyGift)
		{
			SingletonBehaviour<FloatView>.instance.Show(Localization.instance.Get ("todaynoGift"),2f,0.5f);
			return;
		}	
			
		// oldVip is set before the server call so that it holds the level from before the
		// purchase.
		oldVip  = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.VipLevel;
		allWuJiangNames = SingletonBehaviour<HttpWrapper>.instance.GetAllWuJiangNames ();
		
		var doReceivedBack = new Action(ReceivedBack);

		SingletonBehaviour<HttpWrapper>.instance.doBuyGift(()=>{
			
			// Builds the payment item from the gift currently shown in resp.
			GiftItem item = new GiftItem();
			item.id = resp.showItem.id;
			item.itemId = resp.showItem.itemId;
			item.price = resp.showItem.price;
						// Only when is3rdPay is false does this code create an order, pay it and
						// then check again with ReceivedBack as the bind callback.
						if(!SingletonBehaviour<GenSDKHelper>.instance.is3rdPay) {
				CreateOrderReq req = new CreateOrderReq ();
				req.productId = item.id;
				SingletonBehaviour<HttpWrapper>.instance.CreateOnlyOrder (req, (CreateOrderResp order) => {
					SingletonBehaviour<HttpWrapper>.instance.Pay (item, order.serialNum, (CheckOrderResp resp1) => {
						doCheckBuyGift (null, doReceivedBack);
					});
				}, null);
			}
		});
	}
		
	
	
	protected override void DoEnable() {
		starFx.Play(null);
		titleFx.Play(null);
	}
	
	protected override void DoAfterEnable() {
		// A click on the background shadow closes the window like the close button.
		SingletonBehaviour<Shadow>.instance.BindBackgroundClickAction(OnCloseBtnClick);	
	}
	
	private void OnCloseBtnClick(GameObject sender)
	{			
		ReturnBack(gameObject, null);
	}
}
