using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ObjectCache 中一条缓存记录: 资源本身, 是否常驻, 最近使用时间, 所属的组.
/// </summary>
public sealed class ObjectCacheRec
{
	/// <summary>
	/// A record unused for this many seconds is dated; ClearTimeOut drops it unless permanent.
	/// </summary>
	public const float TimeOutSec = 300f;

	public Object CachedObject;
	public bool isPermanent;
	public float LastTime;

	private List<string> groupNames = new List<string>();

	public bool IsDated
	{
		get { return Time.realtimeSinceStartup - LastTime > TimeOutSec; }
	}

	/// <summary>
	/// An asset cached with no group (null, as CacheAssets without a group passes) is held in that
	/// group, which no screen clears, so ClearGroup of another group keeps it.
	/// </summary>
	public void addGroupName(string groupName)
	{
		if (!groupNames.Contains(groupName))
		{
			groupNames.Add(groupName);
		}
	}

	public void removeGroupName(string groupName)
	{
		groupNames.Remove(groupName);
	}

	public bool hasGroupName()
	{
		return groupNames.Count > 0;
	}
}
