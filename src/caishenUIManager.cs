using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LocalUtils;

/// <summary>
/// Runs the CaiShen activity window. Loading first asks the server for the activity state, binds it
/// and then requests a refresh. Two coroutines started by name then run: one refreshes the reward
/// log every 30 seconds, and one counts down endTime each second and then either marks the activity
/// ended or reloads it. The claim button checks the time window, whether the reward is already
/// claimed and the player's gold. It then calls the server, reports any gold gain to the SDK helper
/// and shows the gold received. myResp is the shared state that each callback replaces.
/// </summary>
public sealed class caishenUIManager : JiangLiUIBase<caishenUIManager> {
	public GameObject timeObj;
	public GameObject endObj;
	public UILabel timeLabel;
	public UILabel leaveDayLabel;
	public UILabel leaveTimeLabel;
	public UILabel needGold;
	public GameObject lingquBtn;
	public List<UILabel> rewardLabels;
		
	private CaiShenResp myResp;
	
	protected override void Awake ()
	{
		base.Awake ();
		
		var gobjs = GetComponent<GameObjectContainer>().pars;
		
		// Two label containers are expected: the first for the time and gold labels, the second
		// for the reward log rows.
		var lbs = GetComponents<UILabelContainer>();
		
		var labels = lbs[0].labels;
		
		timeObj = gobjs[0];
		endObj = gobjs[1];
		
		timeLabel = labels[0];
		leaveDayLabel = labels[1];
		leaveTimeLabel = labels[2];
		
		needGold = labels[3];
		
		lingquBtn = gobjs[2];
		
		lingquBtn.GetComponent<OnClickWrapper>().onClick = OnGetBtnClick;
		rewardLabels = lbs[1].labels;
	}
	
	public static void Show(GameObject parent,GameObject obj, Action update, Action<GameObject> cacheObj)
	{
		// Loads the ui_win_caishen window with the ui_item_huodonggift asset, starts it with the
		// update action and hands its GameObject to cacheObj.
		Show(parent, obj, "ui_win_caishen",(script)=>{
			script.Show(update);
			cacheObj(script.gameObject);
		}, new string[]{"ui_item_huodonggift"});
	}
	

	protected override void LoadValue()
	{
		base.LoadValue();
		InitValue();
		
		// Coroutines are started by name, so these strings must match the method names exactly.
		StartCoroutine("syncRewardItems");
		StartCoroutine("ShowTime");
	}
	
	private void InitValue()
	{
		SingletonBehaviour<HttpWrapper>.instance.InitCaiShen((resp)=>{
			this.myResp = resp;
			BindValue();
			RefreshCaiShen();
		}, null);
	}
	
	private void RefreshCaiShen(){
		SingletonBehaviour<HttpWrapper>.instance.RefreshCaiShen ((refreshResp)=>{
			this.myResp = refreshResp;
			BindValue();
		}, null);
	}	
	
	private void BindValue()
	{
		// Callbacks can come back after the window is destroyed or hidden; in that case binding is
		// skipped.
		if(this != null && gameObject != null && gameObject.activeInHierarchy)
		{
			timeLabel.text = String.Format("{0}--{1}", myResp.startTimeString, myResp.endTimeString);
			
			timeObj.SetActive(myResp.timesup);
			endObj.SetActive(!myResp.timesup);
			
			needGold.text = myResp.needGold.ToString();	
			
			ButtonHelper.SetButtonEnabledOrangeExt(lingquBtn, !myResp.allRecieved,false);
			
			// Example: with 5 labels and 3 log items, labels 0-2 get formatted rows and labels 3-4
			// are cleared.
			for (int i = 0; i < rewardLabels.Count; i++) {
				if (i < myResp.rewardItemList.items.Count) {
					rewardLabels [i].text = getRewardText (myResp.rewardItemList.items [i]);
				} else {
					rewardLabels[i].text = string.Empty;
				}
			}
		}
	}
	
	IEnumerator ShowTime()
	{
		int myCountTime =0;
		var endTime = myResp.endTime;
		
		var endT = Localization.instance.Get("day");

		// The loop stops early once the counter reaches 2. The counter goes up each time endTime
		// is unchanged since the last pass, and it is never reset.
		while(this != null && myResp.endTime > 0 && this.enabled)
		{
			if(myResp.endTime == endTime)
			{
				myCountTime++;
				if(myCountTime >= 2)
					break;
			}
			
			endTime = myResp.endTime;
			
			// endTime is read as remaining milliseconds. Example: 90,061,000 ms is 1 day, 1 h, 1
			// min and 1 s, so the day label shows 1 and each of h, m and s is 1 before
			// CompleteZero.
			TimeSpan span = TimeSpan.FromMilliseconds(myResp.endTime);
			
			int h = span.Hours;
			int m = span.Minutes;
			int s = span.Seconds;
			
			if(span.Days > 0)
			{
				leaveDayLabel.text = span.Days.ToString();
				leaveTimeLabel.text = endT + String.Format("{0}:{1}:{2}", CompleteZero(h), CompleteZero(m), CompleteZero(s));
			}
			else
			{
				leaveDayLabel.text = string.Empty;
				leaveTimeLabel.text = String.Format("{0}:{1}:{2}", CompleteZero(h), CompleteZero(m), CompleteZero(s));
			}

			yield return new WaitForSeconds(1f);
		}
		
		// If time ran out, the ended view shows; otherwise the state is reloaded from the server.
		if(myResp.endTime <= 0)
		{
			timeObj.SetActive(false);
			endObj.SetActive(true);
		}else
		{
			SingletonBehaviour<HttpWrapper>.instance.InitCaiShen((resp)=>{
				this.myResp = resp;
				BindValue();
			}, null);
		}
	}
	
	IEnumerator syncRewardItems()
	{
		while(true)
		{
			// Refreshes every 30 seconds for as long as the coroutine runs.
			RefreshCaiShen();
			
			yield return new WaitForSeconds(30f);
		}
	}
	
	private string getRewardText (CaiShenRewardItem item)
	{
		return String.Format (Localization.instance.Get("caishenreward"), item.playerName, item.useGold, item.rewardGold);
	}

	
	public void OnGetBtnClick(GameObject sender)
	{
		// Claiming needs startTime at or below zero and endTime above zero; otherwise the
		// activity-ended hint shows.
		if(myResp.startTime <= 0 && myResp.endTime > 0)
		{
		if(!myResp.allRecieved)
		{
			if(SingletonBehaviour<TopWindowContent>.instance.CheckGold(myResp.needGold))
			{
				var wrapper = SingletonBehaviour<HttpWrapper>.instance;
				// beforeGold is taken before the request so that only the gold gained is reported.
				// Example: 100 before and 250 after reports 150.
				var beforeGold = wrapper.PlayerInfo.gold;
				List<string> allWuJiangNames = SingletonBehaviour<HttpWrapper>.instance.GetAllWuJiangNames ();
				SingletonBehaviour<HttpWrapper>.instance.RewardCaiShen((resp)=>{
					
					if(resp.success)
					{
						if(resp.playerInfo.gold > beforeGold){
							SingletonBehaviour<GenSDKHelper>.instance.give(wrapper.serverDbName, wrapper.serverName, wrapper.PlayerInfo.playerId , wrapper.PlayerInfo.nickName, resp.playerInfo.gold - beforeGold ,"RewardCaiShen", wrapper.PlayerInfo.gold);
						}
						BindValue();
						
						SingletonBehaviour<TopWindowContent>.instance.UpdateValue();
						
						List<RewardItem> rewards = new List<RewardItem>();
						
						// The dialog shows rewardGold from the server reply as a single gold item.
						rewards.Add(new RewardItem(){itemName = "money_gold", count = resp.rewardGold});
						
						ReceivedItemView.ShowReceivedItemView(gameObject, viewObj, rewards, allWuJiangNames, (o)=>{
							viewObj = o;
						},false);
					}
				}, null);	
			}
		}else
		{	
			SingletonBehaviour<FloatView>.instance.Show(Localization.instance.Get ("caishenallreceived"),2f,0.5f);		
		}
		}else
		{	
			SingletonBehaviour<FloatView>.instance.Show(Localization.instance.Get ("huodongjieshu"),2f,0.5f);		
		}
	}
}
