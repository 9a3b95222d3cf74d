/*
 * Caches loaded asset bundles by name, with the real time each was last added or touched, and
 * unloads them in bulk; AddCache and UpdateBundle refresh the timestamp that GarbageCollect checks
 * when it is not forced.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityDebug = UnityEngine.Debug;
using UnityObject = UnityEngine.Object;

#pragma warning disable 618, 612
internal sealed class BundleCache
{
	private Dictionary<string, BundleCacheRec> bundleCache;

	public BundleCache()
	{
		bundleCache = new Dictionary<string, BundleCacheRec>();
	}

	private BundleCacheRec GetBundleCacheRec(string name)
	{
		if (bundleCache.ContainsKey(name))
		{
			return bundleCache[name];
		}

		return null;
	}

	public AssetBundle FindBundle(string name)
	{
		BundleCacheRec rec = GetBundleCacheRec(name);
		if (rec != null)
		{
			return rec.Bundle;
		}
		return null;
	}

	public void AddCache(string name, AssetBundle bundle)
	{
		// A name already in the cache keeps its first bundle; a repeat AddCache only refreshes the
		// time.
		BundleCacheRec rec = GetBundleCacheRec(name);
		if (rec == null)
		{
			rec = new BundleCacheRec();
			rec.Bundle = bundle;
			bundleCache.Add(name, rec);
		}
		rec.LastTime = Time.realtimeSinceStartup;
	}

	public void UpdateBundle(string name)
	{
		BundleCacheRec rec = GetBundleCacheRec(name);
		if ( rec != null )
		{
			rec.LastTime = Time.realtimeSinceStartup;
		}
	}

	private bool canRecycle(BundleCacheRec bundle)
	{
		return true;
	}

	public void GarbageCollect(bool force)
	{
		// Keys are collected first and removed afterwards, because removing from a Dictionary
		// while enumerating its Keys throws.
		List<string> recycles = new List<string>();

		if (force)
		{
			foreach (var key in bundleCache.Keys)
			{
				if (canRecycle(bundleCache[key]))
				{
					recycles.Add(key);
				}
			}
		}
		else	//根据时间判断
		{
			foreach (var key in bundleCache.Keys)
			{
				var rec = bundleCache[key];
				if (rec.IsDated && canRecycle(bundleCache[key]))
				{
					recycles.Add(key);
				}
			}
		}

		foreach (var key in recycles)
		{
			// Unload(false) frees the bundle data but keeps objects already loaded from it.
			bundleCache[key].Bundle.Unload(false);
			bundleCache.Remove(key);
		}
	}
}

internal sealed class BundleCacheRec
{
	public const float DatedTime	= 300;
	private float lastTime;
	private AssetBundle bundle;

	public float LastTime
	{
		get
		{
			return lastTime;
		}
		set
		{
			lastTime = value;
		}
	}

	public AssetBundle Bundle
	{
		get
		{
			return bundle;
		}
		set
		{
			bundle = value;
		}
	}

	public bool IsDated
	{
		get
		{
			// An entry counts as dated after more than 300 idle seconds. With lastTime 100, a
			// clock of 401 gives 301, which is dated; a clock of 400 gives exactly 300, which is
			// not.
			return Time.realtimeSinceStartup - lastTime > DatedTime;
		}
	}
}
#pragma warning restore 618, 612
