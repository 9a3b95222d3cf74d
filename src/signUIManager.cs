/*
 * Drives the monthly sign-in window. It fetches the sign state through HttpWrapper and fills the
 * per-day scroll list, the month header, up to four cumulative reward slots, the month's character
 * and three skill slots. DoInitShow caches the list item prefab before the first bind, while
 * AfterReloadValue only rebinds from a fresh response. Both replace signInitResp, which every
 * binding and button handler reads. After a successful sign or claim, the view is rebound and the
 * optional onUpdate callback given at show time is run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public sealed class signUIManager : UIManager
{
    /// <summary>
    /// Status value meaning a day, or the cumulative reward, can be claimed now.
    /// </summary>
    private const int SIGN_REWARD_READY_TO_SIGN = 1;

    public SignRewardScrollList signRewardScrollList;    
    public UILabel month;
    public UILabel signTotal;

    public UIPanel rewardPanel;
    public RewardItemProp rewardItemProp;
    
    public List<PayGiftItemRewardProp> totalRewardProps;

    public SignWuJiangItem signWuJiangItem;

    public List<SummonSkillProp> skillProps;

    public GameObject totalRewardBtn;
    public UILabel totalRewardCount;

    private SignInitResp signInitResp;
    private Action onUpdate;
    private GameObject viewObj;

    protected override void InitOther()
    {
        ShowWindowAni = true;
        BackWindowAni = true;
        ShowShadow = true;

        List<UILabel> lbs = GetComponent<UILabelContainer>().labels;
        List<GameObject> gameObjects = GetComponent<GameObjectContainer>().pars;
        List<UIPanel> uiPanels = GetComponent<UIPanelContainer>().panels;

        // Components are added at runtime to objects taken from the container list by position.
        // The prefab must therefore supply at least eleven objects in this order.
        signRewardScrollList = gameObjects[0].AddComponent<SignRewardScrollList>();
        signTotal = lbs[0];
        month = lbs[1];

        rewardPanel = uiPanels[0];
        rewardItemProp = gameObjects[1].AddComponent<RewardItemProp>();
        totalRewardProps = new List<PayGiftItemRewardProp>()
        {
            gameObjects[2].AddComponent<PayGiftItemRewardProp>()
            ,gameObjects[3].AddComponent<PayGiftItemRewardProp>()
            ,gameObjects[4].AddComponent<PayGiftItemRewardProp>()
            ,gameObjects[5].AddComponent<PayGiftItemRewardProp>()
        };

        signWuJiangItem = gameObjects[6].AddComponent<SignWuJiangItem>();

        skillProps = new List<SummonSkillProp>()
        {
            gameObjects[7].AddComponent<SummonSkillProp>()
            ,gameObjects[8].AddComponent<SummonSkillProp>()
            ,gameObjects[9].AddComponent<SummonSkillProp>()
        };

        totalRewardBtn = gameObjects[10];
        totalRewardCount = lbs[2];
        
	    // Tapping a day cell passes its SignReward to the sign handler.
	    signRewardScrollList.OnDetailClick = OnSignBtnClick;   
    }

    protected override void DoInitShow(object[] objs, Action onFinished)
    {
        // If objs[0] is null or not an Action, onUpdate stays null and is skipped later.
        onUpdate = objs[0] as Action;
        SingletonBehaviour<HttpWrapper>.instance.GetSignInitResp(resp =>
        {
            List<string> prefabNames = new List<string>()
            {
                "ui_item_signReward"
            };
            // The reward panel is hidden and the data bound only after the item prefab is cached.
            // onFinished runs last, so the window appears fully bound.
            SingletonBehaviour<ObjectCache>.instance.CacheAssets
              (false, groupName, null, () =>
               {
                   rewardPanel.gameObject.SetActive(false);
                   signInitResp = resp;
                   InitValue();
                   onFinished();
               }
             , prefabNames.ToArray());
        }, null);
    }

    public override void AfterReloadValue()
    {
        SingletonBehaviour<HttpWrapper>.instance.GetSignInitResp(resp =>
        {
            signInitResp = resp;
            InitValue();
        }, null);
    }

    void InitValue()
    {
        signRewardScrollList.UpdateList(signInitResp.signRewards, 0);
        signRewardScrollList.Reposition();
        BindValue();
    }

    void BindValue()
    {
        signTotal.text = signInitResp.monthSignTotal.ToString();
        // The localized format receives the short month name, and any "Month " text in the result
        // is then removed.
        month.text = string.Format(Localization.instance.Get("signmonth"), GetEnglishMothStr(signInitResp.month)).Replace("Month ", string.Empty);

        // There are four fixed slots. Reward i fills slot i and slots past the reward count are
        // hidden, so two rewards show slots 0 and 1 only.
        for(int i = 0; i<totalRewardProps.Count;i++)
        {
		    if (i < signInitResp.totalSignReward.rewarItemList.Count)
            {
                totalRewardProps[i].gameObject.SetActive(true);
                totalRewardProps[i].BindValue(signInitResp.totalSignReward.rewarItemList[i], 63);
            }
            else
            {
                totalRewardProps[i].gameObject.SetActive(false);
            }
        }

        string wujiang = signInitResp.MonthWuJiang;
        signWuJiangItem.BindValue(wujiang);

        // Drops the eight-character wujiang_ prefix and appends 0, 1 and 2 to build the three
        // skill ids: wujiang_x gives x0, x1 and x2.
        string star = wujiang.Substring(8);
        for (int i = 0; i < 3; i++)
        {
            skillProps[i].BindValue(star + i, 63);
        }

        // The claim button is enabled only while the cumulative reward status is ready.
        ButtonHelper.SetButtonEnabledOrangeExt(totalRewardBtn, signInitResp.totalSignReward.status == SIGN_REWARD_READY_TO_SIGN, false);
        
        // NGUI colour markup shows the current day count and "/needed" in two colours, for example
        // 7/15.
        totalRewardCount.text = string.Format("[ff5a00]{0}[-][c0e3ad]/{1}[-]", signInitResp.totalSignReward.currentDay, signInitResp.totalSignReward.needDay);
    }

    string GetEnglishMothStr(int month)
    {
        // Months 1 to 11 map directly; any other value, including 0 or 13, falls through to Dec.
        switch (month)
        {
            case 1: return Month.Jan.ToString();
            case 2: return Month.Feb.ToString();
            case 3: return Month.Mar.ToString();
            case 4: return Month.Apr.ToString();
            case 5: return Month.May.ToString();
            case 6: return Month.Jun.ToString();
            case 7: return Month.Jul.ToString();
            case 8: return Month.Aug.ToString();
            case 9: return Month.Sep.ToString();
            case 10:return Month.Oct.ToString();
            case 11:return Month.Nov.ToString();
            default: return Month.Dec.ToString();
        }
    }

    private void OncloseClick(GameObject sender)
    {
        ReturnBack(sender);
    }

    void OnSignBtnClick(SignReward reward)
    {
        // Only a day whose status is ready sends a sign request; clicks on other days do nothing.
        if (reward != null && reward.signStatus == SIGN_REWARD_READY_TO_SIGN)
        {
            HttpWrapper wrapper = SingletonBehaviour<HttpWrapper>.instance;
            // Gold is read before the request so the gain from this sign can be measured
            // afterwards. Only a positive difference is reported to GenSDKHelper.give, with the
            // source "Sign".
            int beforeGold = wrapper.PlayerInfo.gold;
            SingletonBehaviour<HttpWrapper>.instance.SignToday(reward.day, success =>
            {
                if (success)
                {
                    int afterGold = wrapper.PlayerInfo.gold;
                    if (afterGold > beforeGold)
                    {
                        SingletonBehaviour<GenSDKHelper>.instance.give(wrapper.serverDbName, wrapper.serverName,
                            wrapper.PlayerInfo.playerId, wrapper.PlayerInfo.nickName, afterGold - beforeGold, 
                            "Sign", wrapper.PlayerInfo.gold); 
                    }
                    
                    // Refreshes this cell and the header, then shows the reward with any VIP
                    // doubling applied.
                    signRewardScrollList.UpdateValue(reward);
                    BindValue();
                    ShowReward(getRewardItem(reward));
                    if (onUpdate != null)
                        onUpdate();
                }
            }, null);
        }
    }

    void OnTotalSignBtnClick(GameObject sender)
    {
        if (signInitResp.totalSignReward.status == SIGN_REWARD_READY_TO_SIGN)
        {
            HttpWrapper wrapper = SingletonBehaviour<HttpWrapper>.instance;

            // The reward list and the name list are read before the request and handed to the
            // received-item view on success.
            List<RewardItem> items = signInitResp.totalSignReward.rewarItemList;
            List<string> allWuJiangNames = SingletonBehaviour<HttpWrapper>.instance.GetAllWuJiangNames();
            
            SingletonBehaviour<HttpWrapper>.instance.GetTotalSignReward(success =>
            {
                if (success)
                {                
                    BindValue();
                    // viewObj is passed in, and the view that is created is stored back through
                    // the callback, so a later claim receives the previous view object.
                    ReceivedItemView.ShowReceivedItemView(this.gameObject, viewObj, items, allWuJiangNames, o => viewObj = o, true);
                    if (onUpdate != null)
                        onUpdate();
                }
            }, null);  
        }     
    }

    RewardItem getRewardItem(SignReward reward)
    {
        RewardItem item = new RewardItem();
        item.CopyFrom(reward.rewardItem);
        // The shown count doubles when the day is VIP-gated and the player's VIP level reaches it:
        // vipLevel 3, count 5 and player VIP 4 show 10. Working on a copy leaves the stored reward
        // unchanged.
        if (reward.vipLevel>0 && SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.VipLevel >= reward.vipLevel)
            item.count *= 2;
        return item;
    }

    void ShowReward(RewardItem item)
    {
        rewardPanel.gameObject.SetActive(true);

        rewardItemProp.BindValue(item, false);

        // Receiving a character also shows the destinies it unlocks.
        if(item.itemName.StartsWith("wujiang_"))
        {
            List<string> unlockedNames = new List<string>(){item.itemName};
            DestinyHelper.ShowUnlockedDestines(unlockedNames);
        }
    }

    void OnSureBtnClick(GameObject sender)
    {
        rewardPanel.gameObject.SetActive(false);
    }

    void OnShowSkillBtnClick(GameObject sender)
    {
        // Opens the skill window for the month's character, passing the wujiang_ name from
        // MonthWuJiang.
        ChangeWindow(gameObject, "ui_win_showskill", new object[] { signInitResp.MonthWuJiang,true });
    }

    protected override void DoAfterEnable()
    {
        // A click on the shared shadow behind the window closes it.
        SingletonBehaviour<Shadow>.instance.BindBackgroundClickAction(OncloseClick);
    }

    protected override string groupName { get { return "Sign"; } }
}
