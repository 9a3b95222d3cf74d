/*
 * Defines PayDayGiftResp for a timed recharge-reward activity and a panel that lists tiered gifts,
 * one total gift with two reward slots, the activity period and a days plus hh:mm:ss countdown.
 * LoadValue calls InitPayGift, whose PayDayGift reply is stored in myResp and bound by BindPayGift
 * and BindTotalGift. BindPayGift starts ShowTime, and ShowTime calls InitPayGift again when it
 * stops while time remains, so fetch, bind and countdown form a repeating cycle. The claim
 * handlers act only while the activity is running, call GetPayDayGift, and on success refresh the
 * affected views and show the received items. myResp is null until the first reply arrives.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using ProtoBuf;
[ProtoContract]
public sealed class PayDayGiftResp
{
    /// <summary>
    /// 是否到期
    /// </summary>
	[ProtoMember(1, IsRequired = true)]
	public bool timesup;
    /// <summary>
    /// 活动id
    /// </summary>
	[ProtoMember(2, IsRequired = true)]
	public int activityID;
    /// <summary>
    /// A.请求该接口时，开始时间大于0，表明活动未开始，结束时间大于0，表明活动正在进行中，结束时间为小于0表明活动未开始
    /// 服务器直接关闭tap时 返回该页面的参数 startTime  = 0 并且返回的endTime会 <= 0  这种情况下 startTime 小于 endTime 也是成立的
    /// </summary>
	[ProtoMember(3, IsRequired = true)]
	public long startTime;
    /// <summary>
    /// B.活动到了结束时间，请求该接口时，结束时间大于0，开始时间为-1，表明活动已经结束
    /// 服务器直接关闭tap时 返回该页面的参数 endTime = 0
    /// </summary>
	[ProtoMember(4, IsRequired = true)]
	public long endTime;
    /// <summary>
    /// 开始时间的字符串
    /// </summary>
	[ProtoMember(5, IsRequired = true)]
	public string startTimeString;
    /// <summary>
    ///结束时间的字符串 
    /// </summary>
	[ProtoMember(6, IsRequired = true)]
	public string endTimeString;
    /// <summary>
    ///分档充值礼包的列表，列表元素已经排序
	/// 如果活动已经结束，服务器返回的列表可能为空
    /// </summary>
	[ProtoMember(7, IsRequired = true)]
	public List<HuoDongGift> huoDongGifts;
    /// <summary>
    /// 总的充值礼包，服务器需要判断，option=1 && 活动开启时间>0 并且 该项为null时，直接返回空（没有数据）
    /// 当总充值活动没有开启时，返回可能为null
    /// </summary>
	[ProtoMember(8, IsRequired = true)]
	public HuoDongGift totalGift;
	/// <summary>
	/// totalGift is left null, and the field docs allow it to stay null when no total gift is
	/// active.
	/// </summary>
	public PayDayGiftResp()
	{
		this.huoDongGifts = new List<HuoDongGift>();
	}
    /// <summary>
    /// Updates this object in place; sou.huoDongGifts must be non-null.
    /// </summary>
    public void CopyFrom(PayDayGiftResp sou)
    {
        this.timesup = sou.timesup;
        this.activityID = sou.activityID;
        this.startTime = sou.startTime;
        this.endTime = sou.endTime;
        this.startTimeString = sou.startTimeString;
        this.endTimeString = sou.endTimeString;
        
        // A null source totalGift leaves the current totalGift unchanged rather than clearing it.
        if (sou.totalGift != null) {
            if (this.totalGift == null) {
                this.totalGift = new HuoDongGift();
            }
            this.totalGift.CopyFrom(sou.totalGift);
        }

        // With equal counts each existing gift object is updated in place; otherwise the list is
        // rebuilt, so going from 3 gifts to 2 clears the list and adds 2 new copies.
        if (this.huoDongGifts.Count == sou.huoDongGifts.Count)
        {
            for (int i = 0; i < sou.huoDongGifts.Count; i++)
            {
                this.huoDongGifts[i].CopyFrom(sou.huoDongGifts[i]);
            }
        }
        else
        {
            this.huoDongGifts.Clear();
            for (int i = 0; i < sou.huoDongGifts.Count; i++)
            {
                HuoDongGift item = new HuoDongGift();
                item.CopyFrom(sou.huoDongGifts[i]);
                this.huoDongGifts.Add(item);
            }
        }
    }
}
public sealed class paydaygiftUIManager : JiangLiUIBase<paydaygiftUIManager>
{
    public HuoDongGiftList huoDongGiftList;
    public GameObject timeObj;
    public GameObject endObj;
    public UILabel timeLabel;
    public UILabel leaveDayLabel;
    public UILabel leaveTimeLabel;

    public OnClickWrapper payBtn;

    public UILabel totalDesp;
    public GameObject totalRewardBtn;
    public List<PayGiftItemRewardProp> vipRewards;

    private PayDayGiftResp myResp;
    protected override void Awake()
    {
        base.Awake();
        // The container lists are read by fixed index, so the order set up on the prefab decides
        // which object fills each field.
        List<GameObject> pars = GetComponent<GameObjectContainer>().pars;
        List<UILabel> labels = GetComponent<UILabelContainer>().labels;
        List<OnClickWrapper> wrappers = GetComponent<OnClickContainer>().onClickWrappers;
        huoDongGiftList = pars[0].AddComponent<HuoDongGiftList>();
        timeObj = pars[1];
        endObj = pars[2];
        timeLabel = labels[0];
        leaveDayLabel = labels[1];
        leaveTimeLabel = labels[2];
        payBtn = wrappers[0];
        totalDesp = labels[3];
        totalRewardBtn = pars[3];
        // Exactly two slots exist, so BindTotalGift shows at most two total-gift rewards.
        vipRewards = new List<PayGiftItemRewardProp>() {
            pars[4].AddComponent<PayGiftItemRewardProp>(),
            pars[5].AddComponent<PayGiftItemRewardProp>(),
        };
        huoDongGiftList.OnBtnClick = OnGetBtnClick;
        // The localized format string is handed to the list, which uses it to format each gift
        // row.
        huoDongGiftList.ValStrFormat = Localization.instance.Get("payDayGiftDesp");
        payBtn.onClick = OnPayBtnClick;
        totalRewardBtn.GetComponent<OnClickWrapper>().onClick = OnRewardTotalClick;
    }
    /// <summary>
    /// Wraps the base static Show with this panel's window and item prefab names; once the script
    /// is ready it runs the instance Show with the update callback and passes the panel's
    /// GameObject to cacheObj.
    /// </summary>
    public static void Show(GameObject parent, GameObject obj, Action update, Action<GameObject> cacheObj)
    {
        Show(parent, obj, "ui_win_paydaygift", (paydaygiftUIManager script) =>
        {
            script.Show(update);
            cacheObj(script.gameObject);
        }, "ui_item_huodonggift");
    }
    protected override void LoadValue()
    {
        // The base load runs first, then the network request that fills myResp.
        base.LoadValue();
        InitPayGift();
    }

    void InitPayGift()
    {
        
        SingletonBehaviour<HttpWrapper>.instance.PayDayGift((PayDayGiftResp resp) =>
        {
            myResp = resp;
            BindPayGift();
            BindTotalGift();
        }, null);
    }
    void BindPayGift()
    {
        //奖励的显示有本地化的格式化
        huoDongGiftList.UpdateList(myResp.huoDongGifts, 0);
        huoDongGiftList.Reposition();
        // Shows the period as "start--end" using the server's preformatted strings.
        timeLabel.text = string.Format("{0}--{1}", myResp.startTimeString, myResp.endTimeString);
        // timeObj is active exactly when timesup is true, and endObj exactly when it is false.
        timeObj.SetActive(myResp.timesup);
        endObj.SetActive(!myResp.timesup);
        // Each bind starts a new ShowTime by name, including binds that come from ShowTime's own
        // refetch.
        StartCoroutine("ShowTime");
    }
    void BindTotalGift()
    {
        UISprite lingquBtnSprite = totalRewardBtn.GetComponent<UISprite>();
        //如果totalGift为空
        if (myResp.totalGift==null)
        {
            totalDesp.text = string.Empty;
            lingquBtnSprite.spriteName = string.Empty;
            for (int i = 0; i < vipRewards.Count; i++)
            {
                vipRewards[i].gameObject.SetActive(false);
            }
        }
        else
        {
            totalDesp.text = string.Format(Localization.instance.Get("payDayGiftTotalDesp"), myResp.totalGift.count, myResp.totalGift.needCount);


            // A status other than 0, 1 or 2 leaves the button sprite and enabled state as they
            // were.
            switch (myResp.totalGift.ReceivedStatus)
            {
                //1：可以领取
                case 1:
                    {
                        lingquBtnSprite.spriteName = "ui_com_lingjiang1";
                        // Resizes the sprite to the new image; case 0 clears the sprite name and
                        // skips this.
                        lingquBtnSprite.MakePixelPerfect();
                        ButtonHelper.SetButtonEnabled(totalRewardBtn, true);
                        break;
                    }
                //2：已领取
                case 2:
                    {
                        lingquBtnSprite.spriteName = "ui_com_lingjiang2";
                        lingquBtnSprite.MakePixelPerfect();
                        ButtonHelper.SetButtonEnabled(totalRewardBtn, false);
                        break;
                    }
                //无法领取
                case 0:
                    {
                        lingquBtnSprite.spriteName = string.Empty;
                        ButtonHelper.SetButtonEnabled(totalRewardBtn, false);
                        break;

                    }
            }
            // Slot i shows reward i when it exists: one reward shows slot 0 and hides slot 1, and
            // three rewards show only the first two.
            for (int i = 0; i < vipRewards.Count; i++)
            {
                if (i < myResp.totalGift.rewarItemList.Count)
                {
                    vipRewards[i].gameObject.SetActive(true);
                    vipRewards[i].BindValue(myResp.totalGift.rewarItemList[i], 77);
                }
                else
                {
                    vipRewards[i].gameObject.SetActive(false);
                }
            }
        }
    }
    IEnumerator ShowTime()
    {
        // count is never reset, so any two iterations in which endTime equals its previous value
        // end the loop, whether or not they are consecutive.
        int count = 0;
        long preEndTime = myResp.endTime;
        // The first iteration always counts as unchanged, because preEndTime starts equal to
        // endTime; with a static endTime the label is drawn once, the loop waits one second, then
        // breaks on the second check.
        while (myResp.endTime > 0&&enabled)
        {
            //结束时间两次未变化，马上刷新
            if (myResp.endTime == preEndTime)
            {
                count++;
                if (count>1)
                {
                    break;
                }
            }
            preEndTime = myResp.endTime;
            // 90061000 ms gives 1 in the day label and "01:01:01" in the time label.
            TimeSpan ts = TimeSpan.FromMilliseconds(myResp.endTime);
            int hours = ts.Hours;
            int minutis = ts.Minutes;
            int seconds = ts.Seconds;
            leaveDayLabel.text = ts.Days.ToString();
            leaveTimeLabel.text = string.Format("{0}:{1}:{2}", CompleteZero(hours), CompleteZero(minutis), CompleteZero(seconds));
            yield return new WaitForSeconds(1);
        }

        //活动结束
        if (myResp.endTime <= 0)
        {
            timeObj.SetActive(false);
            endObj.SetActive(true);
        }
        else
        {
            InitPayGift();
        }
    }
    public void OnGetBtnClick(HuoDongGift item)
    {
        //领取
        if (myResp.startTime <= 0 && myResp.endTime > 0)
        {
            var wrapper = SingletonBehaviour<HttpWrapper>.instance;
            // Gold is read before the request; the gain is reported with a source such as
            // "PayDayGift_5_12" for activity 5 and gift 12.
            int beforeGold = wrapper.PlayerInfo.gold;
            List<string> allWuJiangNames = SingletonBehaviour<HttpWrapper>.instance.GetAllWuJiangNames();
            SingletonBehaviour<HttpWrapper>.instance.GetPayDayGift(item.id, false, (bool success) =>
            {
                if (success)
                {
                    int finalGold = wrapper.PlayerInfo.gold;
                    if (finalGold > beforeGold)
                    {
                        SingletonBehaviour<GenSDKHelper>.instance.give(wrapper.serverDbName, wrapper.serverName, wrapper.PlayerInfo.playerId, wrapper.PlayerInfo.nickName, finalGold - beforeGold, string.Format("PayDayGift_{0}_{1}", this.myResp.activityID , item.id), wrapper.PlayerInfo.gold);
                    }

                    // Every list row whose gift id matches the claimed gift is refreshed; myResp
                    // itself is not fetched again.
                    HuoDongGiftItemProp[] propItems = huoDongGiftList.GetComponentsInChildren<HuoDongGiftItemProp>();
                    foreach (var one in propItems)
                    {
                        if (one.Value.id == item.id)
                        {
                            huoDongGiftList.UpdateValue(one.Value);
                        }
                    }


                    SingletonBehaviour<TopWindowContent>.instance.UpdateValueWithOutOther();
                    onUpdate();
                    ReceivedItemView.ShowReceivedItemView(gameObject, viewObj , item.rewarItemList, allWuJiangNames,
                                                                                            (GameObject o) => { viewObj = o; }, false);
                }
            }, null);
        }
        else
        {
            SingletonBehaviour<FloatView>.instance.Show(Localization.instance.Get("huodongjieshu"), 2, 0.5f);
        }
    }

    /// <summary>
    /// Same window check as OnGetBtnClick, but claims the total gift by passing true;
    /// myResp.totalGift must be non-null here.
    /// </summary>
    void OnRewardTotalClick(GameObject sender)
    {
        //领取
        if (myResp.startTime <= 0 && myResp.endTime > 0)
        {
            List<string> allWuJiangNames = SingletonBehaviour<HttpWrapper>.instance.GetAllWuJiangNames();
            SingletonBehaviour<HttpWrapper>.instance.GetPayDayGift(myResp.totalGift.id, true, (bool success) =>
            {
                if (success)
                {
                    // Rebinds the total-gift area from myResp.totalGift before the top window and
                    // the caller are updated.
                    BindTotalGift();
                    SingletonBehaviour<TopWindowContent>.instance.UpdateValueWithOutOther();
                    onUpdate();
                    ReceivedItemView.ShowReceivedItemView(gameObject, viewObj, myResp.totalGift.rewarItemList, allWuJiangNames,
                                              (GameObject o) => { viewObj = o; }, false);
                }
            }, null);
        }
        else
        {
            SingletonBehaviour<FloatView>.instance.Show(Localization.instance.Get("huodongjieshu"), 2, 0.5f);
        }
    }
    void OnPayBtnClick(GameObject sender)
    {
        // Opens the add-gold flow with this panel as the source.
        SingletonBehaviour<TopWindowContent>.instance.AddGold(this.gameObject);
    }
}
