/*
 * Shows a timed pay-gift activity window. LoadValue requests the activity from the server, and
 * BindPayGift fills the gift list, the date range and the countdown from the stored response. The
 * ShowTime coroutine redraws the remaining time each second, then either switches to the ended
 * view or requests the data again. Claiming a gift calls GetPayGift, reports any gold gained,
 * refreshes that item and the top bar, and shows the rewards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public sealed class paygiftlaterUIManager : JiangLiUIBase<paygiftlaterUIManager>
{
    public HuoDongGiftList huoDongGiftList;
    public GameObject timeObj;
    public GameObject endObj;
    public UILabel timeLabel;
    public UILabel leaveDayLabel;
    public UILabel leaveTimeLabel;
    public OnClickWrapper payBtn;
    private PayGiftResp myResp;
    protected override void Awake()
    {
        base.Awake();
        // The indexes below follow the order of entries in the prefab's container components: pars
        // needs at least three entries, labels three and onClickWrappers one.
        List<GameObject> pars = GetComponent<GameObjectContainer>().pars;
        List<UILabel> labels = GetComponent<UILabelContainer>().labels;
        List<OnClickWrapper> onClickWrappers = GetComponent<OnClickContainer>().onClickWrappers;

        huoDongGiftList = pars[0].AddComponent<HuoDongGiftList>();

        timeObj = pars[1];
        endObj = pars[2];

        timeLabel = labels[0];
        leaveDayLabel = labels[1];
        leaveTimeLabel = labels[2];

        payBtn = onClickWrappers[0];

        huoDongGiftList.OnBtnClick = OnGetBtnClick;

        huoDongGiftList.ValStrFormat = Localization.instance.Get("payGiftDesp");

        payBtn.onClick = OnPayBtnClick;
    }
    public new static void Show(GameObject parent, GameObject obj, Action update, Action<GameObject> cacheObj)
    {
        // Loads the window prefab together with the gift item prefab, starts the instance with the
        // caller's update callback, and hands its GameObject back so the caller can cache it.
        JiangLiUIBase<paygiftlaterUIManager>.Show(parent, obj, "ui_win_paygiftlater", script =>
        {
            script.Show(update);
            cacheObj(script.gameObject);
        },
        "ui_item_huodonggift"
        );
    }

    protected override void LoadValue()
    {
        base.LoadValue();
        InitPayGift();
    }

    private void InitPayGift()
    {
        // The response is kept in myResp, which BindPayGift, ShowTime and OnGetBtnClick all read.
        SingletonBehaviour<HttpWrapper>.instance.PayGift(resp =>
        {
            myResp = resp;
            BindPayGift();
        }, null);
    }

    private void BindPayGift()
    {
        huoDongGiftList.UpdateList(myResp.huoDongGifts, 0);
        huoDongGiftList.Reposition();

        timeLabel.text = string.Format("{0}--{1}", myResp.startTimeString, myResp.endTimeString);

        timeObj.SetActive(myResp.timesup);
        endObj.SetActive(!myResp.timesup);

        StartCoroutine("ShowTime");
    }

    IEnumerator ShowTime()
    {
        // errorCount is never reset, and the first pass already counts because lastEndTime starts
        // equal to endTime. The loop therefore stops on the second pass where endTime is
        // unchanged, or earlier if endTime drops to zero or the component is disabled.
        int errorCount = 0;
        long lastEndTime = myResp.endTime;
        while (myResp.endTime > 0 && enabled)
        {
            if (myResp.endTime == lastEndTime)
            {
                errorCount++;

                if (errorCount >= 2)
                {
                    break;
                }
            }

            lastEndTime = myResp.endTime;

            // endTime is read as remaining milliseconds: 90061000 gives 1 day, so the day label
            // shows 1, and 1 hour, 1 minute and 1 second go through CompleteZero.
            TimeSpan t = TimeSpan.FromMilliseconds(myResp.endTime);

            int hour = t.Hours;
            int minutes = t.Minutes;
            int sec = t.Seconds;

            leaveDayLabel.text = t.Days.ToString();
            leaveTimeLabel.text = Localization.instance.Get("day") + string.Format("{0}:{1}:{2}", CompleteZero(hour), CompleteZero(minutes), CompleteZero(sec));

            yield return new WaitForSeconds(1f);
        }

        // Only a countdown that reached zero shows the ended view; any other exit fetches the data
        // again, which starts a new countdown.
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
        // A claim is sent only while startTime is zero or less and endTime is still positive.
        if (myResp.startTime <= 0 && myResp.endTime > 0)
        {
            HttpWrapper wrapper = SingletonBehaviour<HttpWrapper>.instance;
            // Gold is read before the request so that the callback can measure how much the claim
            // added.
            int beforeGold = wrapper.PlayerInfo.gold;
            List<string> allWuJiangNames = SingletonBehaviour<HttpWrapper>.instance.GetAllWuJiangNames();

            SingletonBehaviour<HttpWrapper>.instance.GetPayGift(item.id, success =>
            {
                if (success)
                {
                    int gold = wrapper.PlayerInfo.gold;
                    // Only a gold increase is reported. The difference is the amount, and the tag
                    // is built from the activity id and gift id, so activity 7 and gift 3 give
                    // PayGift_7_3.
                    if (gold > beforeGold)
                    {
                        SingletonBehaviour<GenSDKHelper>.instance.give(wrapper.serverDbName, wrapper.serverName, wrapper.PlayerInfo.playerId, wrapper.PlayerInfo.nickName, gold - beforeGold, string.Format("PayGift_{0}_{1}", myResp.activityID, item.id), wrapper.PlayerInfo.gold);
                    }

                    HuoDongGiftItemProp[] itemProps = huoDongGiftList.GetComponentsInChildren<HuoDongGiftItemProp>();
                    foreach (HuoDongGiftItemProp itemProp in itemProps)
                    {
                        if (itemProp.Value.id == item.id)
                        {
                            huoDongGiftList.UpdateValue(itemProp.Value);
                        }
                    }

                    SingletonBehaviour<TopWindowContent>.instance.UpdateValueWithOutOther();

                    onUpdate();

                    // viewObj is replaced by the object the view reports back, so the next claim
                    // can pass it in again.
                    ReceivedItemView.ShowReceivedItemView(gameObject, viewObj, item.rewarItemList, allWuJiangNames, o =>
                    {
                        viewObj = o;
                    }, false);
                }
            }, null);
        }
        else
        {
            SingletonBehaviour<FloatView>.instance.Show(Localization.instance.Get("huodongjieshu"), 2f, 0.5f);
        }
    }

    private void OnPayBtnClick(GameObject sender)
    {
        SingletonBehaviour<TopWindowContent>.instance.AddGold(gameObject);
    }
}
