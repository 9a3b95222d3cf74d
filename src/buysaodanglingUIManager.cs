/*
 * Runs a dialog for buying saodangling items. A slider and plus and minus buttons keep the count
 * between 1 and the server maximum, while the labels show the unit price, count and total. Buying
 * checks gold, asks for confirmation, reports the spend to the SDK helper and calls the server. On
 * success it shows the received items, runs the caller's onUpdate action and refreshes the top
 * bar.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LocalUtils;
public sealed class buysaodanglingUIManager : UIManager
{

	public UILabel	priceLabel;
	public UILabel	countLabel;
	public UILabel	totalPriceLabel;
	public UISlider	slider;
	
	/// <summary>
	/// buyCount stays in 1..max; sliderValue stays 0 and marks the slider's zero position.
	/// </summary>
	int	buyCount;
	int	price;
	int max;
	float sliderValue;
	
	Action onUpdate;
	
	GameObject viewObj;
	
	private void Awake ()
	{
		ShowWindowAni = true;
		BackWindowAni = true;
		ShowShadow = true;
		
		this.resetTopWindow = true;
		

		List<UILabel> labels = GetComponent<UILabelContainer>().labels;
		List<UISlider> sliders = GetComponent<UISliderContainer>().sliders;
		
		
		priceLabel = labels[0];
		countLabel = labels[1];
		totalPriceLabel = labels[2];
		
		slider =  sliders[0];

	}
	
	protected override void DoInitShow(object[] pars, Action onFinished) {
	
		// pars[0] is cast with as, so a missing or wrong-typed action gives null, and null is
		// checked before onUpdate is called.
		onUpdate = pars[0] as Action;
		
		InitValue ();
		onFinished();
	}
	
	
	
	protected override void DoAfterEnable() {
		SingletonBehaviour<Shadow>.instance.BindBackgroundClickAction(OnCloseBtnClick);	
	}
	
	
	public void InitValue ()
	{
		SysInfo info = SingletonBehaviour<HttpWrapper>.instance.SysInfo;		
			
		max = info.saodanglingMaxBuyCount;
		price = info.saodanglingPrice;
		
		priceLabel.text = String.Format("{0}", price);
		countLabel.text = String.Format("1/{0}", max);

		
		totalPriceLabel.text = String.Format("{0}", price);
		
		buyCount = 1;
		slider.value = 0;
		sliderValue = 0;
		
		// max+1 steps gives positions 0, 1/max, ..., 1, one for each count from 0 to max.
		slider.numberOfSteps = max + 1;
		
				// Clearing first stops repeated InitValue calls from stacking handlers.
				slider.onChange.Clear();
		EventDelegate.Add(slider.onChange,()=>{
			
			// Example: with max 10 and the slider at 0.34, Math.Round(3.4) gives 3, so the count
			// shows 3/10 and the total is price*3.
			if(!Utils.Equals(sliderValue, slider.value, 0.001f))
			{
				buyCount = (int) Math.Round((double) slider.value * max);			
				countLabel.text = String.Format("{0}/{1}", buyCount, max);
				totalPriceLabel.text = String.Format("{0}",price * buyCount );
			}
			else
			{
				// When the slider is at the zero mark, it is pushed up to one step, so the count
				// cannot drop below 1.
				slider.value = 1F/max;
			}
		});
	}
	
	
	
	
	

	private void OnCloseBtnClick(GameObject sender)
	{
		ReturnBack(gameObject, null);
	}
	
	private void OnBuyBtnClick(GameObject sender)
	{	
		var localization = Localization.instance;
		
				// The total price buyCount*price is checked against the player's gold, and the
				// same total is shown in the confirm dialog and passed to consume.
				if(SingletonBehaviour<TopWindowContent>.instance.CheckGold(buyCount * price))
		{	
			ShowBuyCountAlertView(localization.Get("tip"), String.Format(localization.Get("confirmbuysaodangling"), buyCount), buyCount * price,
			                localization.Get("cancel"), null, localization.Get("sure"), ()=>{
				
												
				var wrapper = SingletonBehaviour<HttpWrapper>.instance;
				
				List<string> allWuJiangNames = wrapper.GetAllWuJiangNames ();
				
								SingletonBehaviour<GenSDKHelper>.instance.consume(wrapper.serverDbName, wrapper.serverName, wrapper.PlayerInfo.playerId , wrapper.PlayerInfo.nickName, buyCount * price, "BuySaodangling", wrapper.PlayerInfo.gold, 1);
				wrapper.BuySaodangling (buyCount,(success)=>{
					if(success)
					{
						var rewards = new List<RewardItem>(); 
						// The reward shown is built on the client from buyCount rather than taken
						// from the server reply.
						rewards.Add(new RewardItem(){itemName = "item_xiaohao_saodangling",count = buyCount});
						
						ReceivedItemView.ShowReceivedItemView(gameObject, viewObj, rewards, allWuJiangNames , (o)=>{
							viewObj = o;
						}, false);
						
						
						if(onUpdate != null)
							onUpdate();
						
						SingletonBehaviour<TopWindowContent>.instance.UpdateValue();
					}
				}, null);
			}, false, "ui_com_yuanbao1");
		}
		
	}
	
	private void OnAddClick(GameObject sender)
	{
		if(buyCount >= max)
			return ;
		
		buyCount ++;
	
		countLabel.text = String.Format("{0}/{1}", buyCount, max);
		totalPriceLabel.text = String.Format("{0}",price * buyCount );
		// The slider is set to count/max, so that round(value*max) maps back to the same count.
		// Example: 3/10 gives 0.3.
		slider.value = (float) buyCount / max;
	}
	
	private void OnReduceClick(GameObject sender)
	{		
		if(buyCount <= 1)
			return ;
		buyCount--;

		countLabel.text = String.Format("{0}/{1}", buyCount, max);
		totalPriceLabel.text = String.Format("{0}",price * buyCount );
		
		slider.value = (float) buyCount / max;
	}
	
	protected override string groupName {
		get {
			return "BuySaoDangLing";
		}
	}
}
