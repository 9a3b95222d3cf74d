/*
 * Window for the hunt-soul gift activity. On load it fetches the activity from HttpWrapper, stores
 * the reply in myResp and binds the gift list and date range. It then runs a once-a-second
 * coroutine that shows the remaining time and re-fetches when the value stops changing. Claiming a
 * gift calls HttpWrapper, reports any gold gained to GenSDKHelper, refreshes the matching list row
 * and shows the received items. A second button opens the hunt-soul window once level and stage
 * gates pass.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public sealed class huntsoulgiftUIManager : JiangLiUIBase<huntsoulgiftUIManager>
{
    public HuoDongGiftList huoDongGiftList;
    public GameObject timeObj;
    public GameObject endObj;
    public UILabel timeLabel, leaveDayLabel, leaveTimeLabel;
    public OnClickWrapper HuntSoulBtn;
    /// <summary>
    /// Latest server reply; the binding, the countdown and the claim guard all read it, and each
    /// fetch callback replaces it.
    /// </summary>
    private HuntSoulGiftResp myResp;

    protected override void Awake()
    {
        base.Awake();
        // Child objects, labels and click wrappers are taken by index, so the containers' order on
        // the prefab must match these indices.
        var gameObjs = GetComponent<GameObjectContainer>().pars;
        var labels = GetComponent<UILabelContainer>().labels;
        var onClickWrappers = GetComponent<OnClickContainer>().onClickWrappers;
        huoDongGiftList = gameObjs[0].AddComponent<HuoDongGiftList>();
        timeObj = gameObjs[1];
        endObj = gameObjs[2];
        timeLabel = labels[0];
        leaveDayLabel = labels[1];
        leaveTimeLabel = labels[2];
        HuntSoulBtn = onClickWrappers[0];
        // The list routes each row's button to OnGetBtnClick and formats row values with the
        // localized huntSoulGiftDesp string.
        huoDongGiftList.OnBtnClick = OnGetBtnClick;
        huoDongGiftList.ValStrFormat = Localization.instance.Get("huntSoulGiftDesp");
        HuntSoulBtn.onClick = OnHuntSoulBtnClick;
    }

    public static void Show(GameObject parent, GameObject obj, Action update, Action<GameObject> cacheObj)
    {
        // Opens the window prefab with its row prefab, then passes the update callback to the
        // instance and hands its GameObject back to the caller's cache.
        Show(parent, obj, "ui_win_huntsoulgift", script =>
        {
            script.Show(update);
            cacheObj(script.gameObject);
        }, "ui_item_huodonggift");
    }

    protected override void LoadValue()
    {
        base.LoadValue();
        InitPayGift();
    }

    /// <summary>
    /// Runs on every LoadValue. If the first reply has timesup set, a second refresh request
    /// follows and replaces myResp. Only the gift list is rebuilt from that refresh; the labels
    /// keep the first reply's values.
    /// </summary>
    private void InitPayGift()
    {
        SingletonBehaviour<HttpWrapper>.instance.InitHuntSoulGift(resp =>
        {
            myResp = resp;
            BindPayGift();
            if (myResp.timesup)
            {
                SingletonBehaviour<HttpWrapper>.instance.RefreshHuntSoulGift(refreshResp =>
                {
                    myResp = refreshResp;
                    huoDongGiftList.UpdateList(myResp.huoDongGifts, 0);
                    huoDongGiftList.Reposition();
                }, null);
            }
        }, null);
    }

    private void BindPayGift()
    {
        huoDongGiftList.UpdateList(myResp.huoDongGifts, 0);
        huoDongGiftList.Reposition();
        timeLabel.text = string.Format("{0}--{1}", myResp.startTimeString, myResp.endTimeString);
        // timeObj is shown when timesup is true and endObj when it is false; the two are always
        // set opposite to each other.
        timeObj.SetActive(myResp.timesup);
        endObj.SetActive(!myResp.timesup);
        // Started by name, so it can also be stopped by the same name.
        StartCoroutine("ShowTime");
    }

    /// <summary>
    /// endTime is read as milliseconds remaining. It loops while the component is enabled and
    /// endTime is positive, and the counter i is never reset. The first pass always matches
    /// oldValue and sets i to 1, so the second unchanged reading breaks out, about one second later
    /// unless endTime changed in between.
    /// </summary>
    IEnumerator ShowTime()
    {
        int i = 0;
        long oldValue = myResp.endTime;
        while (this.enabled && myResp.endTime > 0)
        {
            if (myResp.endTime == oldValue)
            {
                ++i;
                if (i >= 2)
                    break;
            }
            oldValue = myResp.endTime;
            // Example: 90061000 ms gives Days 1, Hours 1, Minutes 1, Seconds 1, so the day label
            // shows 1 and the three time parts go through CompleteZero.
            TimeSpan span = TimeSpan.FromMilliseconds(myResp.endTime);
            int hour = span.Hours;
            int min = span.Minutes;
            int seconds = span.Seconds;
            leaveDayLabel.text = span.Days.ToString();
            leaveTimeLabel.text = Localization.instance.Get("day") + string.Format("{0}:{1}:{2}", CompleteZero(hour), CompleteZero(min), CompleteZero(seconds));
            yield return new WaitForSeconds(1);
        }
        // After the loop, a non-positive endTime switches to the ended view. Otherwise the reply
        // is treated as stale and re-fetched.
        if (myResp.endTime <= 0)
        {
            timeObj.SetActive(false);
            endObj.SetActive(true);
        }
        else
        {
            // Re-binding restarts this coroutine through BindPayGift, which repeats the
            // fetch-and-count cycle.
            SingletonBehaviour<HttpWrapper>.instance.InitHuntSoulGift(resp =>
            {
                myResp = resp;
                BindPayGift();
            }, null);
        }
    }

    public void OnGetBtnClick(HuoDongGift item)
    {
        // A claim is sent only when startTime is not positive and endTime is positive. Any other
        // case shows the localized huodongjieshu message instead.
        if (myResp.startTime <= 0 && myResp.endTime > 0)
        {
            var wrapper = SingletonBehaviour<HttpWrapper>.instance;
            // Gold and WuJiang names are captured before the request, so the callback can compare
            // against the state before the claim.
            var beforeGold = wrapper.PlayerInfo.gold;
            var allWuJiangNames = SingletonBehaviour<HttpWrapper>.instance.GetAllWuJiangNames();
            SingletonBehaviour<HttpWrapper>.instance.GetHuntSoulGift(item.id, success =>
            {
                if (success)
                {
                    var current = wrapper.PlayerInfo.gold;
                    // Only a gain is reported. For example, 100 before and 150 after sends 50, and
                    // activity 7 with gift 3 is tagged "HuntSoul" plus "Gift_7_3".
                    if (current > beforeGold)
                    {
                        SingletonBehaviour<GenSDKHelper>.instance.give(wrapper.serverDbName,
                          wrapper.serverName,
                          wrapper.PlayerInfo.playerId,
                          wrapper.PlayerInfo.nickName,
                          current - beforeGold, "HuntSoulGift_" + myResp.activityID + "_" + item.id, wrapper.PlayerInfo.gold);
                    }
                    // Every row whose value has the claimed id is re-rendered, not just the first
                    // one found.
                    var comps = huoDongGiftList.GetComponentsInChildren<HuoDongGiftItemProp>();
                    foreach (var comp in comps)
                    {
                        if (comp.Value.id == item.id)
                            huoDongGiftList.UpdateValue(comp.Value);
                    }
                    SingletonBehaviour<TopWindowContent>.instance.UpdateValueWithOutOther();
                    onUpdate();
                    // viewObj is passed in and then replaced by the callback's object, so one view
                    // instance is reused across claims.
                    ReceivedItemView.ShowReceivedItemView(this.gameObject, viewObj, item.rewarItemList, allWuJiangNames, o =>
                    {
                        viewObj = o;
                    }, false);
                }
            }, null);
        }
        else
            SingletonBehaviour<FloatView>.instance.Show(Localization.instance.Get("huodongjieshu"), 2, 0.5f);
    }

    private void OnHuntSoulBtnClick(GameObject sender)
    {
        SysInfo sysInfo = SingletonBehaviour<HttpWrapper>.instance.SysInfo;
        int dangqian = SingletonBehaviour<HttpWrapper>.instance.CurrentLevelId;
        // Two gates are checked in order, player level first and then the current stage id. Each
        // failure shows its own localized message with the required value.
        if (SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.Level < sysInfo.unlockFightSoulLevel)
        {
            SingletonBehaviour<FloatView>.instance.Show(string.Format(Localization.instance.Get("huntSoulClick"), sysInfo.unlockFightSoulLevel), 2, 0.5f);
        }
        else if (dangqian < sysInfo.unlockFightSoulLevelId)
        {
            SingletonBehaviour<FloatView>.instance.Show(string.Format(Localization.instance.Get("huntSoulClickLevelId"), CheckStatusHelper.LevelTitle(sysInfo.unlockFightSoulLevelId)), 2, 0.5f);
        }
        else
        {
            // The hunt-soul window gets this callback and the string "1" as parameters; invoking
            // it brings the reward window back to entry 14.
            Action update = ChangeToHuntSoulGift;
            SingletonBehaviour<UIController>.instance.TransTo(SingletonBehaviour<UIController>.instance.uiManager.gameObject, "ui_win_huntsoul", new object[] { update, "1" }, true, null);
        }
    }

    /// <summary>
    /// Casts the current UI manager to jiangliUIManager with as, so it throws if another manager is
    /// active when this runs.
    /// </summary>
    private void ChangeToHuntSoulGift()
    {
        (SingletonBehaviour<UIController>.instance.uiManager as jiangliUIManager).OnJiangLiItemClick(14);
    }
}
