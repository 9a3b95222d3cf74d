/*
 * Seven-day goal-task window. DoInitShow fetches the task state into myResp, caches the item
 * prefabs and fills the day list. Picking a day sets curDay, and LoadValue then shows that day's
 * tasks, the expiry text and the total-reward box. Claims go through onRewardClick and OnBoxClick,
 * which merge the server result into myResp, show the rewards, reload and call onUpdate. While the
 * window is enabled, a coroutine counts down today's remaining time once a second.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The goaltaskUIManager property.//目标任务
/// </summary>
public sealed class goaltaskUIManager : UIManager {
    /// <summary>
    /// The goal list property.//7天切换按钮
    /// </summary>
    public GoalList goalList;
    /// <summary>
    /// The goal task list property.//任务条目
    /// </summary>
    public GoalTaskList goalTaskList;
    /// <summary>
    /// The total reward property.//总领取奖励
    /// </summary>
    public RewardItemProp totalReward;
    /// <summary>
    /// The expire time property.//剩余时间
    /// </summary>
    public UILabel expireTime;
    /// <summary>
    /// The total desp property.//描述
    /// </summary>
    public UILabel totalDesp;
    /// <summary>
    /// The box property.//宝箱
    /// </summary>
    public UISprite box;
    /// <summary>
    /// The box fx property.//宝箱特效
    /// </summary>
    public UI3DFX boxFx;

    /// <summary>
    /// The on update property.
    /// </summary>
    private  Action onUpdate;
    /// <summary>
    /// The fx cam property.
    /// </summary>
    private GameObject  fxCam;
    /// <summary>
    /// The my resp property.//协议
    /// </summary>
    private GoalTaskResp myResp;
    /// <summary>
    /// The view object property.
    /// </summary>
    private GameObject viewObj;
    /// <summary>
    /// The cur day property.//当前第几天
    /// </summary>
    private int curDay;
    /// <summary>
    /// Gets the name of the group.
    /// </summary>
    /// <value>The name of the group.</value>
    protected override string groupName
    {
        // Group name under which DoInitShow caches the prefab assets.
        get{ return "GoalTask"; }
    }
    /// <summary>
    /// Inits the other.
    /// </summary>
    protected override void InitOther()
    {
        ShowWindowAni = true;
        BackWindowAni = true;
        ShowShadow = true;

        // Each container lists its objects in a fixed order, and the indexes below pick the day
        // list, task list, reward prop, labels, box sprite and effect by position.
        var pars = GetComponent<GameObjectContainer>().pars;
        var labels = GetComponent<UILabelContainer>().labels;
        var sprites = GetComponent<UISpriteContainer>().sprites;
        var ui3dFx = GetComponent<UI3DFxContainer>().ui3dFx;

        goalList = pars[0].AddComponent<GoalList>();
        goalTaskList = pars[1].AddComponent<GoalTaskList>();
        totalReward = pars[2].AddComponent<RewardItemProp>();

        expireTime = labels [0];
        totalDesp = labels [1];
        
        box = sprites [0];

		boxFx = ui3dFx [0];

        // Day-button clicks switch the shown day; task-button clicks claim a reward.
        goalList.OnDetailClick = onGoalClick;
        goalTaskList.OnBtnClick = onRewardClick;
    }
    /// <summary>
    /// Dos the init show.
    /// </summary>
    /// <param name="objs">Objects.</param>
    /// <param name="onFinished">On finished.</param>
    protected override void DoInitShow(object [] objs, Action onFinished)
    {
        // The first argument is the callback run after any successful claim.
        onUpdate = objs [0] as Action;
        // The day list is fixed to seven entries, days 1 to 7.
        var days = new List<int>() {1, 2, 3, 4, 5, 6, 7};
        SingletonBehaviour<HttpWrapper>.instance.InitGoalTask((resp) => {
			myResp = resp;

			//需要提前生成的资源
			var assets = new List<string> ();
			assets.Add ("ui_item_goal");
			assets.Add ("ui_item_goaltask");
            assets.Add("ui_win_battleend_itemContent");

			//生成
            SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, () =>
            {
                goalList.UpdateList(days);
                // Days past the seventh are shown as day 7; for example, currentDay 9 checks day
                // 7.
                goalList.CheckedValue = resp.currentDay <= 7 ? resp.currentDay : 7;

                // Only the first total reward is bound to the box prop; the claim view shows the
                // whole list.
                totalReward.BindValue(resp.totalRewards[0], false);

                //完成时回调UIManager的方法，关闭转圈圈层
                if (onFinished != null)
                {
                    onFinished();
                }
            }, assets.ToArray());
        }, null);
    }

    /// <summary>
    /// Loads the value.
    /// </summary>
    private void LoadValue() {
        expireTime.text = myResp.expireTime;
        // myResp holds every day's tasks, and only those whose day matches curDay are shown.
        var content = myResp.tasks.FindAll ((GoalTaskItem task) => {
                        return task.day == curDay;
                     });

        goalTaskList.CurrentDay = myResp.currentDay;
        goalTaskList.UpdateList (content);

        goalList.LoadHint (myResp);

        // The box has three states. Fewer than seven completed shows the count (4 gives 4/7) with
        // a closed box and no effect. Seven or more and already claimed shows the claimed text.
        // Seven or more and unclaimed shows the claim text with a playing effect.
        if (myResp.total < 7)
        {
            totalDesp.text = myResp.total + "/7";
            box.spriteName = "ui_com_baoxiang1";
            
            boxFx.Stop();
        }
        else
        {
            if (myResp.totalReceived)
            {
                totalDesp.text = Localization.instance.Get("goalstatus_3");
                box.spriteName = "ui_com_baoxiang1_3";
                
                boxFx.Stop();
            }
            else
            {
                totalDesp.text = Localization.instance.Get("monthCard_lingqu");
                box.spriteName = "ui_com_baoxiang1_2";
                
                // Play is skipped while the effect already runs, so a reload does not restart it.
                if (!boxFx.IsPlaying)
                {
                    boxFx.Play(null);
                }
            }
        }

    }
    /// <summary>
    /// Shows the today expire time.
    /// </summary>
    /// <returns>The today expire time.</returns>
    private IEnumerator ShowTodayExpireTime() {
        while (true) {
            // todayExpireTime is in milliseconds and drops by one second per loop, matching the
            // one-second wait below.
            myResp.todayExpireTime -= 1000;

            var timeStr = string.Empty;
            if (goalList.CheckedValue == myResp.currentDay)
            {
                var ts = TimeSpan.FromMilliseconds(myResp.todayExpireTime);
                // Hours come from TotalHours, so spans over a day are not wrapped; for example,
                // 90061000 ms gives 25 hours, 1 minute and 1 second.
                var hour = Mathf.FloorToInt((float)ts.TotalHours);
                var minute = ts.Minutes;
                var second = ts.Seconds;

                timeStr = string.Format(Localization.instance.Get("goaltime_leavetime"), CompleteZero(hour), CompleteZero(minute), CompleteZero(second));
            }
            else if (goalList.CheckedValue < myResp.currentDay)
            {
                // A day before the current one has ended; a later day has not started.
                timeStr = Localization.instance.Get("goaltime_end");
            }
            else if (goalList.CheckedValue > myResp.currentDay)
            {
                timeStr = Localization.instance.Get("goaltime_notstart");
            }

            // The text is refreshed on every tick, so a day switch shows its text by the next
            // tick.
            goalTaskList.UpdateTime(timeStr);
            yield return new WaitForSeconds(1f);
        }
    }
    /// <summary>
    /// Completes the zero.
    /// </summary>
    /// <returns>The zero.</returns>
    /// <param name="num">Number.</param>
    private string CompleteZero(int num) {
        // Pads to two digits: 5 gives 05 and 12 gives 12.
        if (num < 10) {
            return "0"+num;
        } else {
            return string.Empty+num;
        }
    }
    /// <summary>
    /// Afters the reload value.
    /// </summary>
    public override void AfterReloadValue()
    {
        // Redraws the current day from myResp.
        LoadValue ();
    }
    /// <summary>
    /// Dos the enable.
    /// </summary>
    protected override void DoEnable() {
        base.DoEnable ();
        // Started by name so that the by-name StopCoroutine in DeActive can stop it; Unity stops
        // coroutines by name only if they were started by name.
        StartCoroutine ("ShowTodayExpireTime");
    }
    /// <summary>
    /// Des the active.
    /// </summary>
    protected override void DeActive() {
        base.DeActive ();
        // Ends the countdown started in DoEnable.
        StopCoroutine ("ShowTodayExpireTime");
    }

    /// <summary>
    /// Dos the show user interface.
    /// </summary>
    protected override void DoShowUI()
    {
        goalList.Reposition();
        goalTaskList.Reposition();

        goalTaskList.PlayFx();
    }
    /// <summary>
    /// Ons the goal click.
    /// </summary>
    /// <param name="day">Day.</param>
    private void onGoalClick (int day) {
        // curDay starts at 0, so the first day click always loads; clicking the shown day again
        // does nothing.
        if (curDay != day)
        {
            curDay = day;
            LoadValue();
        }
    }

    /// <summary>
    /// Ons the reward click.
    /// //领取对应目标任务的按钮
    /// </summary>
    /// <param name="content">Content.</param>
    private void onRewardClick(GoalTaskItem content)
    {
        // Only statuses 1 and 2 are claimable, and status 2 also earns limitReward; any other
        // status ignores the click.
        if (content.status == 1 || content.status == 2)
        {
            // A task for a later day is refused with the goalstatus_4 message, and no request is
            // sent.
            if (content.day <= myResp.currentDay)
            {
                var wrapper = SingletonBehaviour<HttpWrapper>.instance;
                // Gold is read before the request and compared in the callback, and only a gain is
                // reported; for example, 200 then 260 reports 60.
                var beforeGold = wrapper.PlayerInfo.gold;

                var allWuJiangNames = SingletonBehaviour<HttpWrapper>.instance.GetAllWuJiangNames();
                // Taken from the status at click time, before the response updates the task.
                var LimitCompleted = content.status == 2;
                SingletonBehaviour<HttpWrapper>.instance.RewardGoalTask(content.taskId, (resp) => {
                    if (resp.success)
                    {
                        var afterGold = wrapper.PlayerInfo.gold;
                        if (afterGold > beforeGold)
                        {
                            SingletonBehaviour<GenSDKHelper>.instance.give(wrapper.serverDbName, wrapper.serverName,
                                wrapper.PlayerInfo.playerId, wrapper.PlayerInfo.nickName,
                                afterGold - beforeGold, string.Format("GoalTask_{0}", content.taskId), wrapper.PlayerInfo.gold);
                        }

                        // The returned item overwrites the matching task, and total updates the
                        // box count before LoadValue redraws.
                        myResp.UpdateItem(resp.item);
                        myResp.total = resp.total;

                        // The shown rewards are the normal reward, plus limitReward when the
                        // clicked status was 2.
                        var items = new List<RewardItem>();
                        items.Add(resp.item.reward);
                        if (LimitCompleted)
                        {
                            items.Add(resp.item.limitReward);
                        }

                        ReceivedItemView.ShowReceivedItemView(gameObject, viewObj, items, allWuJiangNames, (o) => { viewObj = o;});

                        LoadValue();

						// The caller's callback runs only after a successful claim, once the
						// window has redrawn.
						if (onUpdate != null)
						{
							onUpdate();
						}
                    }
                }, null);
            }
            else
            {
                SingletonBehaviour<FloatView>.instance.Show(Localization.instance.Get("goalstatus_4"), 2f, 0.5f);
            }
        }
    }

    /// <summary>
    /// Ons the box clicked.
    /// </summary>
    /// <param name="sender">Sender.</param>
    private void OnBoxClick(GameObject sender)
    {
        // The total reward can be claimed once seven tasks are counted and it has not been
        // received; otherwise the click does nothing.
        if (myResp.total >= 7 && !myResp.totalReceived)
        {
            var allWuJiangNames = SingletonBehaviour<HttpWrapper>.instance.GetAllWuJiangNames();
            SingletonBehaviour<HttpWrapper>.instance.RewardGoalTaskTotal((resp) =>
            {
                if (resp.success)
                {
                    // Only the received flag is taken from the response; the shown rewards come
                    // from myResp.totalRewards.
                    myResp.totalReceived = resp.totalReceived;

                    ReceivedItemView.ShowReceivedItemView(gameObject, viewObj, myResp.totalRewards, allWuJiangNames, (o) => { viewObj = o;}, true);

                    LoadValue();

                    if (onUpdate != null)
                    {
                        onUpdate();
                    }
                }
            }, null);
        }

    }

    private void OnBoxPress(GameObject sender)
    {
    }

    private void OnBoxRelease(GameObject sender)
    {
    }

    /// <summary>
    /// Ons the closebtn click.
    /// </summary>
    /// <param name="sender">Sender.</param>
    private void OnclosebtnClick(GameObject sender) {
        ReturnBack (sender);
    }
    /// <summary>
    /// Dos the after enable.
    /// </summary>
    protected override void DoAfterEnable() {
        // Clicks on the shared background shadow call ReturnBack through OnclosebtnClick.
        SingletonBehaviour<Shadow>.instance.BindBackgroundClickAction(OnclosebtnClick);
    }
}
