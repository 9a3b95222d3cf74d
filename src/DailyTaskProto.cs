/*
 * Protobuf contracts for daily tasks: TaskContent describes one task, with its progress, claim
 * flag and reward list. DailyTaskInfo wraps a task list and finds tasks by id, and DailyTaskResp
 * carries the result of a task action along with updated player data. The ProtoMember numbers are
 * the wire tags, so changing one breaks compatibility with the other side.
 */
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public sealed class TaskContent
{
	[ProtoMember(1, IsRequired = true)]
	public string taskId;
	
	[ProtoMember(2, IsRequired = true)]
	public int taskType;
	
	[ProtoMember(3, IsRequired = true)]
	public int totalTime;
	
	[ProtoMember(4, IsRequired = true)]
	public int curTime;

	[ProtoMember(5, IsRequired = true)]
	public bool clickReward;
	
	[ProtoContract]
	public sealed class Reward
	{
		[ProtoMember(1, IsRequired = true)]
		public string id;
		[ProtoMember(2, IsRequired = true)]
		public int count;
		
		public void CopyFrom(Reward sou)
		{
			this.id = sou.id;
			this.count = sou.count;
		}
		
	}
	
	/// <summary>
	/// Starts as an empty list, so code that reads rewards finds a list on any new object.
	/// </summary>
	[ProtoMember(6, IsRequired = false)]
	public List<Reward> rewards = new List<Reward>();
	
	/// <summary>
	/// Copies field by field so this object keeps its identity. For example, copying 3 rewards onto
	/// 3 overwrites the existing Reward objects in place, while copying 2 onto 3 clears the list
	/// and adds 2 new copies.
	/// </summary>
	public void CopyFrom(TaskContent sou)
	{
		this.taskId  = sou.taskId;
		this.taskType = sou.taskType;
		this.totalTime = sou.totalTime;
		this.curTime = sou.curTime;
		this.clickReward = sou.clickReward;

		if(this.rewards.Count == sou.rewards.Count)
		{
			for(int i = 0; i < this.rewards.Count; i++)
			{
				this.rewards[i].CopyFrom(sou.rewards[i]);
			}
		}
		else
		{
			this.rewards.Clear();
			for(int i =0; i < sou.rewards.Count; i++)
			{
				Reward r = new Reward();
	            r.CopyFrom(sou.rewards[i]);
	            this.rewards.Add(r);
			}
		}
	}
	
	[ProtoMember(7, IsRequired = true)] public bool reusedType;
}



[ProtoContract]
public sealed class DailyTaskInfo
{
	[ProtoMember(1, IsRequired = false)]
	public List<TaskContent> tasks = new List<TaskContent>();
	
	/// <summary>
	/// Linear scan that returns the first task with a matching id, or null when none matches.
	/// </summary>
	public TaskContent FindTask(string taskId)
	{
		foreach(var task in tasks)
		{
			if(task.taskId == taskId) return task;
		}
		return null;
	}
}


[ProtoContract]
public sealed class DailyTaskResp
{
	[ProtoMember(1,IsRequired = true)]
	public bool success;
	
	[ProtoMember(2, IsRequired = true)]
	public bool levelup;
	
	[ProtoMember(3, IsRequired = true)]
	public PlayerInfo playerInfo;
	
	[ProtoMember(4, IsRequired = true)]
	public List<WuJiangBase> infos = new List<WuJiangBase>();
	
	[ProtoMember(5, IsRequired = true)]
	public List<PackageItemInfo> packageItems = new List<PackageItemInfo>();
	
	[ProtoMember(6, IsRequired = true)] public bool bPanelChange;
	[ProtoMember(7, IsRequired = true)] public bool bMainUIChange;
}
