/*
 * A popup window for a roulette event. InitOther binds prefab children by index to fields.
 * DoInitShow caches assets and then fetches state into myResp, and LoadValue paints every widget
 * from myResp and restarts three coroutines. A one or ten spin checks the cost and calls
 * StartRoulette. ShowRoulette then animates the highlight over the twelve items, reloads, and
 * shows the received items. Countdown coroutines read myResp, and when auto-refresh ends outside a
 * spin, RefreshRoulette swaps in a new item set.
 */
using LocalUtils.Animations;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public sealed class rouletteUIManager : UIManager
{
    public List<RouletteItemProp> items;

    public List<BoxRewardProp> rewards;

    public PointRankList rankList;

    public GameObject freeObj;

    public GameObject nextFreeTimeObj;

    public GameObject moneyObj;

    public GameObject stretch;

    public GameObject backObj;    

    public UILabel refreshTime;

    public UILabel startTime;

    public UILabel endTime;

    public UILabel nextFreeTime;

    public UILabel money;

    public UILabel tenMoney;

    public UILabel myRank;

    public UILabel myCount;

    public UILabel refreshSilver;

    public UISprite progress;

    /// <summary>
    /// Starts as an empty response until the first server reply. It is replaced by the InitRoulette
    /// and RefreshRoulette replies, and every label and coroutine reads from it.
    /// </summary>
    RouletteResp myResp;

    /// <summary>
    /// The received-items view from an earlier reward. It is passed back into ShowReceivedItemView
    /// so the same object is reused, and it is hidden before each new spin.
    /// </summary>
    GameObject viewObj;
    
    /// <summary>
    /// Cleared while ShowRoulette animates, so an expiring auto-refresh timer cannot replace the
    /// items under the animation.
    /// </summary>
    bool canRefresh;

    /// <summary>
    /// Filled just before each spin so that ShowRoulette can pass the names to the received-items
    /// view when the animation ends.
    /// </summary>
    List<string> allWuJiangNames;


    public rouletteUIManager()
    {
        myResp = new RouletteResp();

        canRefresh = true;

        // Seven fill stops for six reward boxes. Index 0 is the empty bar and index k is the fill
        // at which box k is reached, so BindProgress can interpolate between neighbours.
        progressVals = new List<float>()
        {
            0f,0.09f,0.26f,0.42f,0.6f,0.76f,1f
        };
    }

    protected override string groupName
    {
        get { return "roulette"; }
    }

    protected override void InitOther()
    {
        ShowShadow = true;
        BackWindowAni = true;
        ShowWindowAni = true;

        // The prefab's container order is a contract: pars 0–11 are the roulette items, 12–17 the
        // reward boxes, 18 the rank list, and 19–23 the toggled objects. Labels and sprites are
        // also taken by position, so reordering the prefab lists breaks this binding.
        List<GameObject> pars = GetComponent<GameObjectContainer>().pars;
        List<UILabel> labels = GetComponent<UILabelContainer>().labels;
        List<UISprite> sprites = GetComponent<UISpriteContainer>().sprites;

        items = new List<RouletteItemProp>
        {
            pars[0].AddComponent<RouletteItemProp>(),
            pars[1].AddComponent<RouletteItemProp>(),
            pars[2].AddComponent<RouletteItemProp>(),
            pars[3].AddComponent<RouletteItemProp>(),
            pars[4].AddComponent<RouletteItemProp>(),
            pars[5].AddComponent<RouletteItemProp>(),
            pars[6].AddComponent<RouletteItemProp>(),
            pars[7].AddComponent<RouletteItemProp>(),
            pars[8].AddComponent<RouletteItemProp>(),
            pars[9].AddComponent<RouletteItemProp>(),
            pars[10].AddComponent<RouletteItemProp>(),
            pars[11].AddComponent<RouletteItemProp>()
        };

        rewards = new List<BoxRewardProp>
        {
            pars[12].AddComponent<BoxRewardProp>(),
            pars[13].AddComponent<BoxRewardProp>(),
            pars[14].AddComponent<BoxRewardProp>(),
            pars[15].AddComponent<BoxRewardProp>(),
            pars[16].AddComponent<BoxRewardProp>(),
            pars[17].AddComponent<BoxRewardProp>()
        };

        rankList = pars[18].AddComponent<PointRankList>();

        freeObj = pars[19];
        nextFreeTimeObj = pars[20];

        moneyObj = pars[21];

        stretch = pars[22];

        backObj = pars[23];

        refreshTime = labels[0];
        startTime = labels[1];
        endTime = labels[2];
        nextFreeTime = labels[3];
        money = labels[4];
        tenMoney = labels[5];
        myRank = labels[6];
        myCount = labels[7];
        //获取刷新银币消耗
        refreshSilver = labels[8];

        progress = sprites[0];
    }


    protected override void DoInitShow(object[] pars, Action onFinished)
    {
        // Loads the group's assets plus the extra "ui_item_pointrank" asset before any data
        // request. onFinished therefore runs only after both the cache and the server reply are
        // done.
        SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, () =>
        {
            InitValue(onFinished);

        }, "ui_item_pointrank");
    }


    public override void AfterReloadValue()
    {
        // Re-fetches the state without a completion callback.
        InitValue(null);
    }

    

    private void InitValue(Action onFinished)
    {
        // Only the reply callback continues the flow. If it never fires, LoadValue and onFinished
        // never run.
        SingletonBehaviour<HttpWrapper>.instance.InitRoulette((RouletteResp resp) =>
        {
            myResp = resp;
            LoadValue();

            if (onFinished != null)
            {
                onFinished.Invoke();
            }
            
        }, null);
    }

    protected override void DoShowUI()
    {
        base.DoShowUI();

        rankList.Reposition();
    }

    void LoadValue()
    {
        stretch.SetActive(false);

        // backObj is shown only when the rank list is empty.
        if(myResp.singleRankResp.players.Count>0)
        {
            backObj.SetActive(false);
        }
        else
        {
            backObj.SetActive(true);
        }

        rankList.UpdateList(myResp.singleRankResp.players, 0);
        rankList.Reposition();

        //物品列表
        for (int i = 0;i<items.Count;i++)
        {
            items[i].BindValue(myResp.items[i]);
        }

        //积分大礼包
        for(int i = 0;i<rewards.Count;i++)
        {
            rewards[i].BindValue(i, myResp.rewards[i], OnRouletteRewardClick);
        }

        startTime.text = myResp.startTimeString;

        endTime.text = myResp.endTimeString;

        money.text = myResp.money.ToString();

        tenMoney.text = myResp.tenMoney.ToString();

        myCount.text = myResp.rouletteCount.ToString();

        // A rank of zero or below shows the localized "unladder" text instead of a number.
        myRank.text = myResp.myRank <= 0 ? Localization.instance.Get("unladder") : myResp.myRank.ToString();

        refreshSilver.text = myResp.refreshMoney.ToString();

        BindProgress();

        BindFreeTime();

        // Restarted on every LoadValue; the copies from an earlier load are stopped first, so one
        // of each runs.
        StopCoroutine("Refresh");
        StartCoroutine("Refresh");

        StopCoroutine("ShowFreeTime");
        StartCoroutine("ShowFreeTime");

        StopCoroutine("ShowRefreshTime");
        StartCoroutine("ShowRefreshTime");
    }
    readonly List<float> progressVals;

    //刷新进度条
    void BindProgress()
    {
        // rewardIndex is one past the last reward whose status is non-zero, so it is 0 when none
        // is reached and 6 when all six are. Only the segment after the last reached box is
        // interpolated.
        int rewardIndex = myResp.rewards.FindLastIndex(r => r.status!=0) + 1;

        if (rewardIndex < progressVals.Count)
        {
            if(rewardIndex==progressVals.Count-1)
            {
                progress.fillAmount = 1f;
            }
            else
            {
                float startVal = progressVals[rewardIndex];

                if(rewardIndex==0)
                {
                    // With no box reached, the bar grows from 0 toward the first stop. For
                    // example, needCount 10 and 5 spins give 0.09 * 5 / 10 = 0.045. The float
                    // multiply happens first, so the division is not integer division.
                    progress.fillAmount = startVal + progressVals[1] * myResp.rouletteCount / myResp.rewards[0].needCount;
                }
                else
                {
                    // Interpolates inside the segment. For example, with rewardIndex 2, needCounts
                    // 10 and 30, and 20 spins: 0.26 + (0.42 - 0.26) * (20 - 10) / (30 - 10) =
                    // 0.34.
                    progress.fillAmount = startVal + (progressVals[rewardIndex + 1] - progressVals[rewardIndex]) * (myResp.rouletteCount - myResp.rewards[rewardIndex-1].needCount) / (myResp.rewards[rewardIndex].needCount - myResp.rewards[rewardIndex-1].needCount);
                }
            }
            
        }
    }

    void BindFreeTime()
    {
        // A free spin is available when isFree is set or the free countdown has reached zero. In
        // that case the free marker shows and the countdown and price are hidden.
        if(myResp.isFree || myResp.nextFreeTime<=0)
        {
            nextFreeTimeObj.SetActive(false);

            moneyObj.SetActive(false);

            freeObj.SetActive(true);
        }
        else
        {
            nextFreeTimeObj.SetActive(true);

            moneyObj.SetActive(true);

            freeObj.SetActive(false);
        }
    }

    IEnumerator Refresh()
    {
        // Polled every frame; the window closes itself once the wrapper's ShowRouletteActivity
        // flag turns false.
        while(SingletonBehaviour<HttpWrapper>.instance.ShowRouletteActivity)
        {
            yield return null;
        }

        OnCloseBtnClick(gameObject);
    }
    
    IEnumerator ShowFreeTime()
    {
        // This class never lowers nextFreeTime, so the loop ends only when that value changes
        // elsewhere or LoadValue/UpdateValue restarts the coroutine.
        while(myResp.nextFreeTime>0)
        {
            if (!nextFreeTimeObj.activeSelf)
            {
                nextFreeTimeObj.SetActive(true);
            }

            if(freeObj.activeSelf)
            {
                freeObj.SetActive(false);
            }

            // The value is in milliseconds, and span.Hours drops whole days. For example, 25 hours
            // displays as 01:00:00.
            TimeSpan span = TimeSpan.FromMilliseconds(myResp.nextFreeTime);
            int hours = span.Hours;
            int minutes = span.Minutes;
            int seconds = span.Seconds;
            nextFreeTime.text = string.Format("{0}:{1}:{2}", CompleteZero(hours), CompleteZero(minutes), CompleteZero(seconds));

            yield return new WaitForSeconds(1f);
        }
        // Restores the free or paid layout once the countdown has ended.
        BindFreeTime();
    }

    IEnumerator ShowRefreshTime()
    {
        while (myResp.autoRefreshTime>0)
        {
            TimeSpan span = TimeSpan.FromMilliseconds(myResp.autoRefreshTime);
            int hours = span.Hours;
            int minutes = span.Minutes;
            int seconds = span.Seconds;
            refreshTime.text = string.Format("{0}:{1}:{2}", CompleteZero(hours), CompleteZero(minutes), CompleteZero(seconds));


            yield return new WaitForSeconds(1f);
        }

        // During a spin canRefresh is false, so the refresh is skipped here. ShowRoulette then
        // repeats this check when it finishes.
        if(myResp.autoRefreshTime<=0&&canRefresh)
        {
            RefreshRoulette();
        }
    }


    void RefreshRoulette()
    {
        // Items are cleared before the request, and on a failed reply nothing reloads them.
        ClearItems();

        SingletonBehaviour<HttpWrapper>.instance.RefreshRoulette((resp) =>
        {
            if(resp.success)
            {
                myResp = resp.resp;

                LoadValue();

                // Other listeners are told the roulette list changed only after a successful
                // refresh.
                MsgCenterT<int>.instance.Broadcast((int)MsgIDEnum.rouletteListUpdate);
            }
        }, null);
    }

    /// <summary>
    /// Pads to two digits: 7 becomes "07" and 12 stays "12".
    /// </summary>
    string CompleteZero(int num)
    {
        if (num < 10)
        {
            return "0" + num;
        }
        return string.Empty + num;
    }

    /// <summary>
    /// Lighter than LoadValue after a spin: it updates only the cost labels and free state and
    /// restarts only the free countdown. The full reload happens when ShowRoulette ends.
    /// </summary>
    void UpdateValue()
    {
        money.text = myResp.money.ToString();

        tenMoney.text = myResp.tenMoney.ToString();

        BindFreeTime();

        StopCoroutine("ShowFreeTime");
        StartCoroutine("ShowFreeTime");
    }


    //领取积分奖励
    void OnRouletteRewardClick(BoxRewardItem item)
    {
        // Only status 1 boxes are claimed; any other status ignores the click.
        if (item.status == 1)
        {
            // This local shadows the field and is captured by the reply callback for the
            // received-items view.
            List<string> allWuJiangNames = SingletonBehaviour<HttpWrapper>.instance.GetAllWuJiangNames();

            SingletonBehaviour<HttpWrapper>.instance.RewardRoulette(item.needCount,(RewardRouletteResp resp) => 
            {
                if (resp.success)
                {
                    // Reloads from the cached myResp, whose claimed reward the wrapper has updated.
                    LoadValue();

                    SingletonBehaviour<TopWindowContent>.instance.UpdateValue();

                    MsgCenterT<int>.instance.Broadcast((int)MsgIDEnum.rouletteListUpdate);

                    //显示将领
                    ReceivedItemView.ShowReceivedItemView(gameObject, viewObj, item.rewardItems, allWuJiangNames, (GameObject obj) =>
                    {
                        viewObj = obj;

                    }, true);
                }
            }, null);
        }
    }
    

    
    void OnRefreshBtnClick(GameObject sender)
    {
        // A refresh is sent only when CheckSilver accepts refreshMoney.
        if (SingletonBehaviour<TopWindowContent>.instance.CheckSilver(myResp.refreshMoney))
        {
            RefreshRoulette();
        }
    }

    /// <summary>
    /// Converts spin results into reward entries, copying only the name and count.
    /// </summary>
    List<RewardItem> getRewardItems(List<RouletteItem> rouletteItems)
    {
        List<RewardItem> rewardItems = new List<RewardItem>();
        foreach (var item in rouletteItems)
        {
            rewardItems.Add(new RewardItem
            {
                itemName = item.itemName,
                count = item.count
            });
        }
        return rewardItems;
    }

    void OnRouletteBtnClick(GameObject sender)
    {
        // Stops any playing item effect left from a previous spin before starting a new one.
        RouletteItemProp[] items = GetComponentsInChildren<RouletteItemProp>();
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i].fx.IsPlaying)
            {
                items[i].fx.Stop();
            }
        }

        if (null != viewObj && viewObj.activeSelf)
        {
            viewObj.SetActive(false);
        }

        // A free spin skips the gold check; otherwise CheckGold must accept myResp.money.
        if (myResp.isFree || myResp.nextFreeTime<=0 || SingletonBehaviour<TopWindowContent>.instance.CheckGold(myResp.money))
        {
            var helper = SingletonBehaviour<HttpWrapper>.instance;
            // The consumption is reported before the server request, independent of its outcome,
            // with the single-spin price and count 1.
            SingletonBehaviour<GenSDKHelper>.instance.consume(helper.serverDbName, helper.serverName, helper.PlayerInfo.playerId, helper.PlayerInfo.nickName,
                myResp.money, string.Format("Roulette_{0}", 1), helper.PlayerInfo.gold, 1);

            ClearItems();

            allWuJiangNames = SingletonBehaviour<HttpWrapper>.instance.GetAllWuJiangNames();
            SingletonBehaviour<HttpWrapper>.instance.StartRoulette(true, (resp) =>
            {
                if (resp.success)
                {
                    //更新金钱显示
                    UpdateValue();

                    MsgCenterT<int>.instance.Broadcast((int)MsgIDEnum.rouletteListUpdate);

                    // Starts the animation only on success; UpdateValue has already refreshed the
                    // costs.
                    StartCoroutine(ShowRoulette(resp.resultItems));
                }
            }, null);

        }
    }

    void OnRouletteTenBtnClick(GameObject sender)
    {
        RouletteItemProp[] items = GetComponentsInChildren<RouletteItemProp>();
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i].fx.IsPlaying)
            {
                items[i].fx.Stop();
            }
        }

        if (null != viewObj && viewObj.activeSelf)
        {
            viewObj.SetActive(false);
        }

        // The ten-spin has no free path and always needs CheckGold to accept tenMoney.
        if (SingletonBehaviour<TopWindowContent>.instance.CheckGold(myResp.tenMoney))
        {
            var helper = SingletonBehaviour<HttpWrapper>.instance;
            SingletonBehaviour<GenSDKHelper>.instance.consume(helper.serverDbName, helper.serverName, helper.PlayerInfo.playerId, helper.PlayerInfo.nickName,
                myResp.tenMoney, string.Format("Roulette_{0}", 10), helper.PlayerInfo.gold, 1);

            ClearItems();

            allWuJiangNames = SingletonBehaviour<HttpWrapper>.instance.GetAllWuJiangNames();
            SingletonBehaviour<HttpWrapper>.instance.StartRoulette(false, (resp) =>
            {
                if (resp.success)
                {
                    //更新金钱显示
                    UpdateValue();

                    MsgCenterT<int>.instance.Broadcast((int)MsgIDEnum.rouletteListUpdate);

                    StartCoroutine(ShowRoulette(resp.resultItems));
                }
            }, null);

        }
    }


    void UpdateItems(int index)
    {
        // Passes the same step index to every item, so each item can react to the current
        // highlight position.
        for(int i = 0;i<items.Count;i++)
        {
            items[i].UpdateValue(index);
        }
    }

    void ClearItems()
    {
        for(int i = 0;i<items.Count;i++)
        {
            items[i].Clear();
        }
    }

    IEnumerator ShowRoulette(List<RouletteItem> rusultItems)
    {
        canRefresh = false;

        // Shown for the duration of the spin; the LoadValue near the end hides it again.
        stretch.SetActive(true);

        for(int i = 0;i<rusultItems.Count;i++)
        {
            if(i==0)
            {
                // Runs two full laps plus the first result's id. For example, with id 5 the count
                // is 12 * 2 + 5 = 29, j goes 0–28, and the last UpdateItems call gets 28 % 12 = 4.
                int count = items.Count * 2 + rusultItems[0].id;

                for(int j = 0; j<count; j++)
                {
                    int val = j;
                    if (val >= items.Count)
                    {
                        val = val % items.Count;
                    }

                    UpdateItems(val);

                    // The delay comes from MyTween.EaseInCirc between 0.05 and 0.2 by progress j /
                    // count.
                    float time = MyTween.EaseInCirc(0.05f, 0.2f, j / (float)count);
                    yield return new WaitForSeconds(time);
                }

                foreach(var item in items)
                {
                    // Selects every item bound to the first result's id and clears the rest,
                    // leaving only the winner highlighted.
                    if(item.item.id==rusultItems[i].id)
                    {
                        item.Select();
                    }
                    else
                    {
                        item.Clear();
                    }
                }

                yield return new WaitForSeconds(1);

            }
            else
            {
                foreach(var item in items)
                {
                    // Later results (in a ten-spin) add one selection each: the first matching
                    // item. Earlier selections stay visible.
                    if(item.item.id==rusultItems[i].id)
                    {
                        item.Select();
                        break;
                    }
                }

                yield return new WaitForSeconds(.5f);
            }
        }

        yield return new WaitForSeconds(.5f);

        // Reloads from myResp, which restarts the coroutines and hides stretch.
        LoadValue();

        SingletonBehaviour<TopWindowContent>.instance.UpdateValue();

        ReceivedItemView.ShowReceivedItemView(gameObject, viewObj, getRewardItems(rusultItems), allWuJiangNames, (GameObject obj) =>
        {
            viewObj = obj;
        }, true);

        // canRefresh is re-enabled and the timer checked here because the auto-refresh may have
        // expired during the animation and been skipped.
        canRefresh = true;

        if (myResp.autoRefreshTime <= 0 && canRefresh)
        {
            RefreshRoulette();
        }
    } 

    //积分榜
    void OnRewardClick(GameObject sender)
    {
        // Requests rank reward data with argument 1 and opens the reward window with the reply.
        SingletonBehaviour<HttpWrapper>.instance.CheckRankReward(1,(resp)=> 
        {
            ShowWindow(gameObject, "ui_win_rankreward", new object[] { resp });
        });
    }


    protected override void DoAfterEnable()
    {
        // A click on the shadow background closes this window the same way the close button does.
        SingletonBehaviour<Shadow>.instance.BindBackgroundClickAction(OnCloseBtnClick);
    }

    void OnCloseBtnClick(GameObject sender)
    {
        ReturnBack(this.gameObject);
    }
}
