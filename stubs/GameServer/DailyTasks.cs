// Stand-in for the game's server: the daily tasks of the DailyTask table. What the player did today counts
// towards them; the main and time syncs carry the list (in the ObjPackage form the client's DoRequest reads), and
// a finished task's reward is claimed once.
using System;
using System.Collections.Generic;
using System.Linq;

public sealed partial class GameServer
{
	sealed partial class Player
	{
		public DateTime taskDay;
		public readonly Dictionary<string, int> doneToday = new Dictionary<string, int>();
		public readonly HashSet<string> tasksClaimed = new HashSet<string>();
	}

	// Each task: the count it asks for, and its gold and silver.
	static readonly (string id, int need, int gold, int silver)[] dailyTasks = { ("completeguanka", 3, 20, 0), ("huntsoul", 1, 0, 2000), ("rewardwujiang", 1, 0, 1000) };

	// Today's counts, emptied when a new day begins.
	static Dictionary<string, int> TasksToday(Player me)
	{
		if (me.taskDay != DateTime.Today)
		{
			me.taskDay = DateTime.Today;
			me.doneToday.Clear();
			me.tasksClaimed.Clear();
		}
		return me.doneToday;
	}

	static void Done(Player me, string task, int count)
	{
		var today = TasksToday(me);
		today.TryGetValue(task, out int n);
		today[task] = n + count;
	}

	static List<TaskContent> DailyTasks(Player me)
	{
		var today = TasksToday(me);
		return dailyTasks.Select(t =>
		{
			var task = new TaskContent { taskId = t.id, taskType = (int)ETaskType.RENWU, totalTime = t.need,
				curTime = Math.Min(t.need, today.TryGetValue(t.id, out int n) ? n : 0), clickReward = me.tasksClaimed.Contains(t.id) };
			task.rewards.Add(t.gold > 0 ? new TaskContent.Reward { id = "item_gold", count = t.gold } : new TaskContent.Reward { id = "money_silver", count = t.silver });
			return task;
		}).ToList();
	}

	// The time sync's answer with today's tasks.
	ObjPackage<T> WithTasks<T>(Player me, T obj)
	{
		return new ObjPackage<T> { obj = obj, taskContents = DailyTasks(me), finishTask = true };
	}

	[Cmd("clickReward")]
	DailyTaskResp TaskReward(ServerAccept req)
	{
		Player me = Me;
		TaskContent task = DailyTasks(me).FirstOrDefault(t => t.taskId == req.accStr);
		var resp = Fill(new DailyTaskResp { playerInfo = me.info });
		if (task == null || task.clickReward || task.curTime < task.totalTime)
			return resp;
		var reward = dailyTasks.First(t => t.id == task.taskId);
		me.tasksClaimed.Add(task.taskId);
		me.info.gold += reward.gold;
		me.info.silver += reward.silver;
		// The task window reads bPanelChange as the claim's success, bMainUIChange as a level-up (none here).
		resp.success = resp.bPanelChange = true;
		return resp;
	}
}
