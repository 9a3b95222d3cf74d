/*
 * Drives the growth fund reward panel. Awake wires widgets from container components, and
 * LoadValue fetches the fund state through HttpWrapper. The response is kept in growthFundResp
 * with an extra gift row put in front, then bound to the list and labels. Clicking a row checks
 * its status and the player's level, requests the reward, reports the gold gained, refreshes that
 * row from the reply and shows the received-items view.
 */
using UnityEngine;
using System.Collections.Generic;

public sealed class growthfundUIManager : JiangLiUIBase<growthfundUIManager>
{
    public GrowthFundList growthFundList;//成长基金列表

    public UILabel fundTotal;//可领取基金元宝数
    public UILabel fundDesp;//基金说明
    public OnClickWrapper buyBtn;//购买基金按钮
    private GameObject payObj;
    GrowthFundResp growthFundResp = new GrowthFundResp();
    
    /// <summary>
    /// Widgets are taken by fixed index from the container components, so the prefab's list order
    /// must match: labels 0 and 1, game objects 0 (list host) and 1 (pay area), and click wrapper
    /// 0.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        List<UILabel> labels = GetComponent<UILabelContainer>().labels;
        List<GameObject> gameObjs = GetComponent<GameObjectContainer>().pars;
        List<OnClickWrapper> onClicks = GetComponent<OnClickContainer>().onClickWrappers;
        
        growthFundList = gameObjs[0].AddComponent<GrowthFundList>();
        fundTotal = labels[0];
        fundDesp = labels[1];
        buyBtn = onClicks[0];

        buyBtn.onClick = OnPayBtnClick;
        growthFundList.OnDetailClick = OnGrowthFundItemClick;
        payObj = gameObjs[1];
        
    }

    public static void Show(GameObject parent, GameObject obj, System.Action update, System.Action<GameObject> cacheObj)
    {
        JiangLiUIBase<growthfundUIManager>.Show(parent, obj, "ui_win_growthfund", script =>
        {
            // The instance receives update through its own Show, and its gameObject is handed to
            // cacheObj so the caller can reuse it.
            script.Show(update);
            cacheObj(script.gameObject);
        }, "ui_item_growthfund");
    }

    protected override void LoadValue()
    {
        base.LoadValue();
        InitGrowthFund();
    }
    
    void InitGrowthFund()
    {
        SingletonBehaviour<HttpWrapper>.instance.InitGrowthFund(resp =>
        {
            // CopyFrom loads resp into the field, and the gift row is then inserted at index 0, so
            // the list starts with the gift entry ahead of the level rows.
            growthFundResp.CopyFrom(resp);
            GiftItem giftItem = SingletonBehaviour<HttpWrapper>.instance.GetGrowthFundGiftItem();
            GrowthFundLevelItem item = new GrowthFundLevelItem();
            item.gold = giftItem.count;
            // When the fund is already bought, the pay area is hidden and the gift row gets status
            // 2, the value the click handler treats as already received.
            if (growthFundResp.isBought)
            {
                payObj.SetActive(false);
                item.status = 2;
            }
            growthFundResp.levelItems.Insert(0, item);
            BindGrowthFund(giftItem);
        }, null);
    }

    void BindGrowthFund(GiftItem giftItem)
    {
        growthFundList.UpdateList(growthFundResp.levelItems, 0);
        growthFundList.Reposition();
        growthFundList.playFx();
        // The total sums gold over every row, including the prepended gift row; for example, a
        // gift of 100 with level rows of 50 and 80 shows 230.
        int total = 0;
        foreach (var item in growthFundResp.levelItems)
        {
            total += item.gold;
        }
        fundTotal.text = total.ToString();
        fundDesp.text = string.Format(Localization.instance.Get("growthfunddesp"), giftItem.price, giftItem.count);
    }
    
    void OnGrowthFundItemClick(GrowthFundLevelItem item)
    {
        //发获取请求
        int sender = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.Level;
        // Only status 1 can be claimed. Statuses 0 and 2 just show the not-bought and
        // already-received messages, and any other value does nothing.
        if (item.status == 1)
        {
            if (sender >= item.level)
            {
                var wrapper = SingletonBehaviour<HttpWrapper>.instance;
                // Gold is read before the request so the callback can report only the amount
                // gained. GenSDKHelper is told only when gold actually rose.
                int beforeGold = wrapper.PlayerInfo.gold;
                var allWuJiangNames = SingletonBehaviour<HttpWrapper>.instance.GetAllWuJiangNames();

                SingletonBehaviour<HttpWrapper>.instance.RewardGrowthFund(growthFundResp.id, item.level, resp =>
                {
                    if (resp.success)
                    {
                        //打点
                        int afterGold = wrapper.PlayerInfo.gold;
                        if (afterGold > beforeGold)
                        {
                            SingletonBehaviour<GenSDKHelper>.instance.give(wrapper.serverDbName,
                                wrapper.serverName,
                                wrapper.PlayerInfo.playerId,
                                wrapper.PlayerInfo.nickName,
                                afterGold - beforeGold,
                                string.Format("GrowthFund_{0}", item.level),
                                wrapper.PlayerInfo.gold
                            );
                            
                        }
                        //刷新
                        foreach (GrowthFundLevelItem i in growthFundList.Data)
                        {
                            // Only the clicked row is refreshed. It copies the server entry with
                            // the same level from resp.resp.levelItems and is then redrawn; the
                            // loop stops at the first match.
                            if (i.level == item.level)
                            {
                                i.CopyFrom(resp.resp.levelItems.Find(fundItem => {
                                   return fundItem.level == item.level;
                                }));
                                growthFundList.UpdateValue(i);
                                break;
                            }
                        }
                        //飘奖励界面
                        List<RewardItem> rewardItems =
                            new List<RewardItem>
                            {
                                new RewardItem() { itemName =
                                "money_gold",
                                    count = item.gold
                                }
                            };
                        // The created view is stored in viewObj through the callback. After that
                        // the top window and onUpdate, if set, are refreshed.
                        ReceivedItemView.ShowReceivedItemView(this.gameObject, viewObj, rewardItems, allWuJiangNames, o => viewObj = o);
                        SingletonBehaviour<TopWindowContent>.instance.UpdateValueWithOutOther();
                        if (onUpdate != null)
                        {
                            onUpdate();
                        }
                    }
                }, null);
            }
            else
            {
                SingletonBehaviour<FloatView>.instance.Show(Localization.instance.Get("growthfundlevelnotenough"), 2.0f, 0.5f);
            }
        }
        else if (item.status == 0)
        {
            SingletonBehaviour<FloatView>.instance.Show(Localization.instance.Get("growthfundnotbought"), 2.0f, 0.5f);
        }
        else if (item.status == 2)
        {
            SingletonBehaviour<FloatView>.instance.Show(Localization.instance.Get("growthfundreceived"), 2.0f, 0.5f);
        }
    }

    void OnPayBtnClick(GameObject sender)
    {
        SingletonBehaviour<TopWindowContent>.instance.AddGold(gameObject);
    }

}
