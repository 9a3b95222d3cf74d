/*
 * Window for the jubaopen activity, showing the time span, a countdown, the required gold, reward
 * lines and a claim button. On show it binds any response from GetJuBaoPenResp, then refreshes
 * from the server every 30 seconds while enabled. Each refresh replaces myResp and rebinds.
 * Claiming checks the activity window, the received state, VIP level and gold, then either offers
 * payment or requests the reward. onUpdate comes from the window's show parameters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using LocalUtils;

public sealed class jubaopenUIManager : UIManager
{
	private static readonly Localization loc = Localization.instance;
	
	public GameObject timeObj;
	public GameObject endObj;
	public GameObject textureObj;
	
	public UILabel timeLabel;
	public UILabel leaveDayLabel;
	public UILabel leaveTimeLabel;
	public UILabel needGold;
	public GameObject lingquBtn;

	public GameObject viewObj;
	
	public List<UILabel> rewardLabels;

	public UI3DFX frontFx;
	public UI3DFX backFx;

	private Action onUpdate;
	private JuBaoPenResp myResp;
	
	protected override void InitOther()
	{
		ShowWindowAni = true;
		BackWindowAni = true;
		ShowShadow = true;
		
		var objs = GetComponent<GameObjectContainer>().pars;
		// Two UILabelContainer components are read in order: the first holds the time, day,
		// remaining-time and gold labels, and the second the reward lines.
		var labels = GetComponents<UILabelContainer>();
		var labelPars = labels[0].labels;

        var fxs = GetComponent<UI3DFxContainer>().ui3dFx;
		
		timeObj = objs[0];
		endObj = objs[1];
		
		timeLabel = labelPars[0];
		leaveDayLabel = labelPars[1];
		leaveTimeLabel = labelPars[2];
		needGold = labelPars[3];
		lingquBtn = objs[2];
        textureObj = objs[3];
		lingquBtn.GetComponent<OnClickWrapper>().onClick = OnGetBtnClick;

		rewardLabels = labels[1].labels;
		

		frontFx = fxs[0];
		backFx = fxs[1];
	}

	protected override void DoInitShow(object[] pars, Action onFinished)
	{
		onUpdate = pars[0] as Action; 
		LoadValue();
		onFinished();
	}

	protected void LoadValue()
	{
		textureObj.SetActive(false);
		if (!frontFx.IsPlaying)
		{
			frontFx.Play();	
		}
		InitValue();
		// Coroutines are started by method name, so renaming syncRewardItems or ShowTime breaks
		// these calls.
		StartCoroutine("syncRewardItems");
	}

	private void InitValue()
	{
		myResp = SingletonBehaviour<HttpWrapper>.instance.GetJuBaoPenResp();
		// A non-null response is bound at once so the window has content while the refresh is
		// pending. Both paths still refresh.
		if(myResp != null)
		{
			BindValue();
			RefreshJuBaoPen();
		}
		else
		{
			RefreshJuBaoPen();
		}
	}

	private void RefreshJuBaoPen()
	{
		SingletonBehaviour<HttpWrapper>.instance.RefreshJuBaoPen(refreshResp =>
		{
			myResp = refreshResp;
			BindValue();
		}, null);
	}

	private void BindValue()
	{
		// Refresh callbacks can arrive after the window is hidden, so binding is skipped unless
		// the object is active in the hierarchy.
		if (this != null && gameObject != null && gameObject.activeInHierarchy)
		{
			StartCoroutine("ShowTime");
			
			timeLabel.text = myResp.startTimeString + "--" + myResp.endTimeString;
			
			timeObj.SetActive(myResp.timesup);
			
			endObj.SetActive(!myResp.timesup);
			
			needGold.text = myResp.needGold.ToString();
			
			// Claim is enabled only when rewards remain and the player's VIP level is at least
			// myResp.vipLevel.
			ButtonHelper.SetButtonEnabledOrangeExt(lingquBtn, !myResp.allRecieved
				&& SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.VipLevel >= myResp.vipLevel, true);
			
			for (int i = 0; i < rewardLabels.Count; i ++)
			{
				// Labels beyond the item count are blanked. With five labels and three items,
				// labels 3 and 4 become empty.
				if (i < myResp.rewardItemList.items.Count)
				{
					rewardLabels[i].text = getRewardText(myResp.rewardItemList.items[i]);
				}
				else
				{
					rewardLabels[i].text = string.Empty;
				}
			}
		}
	}

	private IEnumerator ShowTime()
	{
		var second = 0;
		var leaveTimeLong = myResp.endTime;
		var dayString = Localization.instance.Get("day");
		// endTime is treated as remaining milliseconds and re-read each second, so a refresh that
		// replaces myResp changes the countdown.
		while (myResp.endTime > 0 && enabled)
		{
			// second counts ticks where endTime has not changed since the last tick, and it is
			// never reset. The first tick always counts, so the next unchanged reading ends the
			// loop and triggers a refresh.
			if (myResp.endTime == leaveTimeLong)
			{
				second ++;
				if (second >= 2)
				{
					break;
				}
			}

			leaveTimeLong = myResp.endTime;
			
			// For example, 90061000 ms is 1 day 1 h 1 min 1 s. The day label shows "1" and the
			// time label shows the day word followed by 01:01:01.
			var leaveTime = TimeSpan.FromMilliseconds(myResp.endTime);
			var hours = leaveTime.Hours;
			var minutes = leaveTime.Minutes;
			var seconds = leaveTime.Seconds;
			
			if (leaveTime.Days > 0)
			{
				leaveDayLabel.text = leaveTime.Days.ToString();
				leaveTimeLabel.text = dayString + string.Format("{0}:{1}:{2}", CompleteZero(hours), CompleteZero(minutes), CompleteZero(seconds));
			}
			else
			{
				leaveDayLabel.text = string.Empty;
				leaveTimeLabel.text = string.Format("{0}:{1}:{2}", CompleteZero(hours), CompleteZero(minutes), CompleteZero(seconds));
			}
			
			yield return new WaitForSeconds(1);
		}
		
		// When the time has run out, the window switches to the end view. A stalled countdown
		// requests fresh data instead.
		if (myResp.endTime <= 0)
		{
			timeObj.SetActive(false);
			endObj.SetActive(true);
		}
		else
		{
			RefreshJuBaoPen();
		}
	}

	private IEnumerator syncRewardItems()
	{
		while(enabled)
		{
			RefreshJuBaoPen();
			yield return new WaitForSeconds(30);	
		}
	}
	
	private string getRewardText(JuBaoPenRewardItem item)
	{
		return string.Format(Localization.instance.Get("caishenreward"), item.playerName, item.useGold, item.rewardGold);
	}

	public bool CheckExploreVisitVIP(int needVip)
	{
		if (SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.VipLevel < needVip)
		{
			// Below the required level, a formatted VIP prompt is shown and the button state is
			// set from allRecieved alone.
			var content = string.Format(loc.Get("jubaopenvip"), needVip);
            CheckStatusHelper.ShowVip(content, null);
			ButtonHelper.SetButtonEnabledOrangeExt(lingquBtn, !myResp.allRecieved, true);
			return false;
		}
		
		return true;
	}
	
	public void OnGetBtnClick(GameObject sender)
	{
		// Claims go ahead only when startTime is at most zero and endTime is positive. Otherwise
		// the activity-ended message floats up.
		if (myResp.startTime <=0 && myResp.endTime > 0)
		{
			if (!myResp.allRecieved)
			{
				if (CheckExploreVisitVIP(myResp.vipLevel))
				{
					// With too little gold, a confirm dialog opens. Its sure action starts
					// third-party payment when is3rdPay is set, and otherwise opens ui_win_pay
					// with onUpdate.
					if (SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.gold < myResp.needGold)
					{
						ShowAlertView(loc.Get("tip"), loc.Get("buy_gold"),
							loc.Get("cancel"), null,
							loc.Get("sure"), () =>
						{
							if (SingletonBehaviour<GenSDKHelper>.instance.is3rdPay)
							{
								var helper = SingletonBehaviour<HttpWrapper>.instance;
								SingletonBehaviour<GenSDKHelper>.instance.pay(
								    helper.serverDbName, helper.serverName, helper.PlayerInfo.playerId,
								    helper.PlayerInfo.nickName, 
								    helper.PlayerInfo.Level, helper.PlayerInfo.VipLevel
								);
							}
							else
							{
							    SingletonBehaviour<UIController>.instance.uiManager.ShowWindow(SingletonBehaviour<UIController>.instance.uiManager.gameObject, "ui_win_pay", new object[] { onUpdate }, true, null);
							}
						}, false);
					}
					else
					{
						var allWuJiangNames = SingletonBehaviour<HttpWrapper>.instance.GetAllWuJiangNames();
						SingletonBehaviour<HttpWrapper>.instance.RewardJuBaoPen(resp =>
						{
							if (resp.success)
							{
								if (!textureObj.active)
								{
									textureObj.SetActive(true);
								}
								
								if (!backFx.IsPlaying)
								{
									backFx.Play();
								}

								// CloseFx stops backFx 2.2 seconds after a successful claim.
								StartCoroutine(CloseFx());
								
								BindValue();
								onUpdate();
								var rewardItems = new List<RewardItem>();
                                rewardItems.Add(new RewardItem { itemName = "money_gold", count = resp.rewardGold });
                                
								// The callback stores the created view in viewObj, which is passed
								// back on the next claim.
								ReceivedItemView.ShowReceivedItemView(gameObject, viewObj, rewardItems, allWuJiangNames,
									o => { viewObj = o; }, false);
							}
						}, null);
					}
				}
			}
			else
			{
				SingletonBehaviour<FloatView>.instance.Show(Localization.instance.Get("caishenallreceived"), 2f, 0.5f);
			}
		}
		else
		{
			SingletonBehaviour<FloatView>.instance.Show(Localization.instance.Get("huodongjieshu"), 2f, 0.5f);
		}
	}

	private void OnCloseBtnClick(GameObject sender)
	{
		ReturnBack(gameObject, null);
	}

	protected override void DoAfterEnable()
	{
		SingletonBehaviour<Shadow>.instance.BindBackgroundClickAction(OnCloseBtnClick);
	}

	protected string CompleteZero(int num)
	{
		return num < 10 ? "0" + num : string.Empty + num;
	}

	private IEnumerator CloseFx()
	{
		yield return new WaitForSeconds(2.2f);
		backFx.Stop();
	}
}
