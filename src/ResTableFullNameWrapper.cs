/*
 * Builds resource asset names from short names using fixed string patterns, and reads per-job
 * state tables through ResTableContainer.GetResTable, which loads the tables on first use. A job's
 * state table is named "{job}_state". Its rows are keyed by resource-kind constants such as
 * actionFullName or soundDelaySec, and each column is one state, so lookups pass the kind as the
 * row key and the state as the column. Action names read from the table get an "@" prefix through
 * AjustActionFullName.
 */
using System;
using System.Collections.Generic;
using UnityDebug = UnityEngine.Debug;

/// <summary>
/// 资源全名包装器，用来快速获取资源全名
/// </summary>
public static class ResTableFullNameWrapper
{
	#region internal mod getter

	/// <summary>
	/// 根据职业名字和皮肤名字获取模型全名
	/// </summary>
	public static string GetModFullName(string actorName)
	{
		// Reads the job and modName cells of the actor's row in the actor table; null cells are
		// formatted as empty text by string.Format, giving "mod__".
		IResTable tbl = ResTableContainer.GetResTable(ResTableContainer.actor);
		string jobName = tbl.Get(actorName, ResTableContainer.job);
		string modName = tbl.Get(actorName, ResTableContainer.modName);
		return GetModFullName(jobName, modName);
	}

	/// <summary>
	/// 根据职业名字和皮肤名字获取模型全名
	/// </summary>
	public static string GetModFullName(string jobName, string modName)
	{
		// Job "j" and mod "m" give "mod_j_m".
		return string.Format("mod_{0}_{1}", jobName, modName);
	}

	/// <summary>
	/// 根据皮肤名(实际上是本体节点名)获取头部transform节点全名
	/// </summary>
	public static string GetTransformFullName_head(string modName)
	{
		return string.Format("{0}_head", modName);
	}

	/// <summary>
	/// 根据皮肤名(实际上是本体节点名)获取身体transform节点全名
	/// </summary>
	public static string GetTransformFullName_body(string modName)
	{
		return string.Format("{0}_body", modName);
	}

	/// <summary>
	/// 根据皮肤名(实际上是本体节点名)获取全身transform节点全名
	/// </summary>
	public static string GetTransformFullName_all(string modName)
	{
		return string.Format("{0}_all", modName);
	}
	#endregion

	#region action getter

	/// <summary>
	/// 给动画名字字符串增加头部符号
	/// 处理了空名字情况
	/// </summary>
	public static string AjustActionFullName(string actionFullName)
	{
		if (string.IsNullOrEmpty(actionFullName))
			return null;
		// "attack" becomes "@attack"; null or empty input returns null rather than a bare "@".
		return string.Format("@{0}", actionFullName);
	}
	#endregion

	#region skill getter

	/// <summary>
	/// 根据职业名字和技能名字获取技能全名
	/// </summary>
	public static string GetSkillFullName(string jobName, string skillName)
	{
		// A name containing "skill_def_" anywhere is returned unchanged and the job is ignored;
		// otherwise job "j" and skill "fire" give "skill_j_fire".
		if (skillName.Contains("skill_def_"))
			return skillName;
		return string.Format("skill_{0}_{1}", jobName, skillName);
	}
	#endregion

	#region mat getter

	/// <summary>
	/// 根据材质名字获取材质全名
	/// </summary>
	public static string GetMatFullName(string matName)
	{
		return string.Format("mat_{0}", matName);
	}

	/// <summary>
	/// 根据贴图名字获取贴图全名
	/// </summary>
	public static string GetTexFullName(string texName)
	{
		return string.Format("tex_{0}", texName);
	}
	#endregion

	#region scene and lightmap getter

	/// <summary>
	/// 根据场景短名获取场景全名
	/// </summary>
	public static string GetSceneFullName(string sceneName)
	{
		return string.Format("scene_{0}", sceneName);
	}

	/// <summary>
	/// 获取场景的光照贴图全名
	/// 输入的场景名可以是短名：hezen_dihai_01
	/// 也可以是全名：scene_hezen_dihai_01
	/// </summary>
	public static string GetLightmapFullName(string sceneFullName, LightmapTime time, int id = 0, bool isMulti = false)
	{
		// Single lightmap names take no index; multi lightmap names append id + 1, so id 0 for Day
		// gives "lm_day_{scene}_1".
		if (!isMulti)
		{
			switch (time)
			{
			case LightmapTime.Day:
				return string.Format("lm_day_{0}", sceneFullName);
			case LightmapTime.Night:
				return string.Format("lm_night_{0}", sceneFullName);
			}
		}
		else
		{
			switch (time)
			{
			case LightmapTime.Day:
				return string.Format("lm_day_{0}_{1}", sceneFullName, id + 1);
			case LightmapTime.Night:
				return string.Format("lm_night_{0}_{1}", sceneFullName, id + 1);
			}
		}
		// Reached only when time is neither Day nor Night.
		return null;
	}
	#endregion

	#region job getter

	/// <summary>
	/// 获取关于职业当前状态的使用资源管理表名
	/// </summary>
	public static string GetJobStateTblName(string jobName)
	{
		return string.Format("{0}_{1}", jobName, ResTableContainer.state);
	}

	/// <summary>
	/// 获取全局AssetBundle(表示场景相关)的特效资源全名
	/// </summary>
	public static string GetFXFullName(string fxName)
	{
		// Scene-wide effect names; GetFxFullName below adds the job and uses the "fx_person_"
		// prefix instead.
		return string.Format("fx_scene_{0}", fxName);
	}

	/// <summary>
	/// 获取AssetBundle中正常模型的特效资源全名
	/// </summary>
	public static string GetFxFullName(string jobName, string fxName)
	{
		return string.Format("fx_person_{0}_{1}", jobName, fxName);
	}

	/// <summary>
	/// 获取声音全名
	/// </summary>
	public static string GetSoundFullName(string soundName)
	{
		return string.Format("sound_{0}", soundName);
	}

	/// <summary>
	/// 解析动作名字的连接策略(返回值)和各名字(返回result)
	/// </summary>
	public static ActionType ParseActionFullName(string actionFullNames, List<string> result)
	{
		// The caller's list is cleared here, so afterwards it holds only this call's names.
		result.Clear();
		// The comma check comes first, so "a,b'c" splits into "a" and "b'c" and returns Rand;
		// empty pieces are dropped, so "a,,b" gives two names.
		if (actionFullNames.Contains(","))
		{
			var names = actionFullNames.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
			result.AddRange(names);
			return ActionType.Rand;
		}
		else if (actionFullNames.Contains("'"))
		{
			// With no comma, apostrophes separate a sequence: "a'b" gives "a" and "b" with
			// SeqLoop.
			var names = actionFullNames.Split(new char[] { '\'' }, StringSplitOptions.RemoveEmptyEntries);
			result.AddRange(names);
			return ActionType.SeqLoop;
		}
		// With no separator, the whole string is the single name.
		result.Add(actionFullNames);
		return ActionType.Single;
	}

	/// <summary>
	/// 从job资源管理表中查询声音延迟
	/// </summary>
	public static float GetSoundDelaySecFromStateTbl(string jobName, string state)
	{
		string tblName = GetJobStateTblName(jobName);
		IResTable tbl = ResTableContainer.GetResTable(tblName);
		if (tbl == null)
		{
			UnityDebug.LogError(string.Format("no state table for jobstate {0}", tblName));
			return 0f;
		}

		// The row is soundDelaySec and the column is the state; TryParse is given 0 as its
		// fallback value.
		return LocalUtils.Utils.TryParse(tbl.Get(ResTableContainer.soundDelaySec, state), 0.0f);
	}

	/// <summary>
	/// 从job资源管理表中查询动作,声音或特效的全名
	/// </summary>
	public static string GetResFullNameFromStateTbl(string jobName, string state, ResType type)
	{
		string tblName = GetJobStateTblName(jobName);
		IResTable tbl = ResTableContainer.GetResTable(tblName);
		string actionFullName = null;
		string colName = null;
		if (tbl != null)
		{
			// The type selects the row key; a type other than these three leaves colName null.
			switch(type)
			{
			case ResType.Action:
				colName = ResTableContainer.actionFullName;
				break;
			case ResType.Fx:
				colName = ResTableContainer.fxFullName;
				break;
			case ResType.Sound:
				colName = ResTableContainer.soundFullName;
				break;
			}
			// Holds the fx or sound name as well as the action name; only an action gets the "@"
			// prefix next.
			actionFullName = tbl.Get(colName, state);
			if (type == ResType.Action && !string.IsNullOrEmpty(actionFullName))
			{
				actionFullName = AjustActionFullName(actionFullName);
			}
		}
		else
		{
			UnityDebug.LogError(string.Format("no state table for jobstate {0}", tblName));
		}
		return actionFullName;
	}

	public static float[] GetSoundDelaySecsFromStateTbl(string jobName)
	{
		string tblName = GetJobStateTblName(jobName);
		IResTable tbl = ResTableContainer.GetResTable(tblName);
		if (tbl == null)
		{
			UnityDebug.LogError(string.Format("no state table for jobstate {0}", tblName));
			return null;
		}

		// Returns the values of every state column in the soundDelaySec row.
		string[] temp = tbl.GetRowAll(ResTableContainer.soundDelaySec);
		int len = temp.Length;
		float[] result = new float[len];
		for (int i = 0; i < len; ++i)
		{
			// Each cell is parsed on its own, with 0 as the fallback.
			result[i] = LocalUtils.Utils.TryParse(temp[i], 0.0f);
		}

		return result;
	}

	/// <summary>
	/// 从job资源管理表中查询动作,声音或特效的全名
	/// </summary>
	public static string[] GetResFullNamesFromStateTbl(string jobName, ResType type)
	{
		string tblName = GetJobStateTblName(jobName);
		IResTable tbl = ResTableContainer.GetResTable(tblName);
		string[] actionFullNames = null;
		string colName = null;
		if (tbl != null)
		{
			switch(type)
			{
			case ResType.Action:
				colName = ResTableContainer.actionFullName;
				break;
			case ResType.Fx:
				colName = ResTableContainer.fxFullName;
				break;
			case ResType.Sound:
				colName = ResTableContainer.soundFullName;
				break;
			}

			// One value per state column of the chosen row; unlike GetCol, empty cells are kept,
			// and they are left without the "@" prefix below.
			actionFullNames = tbl.GetRowAll(colName);
			if (type == ResType.Action)
			{
				for (int i = 0; i < actionFullNames.Length; ++i)
				{
					if (!string.IsNullOrEmpty(actionFullNames[i]))
					{
						actionFullNames[i] = AjustActionFullName(actionFullNames[i]);
					}
				}
			}
		}
		else
		{
			UnityDebug.LogError(string.Format("no state table for jobstate {0}", tblName));
		}
		return actionFullNames;
	}
	#endregion

	/// <summary>
	/// 获得资源表元素
	/// key允许为null
	/// </summary>
	public static string GetItem(string tblName, string key, string colName)
	{
		// A null or empty key returns string.Empty without loading the table, while a missing row
		// gives null from Get.
		if (string.IsNullOrEmpty(key))
			return string.Empty;

		IResTable tbl = ResTableContainer.GetResTable(tblName);
		return tbl.Get(key, colName);
	}

	/// <summary>
	/// 获得资源表元素
	/// key允许为null
	/// 必须确保返回的元素为数字，否则返回int.MinValue
	/// </summary>
	public static int GetIntItem(string tblName, string key, string colName)
	{
		string item = GetItem(tblName, key, colName);
		if (string.IsNullOrEmpty(item))
		{
			UnityDebug.Log(string.Format("tblName: {0}, key: {1}, colName: {2} is not defined.", tblName, key, colName));
			// int.MinValue marks an absent or empty cell, including an empty key, since GetItem
			// returns "" for it.
			return int.MinValue;
		}
		// Non-numeric text is not caught here; int.Parse throws a FormatException.
		return int.Parse(item);
	}
}
