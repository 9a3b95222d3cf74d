/*
 * Runs the daily task window. DoInitShow stores a refresh callback and caches the window's assets.
 * It then selects page 1, which goes through OnPageChanged into LoadValue. Each load requests the
 * tasks for the current page type, and also every task with type -1 to set the two reward hints.
 * Row buttons go to onGotoClick, which opens a window configured in the DailyTask table, and to
 * onLingjiangClick, which claims a reward, reports it, shows the items and then reloads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public sealed class dailyTaskUIManager : UIManager
{
    protected override string groupName
    {
        get { return "DailyTask"; }
    }

    //-------------------dailyTask---------------
    public DailyTaskContentList	dailyTaskList;
    //---------------------- Page zone --------------------
    public UIPageTable			pageTable;
    
    //------提示按钮----
	public GameObject		dailyTaskHint;
    public GameObject		oneTaskHint;
	
	/// <summary>
	/// Comes from objs[0] when shown; it is called after a successful claim and is passed first to
	/// windows opened from a task.
	/// </summary>
	private Action 		onUpdate;
	/// <summary>
	/// Holds the latest page response; the code here only assigns it.
	/// </summary>
	private DailyTaskInfo myResp;
	
	/// <summary>
	/// The received-items view from the previous claim, passed back into ShowReceivedItemView so it
	/// can be reused.
	/// </summary>
	private GameObject viewObj;
    protected override void InitOther()
    {
        ShowWindowAni = true;
        BackWindowAni = true;
        ShowShadow    = true;
        
        var pars        = GetComponent<GameObjectContainer>().pars;
		var pageTables  = GetComponent<UIPageTableContainer>().pageTables;
		
		//-----dailyTask-----
		dailyTaskList   = pars[0].AddComponent<DailyTaskContentList>();
		pageTable		= pageTables[0];
		dailyTaskHint	= pars[1];
		oneTaskHint		= pars[2];

        // The page table reports page switches to OnPageChanged, and the list forwards its two
        // buttons to the go-to and claim handlers.
        pageTable.doOnShow = OnPageChanged;
        dailyTaskList.OnBtnClick = onGotoClick;
		dailyTaskList.OnDetailClick = onLingjiangClick;
    }
	
	private int curType;
	
    protected override void DoInitShow(object[] objs, Action onFinished)
    {
		onUpdate = objs[0] as Action;
		// Resetting to 0 makes the Check(1) below a real change of page, so OnPageChanged loads
		// the data.
		curType = 0;

        var cachedRes = new List<string>();
        cachedRes.Add("ui_win_dailyTask_content");
        cachedRes.Add("ui_win_receiveditemview");
        cachedRes.Add("ui_item_receiveditem");

        ObjectCache.instance.CacheAssets(false, groupName, null, () => 
        {
            if (onFinished != null)
                onFinished();
            //默认调用
            pageTable.Check(1);
        }, cachedRes.ToArray());
    }
    private void OnPageChanged(int index, GameObject target)
    {
        // Selecting the page that is already shown does not fetch again.
        if (index != curType)
        {
            curType = index;
            LoadValue();
        }
    }
    private void LoadValue()
    {
		loadDailyTask();
		LoadHint();
    }
	
	//---------------------------每日任务-----------------------------
	private void loadDailyTask()
	{
		HttpWrapper.instance.syncDailyTask(curType, (resp)=>{
			myResp = resp;
			dailyTaskList.UpdateList(resp.tasks);
			dailyTaskList.Reposition();
		}, null);
	}
	
	private void LoadHint()
	{
		// Type -1 fetches the tasks of every page. A hint appears when a task has reached its
		// total and has not been claimed: dailyTaskHint is for types 1 and 2, and oneTaskHint for
		// type 0.
		HttpWrapper.instance.syncDailyTask(-1, (resp)=>{
			var tasks = resp.tasks;
			dailyTaskHint.SetActive(tasks.Exists((task)=>{
				return (task.taskType == 1 || task.taskType == 2) && !task.clickReward  && (task.curTime >= task.totalTime);
			}));
			oneTaskHint.SetActive(tasks.Exists((task)=>{
				return task.taskType == 0 && !task.clickReward && (task.curTime >= task.totalTime);
			}));
		}, null);
	}

    public override void AfterReloadValue()
    {
        LoadValue();
    }

    protected override void DoEnable()
    {
        LoadValue();
    }


	private void onGotoClick(TaskContent content)
	{
		// An empty uiStr means the task has no window to open, so the click does nothing.
		string uiStr = ResTableFullNameWrapper.GetItem(groupName, content.taskId, "uiStr").Trim();
		
		if(string.IsNullOrEmpty(uiStr)){
			return;
		}
		
		bool showWindow = ResTableFullNameWrapper.GetItem(groupName, content.taskId, "showwindow").Trim().Equals("1");
		bool before3d	= ResTableFullNameWrapper.GetItem(groupName, content.taskId, "before3d").Trim().Equals("1");
		
		List<object> objs = new List<object>();

		string param1Type = ResTableFullNameWrapper.GetItem(groupName, content.taskId, "param1Type").Trim();
		string param2Type = ResTableFullNameWrapper.GetItem(groupName, content.taskId, "param2Type").Trim();
		string param1	  = ResTableFullNameWrapper.GetItem(groupName, content.taskId, "param1").Trim();
		string param2     = ResTableFullNameWrapper.GetItem(groupName, content.taskId, "param2").Trim();

		// param type "0" or empty adds the text as a string, and "1" adds it parsed as an int;
		// int.Parse throws on text that is not numeric, and any other type adds nothing.
		if(!string.IsNullOrEmpty(param1)){
			if(param1Type.Equals("0") || string.IsNullOrEmpty(param1Type))
				objs.Add(param1);
			else if(param1Type.Equals("1"))
				objs.Add(int.Parse(param1));
		}
		
		if(!string.IsNullOrEmpty(param2))
		{
			if(param2Type.Equals("0") || string.IsNullOrEmpty(param2Type))
				objs.Add(param2);
			else if(param2Type.Equals("1"))
				objs.Add(int.Parse(param2));
		}
		
		if(showWindow){
			// Windows opened with ShowWindow get the refresh callback as their first argument,
			// ahead of the table parameters.
			objs.Insert(0, onUpdate);
			ShowWindow(UIController.instance.gameObject, uiStr, objs.ToArray(), before3d, null);
		}else{
			ChangeWindow(UIController.instance.gameObject, uiStr, objs.ToArray(), before3d, null);
		}
		
	}
	
	private void onLingjiangClick(TaskContent content)
	{
        // Claims are ignored until progress reaches the total.
        if (content.curTime < content.totalTime)
            return;

		var rewardItems = getRewardItems(content);
		var wrapper = HttpWrapper.instance;
		// Gold is read before the request so that the gain can be worked out afterwards, e.g. 500
		// before and 650 after reports 150.
		var beforeGold = wrapper.PlayerInfo.gold;
		// Task type 2 is reported as 2, and every other type as 4.
		var taskType = content.taskType != 2 ? 4 : 2;
		var taskId = ResTableFullNameWrapper.GetIntItem(groupName, content.taskId, "sort");
		var title = ResTableFullNameWrapper.GetItem(groupName, content.taskId, "title");
		
		// The hero names are captured before the claim, so the received-items view gets the list
		// as it was before the rewards arrive.
		var allWuJiangNames = HttpWrapper.instance.GetAllWuJiangNames();
		HttpWrapper.instance.clickDailyTaskReward(content.taskId, (success, levelup)=>{
			if(success){
				var afterGold = wrapper.PlayerInfo.gold;
				if(afterGold > beforeGold){
					GenSDKHelper.instance.give(wrapper.serverDbName,
						wrapper.serverName,
						wrapper.PlayerInfo.playerId,
						wrapper.PlayerInfo.nickName,
						afterGold - beforeGold,
						"DailyTask",
						wrapper.PlayerInfo.gold);
				}
				
				GenSDKHelper.instance.task(wrapper.serverDbName,
					wrapper.serverName,
					wrapper.PlayerInfo.playerId,
					wrapper.PlayerInfo.nickName,
					taskType,
					taskId,
					title, 2);

				ReceivedItemView.ShowReceivedItemView(
					gameObject,
					viewObj,
					rewardItems,
					allWuJiangNames,
					(o)=>{viewObj = o;}, false);
					
				// The reload refreshes both the list and the hints, so the claimed task's flag and
				// the hint icons update.
				LoadValue();
				if(onUpdate != null)
					onUpdate();
				
				if(levelup)
					MsgCenterT<int>.instance.Broadcast((int)GameMsg.PLAY_LEVEL_UP_SOUND, null);
			}
		}, null);
	}
		
	private List<RewardItem> getRewardItems(TaskContent task)
	{
		var ret = new List<RewardItem>();
		foreach(var reward in task.rewards)
		{
			ret.Add(new RewardItem{itemName = reward.id, count = reward.count});
		}
		return ret;
	}
	

    #region 返回函数

    void OncloseClick(GameObject sender)
    {
        ReturnBack(sender);    
    }

    #endregion

    protected override void DoAfterEnable()
    {
        // A click on the shadow behind the window closes it through ReturnBack.
        Shadow.instance.BindBackgroundClickAction(OncloseClick);
    }
}
