/*
 * Window for a timed pay-gift event. On load it asks HttpWrapper for the event data, binds the
 * gift list and date range, and runs a countdown coroutine. It stores the response in myResp,
 * which the countdown and the claim handler both read. Claiming a gift is allowed only while the
 * event is running. On success it reports any gold gained, refreshes the claimed row and the top
 * bar, and shows the received items.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using ProtoBuf;

public sealed class paygiftUIManager : JiangLiUIBase<paygiftUIManager> {
    public HuoDongGiftList huoDongGiftList;
    public GameObject timeObj;
    public GameObject endObj;
    public UILabel timeLabel;
    public UILabel leaveDayLabel;
    public UILabel leaveTimeLabel;

    public OnClickWrapper payBtn;
    
    private PayGiftResp myResp;

    /// <summary>
    /// Widget indices must match the prefab's containers. The list's click and value format are
    /// wired here.
    /// </summary>
    protected override void Awake () {
        base.Awake();
        var pars=GetComponent<GameObjectContainer>().pars;
        var labels=GetComponent<UILabelContainer>().labels;
        var buttons=GetComponent<OnClickContainer>().onClickWrappers;
        huoDongGiftList = pars[0].AddComponent<HuoDongGiftList>();
        timeObj = pars[1];
        endObj = pars[2];
        timeLabel = labels[0];
        leaveDayLabel = labels[1];
        leaveTimeLabel = labels[2];
        payBtn=buttons[0];
        huoDongGiftList.OnBtnClick = OnGetBtnClick;
        huoDongGiftList.ValStrFormat = Localization.instance.Get("payGiftDesp");
        payBtn.onClick = OnPayBtnClick;
    }

    /// <summary>
    /// Opens the window from the "ui_win_paygift" prefab, using "ui_item_huodonggift" for rows. It
    /// passes update to the instance and hands the window object to cacheObj so the caller can
    /// reuse it.
    /// </summary>
    public static void Show(GameObject parent, GameObject obj, Action update, Action<GameObject> cacheObj) {
        Show(parent, obj, "ui_win_paygift", delegate(paygiftUIManager script) {
            script.Show(update);
            cacheObj(script.gameObject);
        }, "ui_item_huodonggift");
    }

    protected override void LoadValue () {
        base.LoadValue();
        InitPayGift();
    }
    
    private void InitPayGift() {
        SingletonBehaviour<HttpWrapper>.instance.PayGift(delegate(PayGiftResp resp) {
            myResp = resp;
            BindPayGift();
        }, null);
    }
    
    /// <summary>
    /// timeObj is shown when timesup is true and endObj when it is false. The countdown is started
    /// by name.
    /// </summary>
    private void BindPayGift() {
        huoDongGiftList.UpdateList(myResp.huoDongGifts);
        huoDongGiftList.Reposition();
        timeLabel.text = string.Format("{0}--{1}", myResp.startTimeString, myResp.endTimeString);
        timeObj.SetActive(myResp.timesup);
        endObj.SetActive(!myResp.timesup);
        StartCoroutine("ShowTime");
    }
    
    /// <summary>
    /// Treats endTime as milliseconds remaining, e.g. 90061000 gives 1 day and 01:01:01. count is
    /// never reset and also grows on the first pass, so the loop ends after a second pass where
    /// endTime has not changed. It then fetches fresh data, which rebinds and starts a new
    /// countdown.
    /// </summary>
    private IEnumerator ShowTime() {
        long snap = 0;
        var count = 0;
        snap = myResp.endTime;
        while (enabled && myResp.endTime > 0) {
            if (myResp.endTime == snap) {
                count++;
                if (count >= 2) {
                    break;
                }
            }
            snap = myResp.endTime;
            TimeSpan t = TimeSpan.FromMilliseconds(myResp.endTime);
            var h = t.Hours;
            var m = t.Minutes;
            var s = t.Seconds;
            leaveDayLabel.text = t.Days.ToString();
            leaveTimeLabel.text = Localization.instance.Get("day") + string.Format("{0}:{1}:{2}", CompleteZero(h), CompleteZero(m), CompleteZero(s));
            yield return new WaitForSeconds(1);
        }
        // Once the time has run out, the window switches to the ended state instead of fetching
        // again.
        if (myResp.endTime <= 0) {
            timeObj.SetActive(false);
            endObj.SetActive(true);
        } else {
            InitPayGift();
        }
    }

    public void OnGetBtnClick(HuoDongGift item) {
        // Claims are accepted only when startTime is zero or less and endTime is positive;
        // otherwise a localized floating message is shown.
        if (myResp.startTime<=0 && myResp.endTime>0) {
            //将金币增项
            var wrapper=SingletonBehaviour<HttpWrapper>.instance;
            // Gold and hero names are captured before the request so the gain and the reward view
            // can be worked out after it.
            int beforeGold = wrapper.PlayerInfo.gold;
            List<string> allWuJiangNames = SingletonBehaviour<HttpWrapper>.instance.GetAllWuJiangNames();
            SingletonBehaviour<HttpWrapper>.instance.GetPayGift(item.id, (bool success) => {
                if(success) {
                    var afterGold = wrapper.PlayerInfo.gold;
                    if (afterGold>beforeGold) {
                        // Only a gold increase is reported, tagged "PayGift_<activityID>_<giftId>"
                        // with the new balance.
                        SingletonBehaviour<GenSDKHelper>.instance.give(wrapper.serverDbName, wrapper.serverName, wrapper.PlayerInfo.playerId, wrapper.PlayerInfo.nickName, afterGold-beforeGold, string.Format("PayGift_{0}_{1}",myResp.activityID,item.id), wrapper.PlayerInfo.gold);
                    }
                    // Every row whose gift id matches the claimed one is refreshed.
                    var items=huoDongGiftList.GetComponentsInChildren<HuoDongGiftItemProp>();
                    foreach(var one in items) {
                        if (one.Value.id==item.id) {
                            huoDongGiftList.UpdateValue(one.Value);
                        }
                    }

                    SingletonBehaviour<TopWindowContent>.instance.UpdateValueWithOutOther();
                    onUpdate();
                    // The created view object is stored in viewObj so later calls can reuse it.
                    ReceivedItemView.ShowReceivedItemView(gameObject, viewObj, item.rewarItemList, allWuJiangNames, delegate(GameObject o) {
                        viewObj = o;
                    }, false);
                }
                
            }, null);


        } else {
            SingletonBehaviour<FloatView>.instance.Show(Localization.instance.Get("huodongjieshu"), 2, 0.5f);
        }
    }
    
    /// <summary>
    /// The pay button opens the top bar's add-gold flow with this window as its parent.
    /// </summary>
    private void OnPayBtnClick(GameObject sender) {
        SingletonBehaviour<TopWindowContent>.instance.AddGold(gameObject);
    }
}
