/*
 * Caches level dialog lines from the "guanqiadialog" table, grouped by level key and sorted by ID.
 * InitDialog has to run before the lookups, since contents stays empty until then.
 * CheckDebateContent and keys read this cache, and clearDebateStatus deletes the stored
 * player-data keys named after the levels.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public sealed class DialogManager : SingletonScriptable<DialogManager>
{
	private const string GuanQiaDialogTbl 	= "guanqiadialog"; //关卡剧情对话库

	private const string DialogID 			= "id";				//对话ID
	private const string DialogGuanQia  	= "guanqia";       //关卡编号
	private const string DialogSubID 		= "subid";			//限制章，节，关名和数据库相同
	private const string DialogZhenYing 	= "zhenying";		//对话阵营 0-己方  1-敌方 2-【我】 3-无人
	private const string DialogWuJiang 		= "talker";			//武将名
	private const string DialogContent 	 	= "content";        //内容

	// 可以很频繁的调用，所以做缓存
	private Dictionary<string, List<TalkItem>> contents = new Dictionary<string, List<TalkItem>>();
	
	protected override void OnDestroy()
	{
	}

    public void InitDialog()
    {
		// Clearing first means a second call rebuilds the cache instead of adding duplicate lines.
		contents.Clear();
		IResTable tbl = ResTableContainer.Get(GuanQiaDialogTbl);
		string[] ids = tbl.GetCol (DialogID);
        foreach (string aID in ids)
        {
			var row = tbl.GetRow(aID,new string[]{
				DialogGuanQia, DialogSubID, DialogZhenYing, DialogWuJiang, DialogContent });

			
			List<TalkItem> content;
			if(contents.ContainsKey(row[0]))
			{
				content = contents[row[0]];
			}
			else
			{
				content = new List<TalkItem>();
				contents.Add(row[0], content);
			}
			
			// int.Parse throws if a subid cell is empty or not numeric, which stops the whole
			// load.
			int subid = int.Parse(row[1]);
			
			// Any zhenying value other than "1", "2" or "3", such as "0" or an empty cell, falls
			// back to self.
			DialogType type = DialogType.self;
			if(row[2].Equals("1"))  //0-己方  1-敌方
			{
				type = DialogType.enemy;
			}
			else if(row[2].Equals("2"))//2-【我】
			{
				type = DialogType.Me;
			}
			else if(row[2].Equals("3"))//3-无人
			{
				type = DialogType.NoPerson;
			}

			var talkItem = new TalkItem(subid,type ,row[3],row[4]);
			content.Add(talkItem);
		}
		
		//按说话顺序排序
		foreach(var pair in contents)
		{
			pair.Value.Sort((TalkItem x, TalkItem y )=>{
				// Sorts in ascending ID order; the subtraction can overflow only for IDs far apart
				// near the int limits.
				return x.ID - y.ID;
			});
		}
	}

    //清除关卡对话触发状态
	public void clearDebateStatus()
	{
		foreach(var pair in contents)
		{
			// The player-data keys are the level keys themselves, so this only works once
			// InitDialog has filled contents.
			LocalPlayerData.DeleteKey(pair.Key);
		}
		PlayerPrefs.Save();
	}

	public string[] keys()
	{
		var keys = new List<string>();
		foreach(var pair in contents)
		{
			keys.Add(pair.Key);
		}
		return keys.ToArray();
	}

    //外部调用，返回 guanqia 的各个对话， 如guanqia为空（判空）则返回一个空的TalkItem[]
    public TalkItem[] CheckDebateContent(string key)
	{
		// Returns a new array each time, so callers cannot change the cached list.
		if(contents.ContainsKey(key))
			return contents[key].ToArray();
		
		return new TalkItem[0];
	}
}
