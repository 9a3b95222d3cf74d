/*
 * Keeps loaded assets in a name-keyed cache and pools inactive clones of cached GameObjects for
 * reuse. CacheAssets starts a coroutine that loads each name through the resource manager's bundle
 * loader, falls back to Resources folders, and records each result with its groups, a permanent
 * flag and a last-use time. CreateObject hands out a pooled clone or a fresh instance, and Recycle
 * returns GameObjects to the pool by name. The Clear methods drop cache entries together with
 * their pooled clones, then run a rate-limited garbage collection. A name must be cached before
 * WarmupGameObject, SharedObject, GetComponent or CreateObject can find it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LocalUtils;
using UnityEngine;

public sealed class ObjectCache : SingletonBehaviour<ObjectCache>
{
	protected override void Awake()
	{
		base.Awake();
		// Both maps are created only here, so a call that arrives before Awake has run would find
		// null dictionaries.
		this.assets = new Dictionary<string, ObjectCacheRec>();
		this.objClones = new Dictionary<string, List<UnityEngine.Object>>();
	}

	private void DoGC()
	{
		float realtimeSinceStartup = Time.realtimeSinceStartup;
		// The unload and collection run at most once per second, so a second Clear within 1 s of
		// the last pass skips them.
		if (realtimeSinceStartup - this.lastCacheTime > 1f)
		{
			this.lastCacheTime = realtimeSinceStartup;
			ResourceManager.instance.GarbageCollect(true);
			Resources.UnloadUnusedAssets();
			GC.Collect();
		}
	}

	private void DoCacheAsset(bool isPermanent, string groupName, string assetName, Action onfinished)
	{
		if (!this.assets.ContainsKey(assetName))
		{
			ResourceManager.instance.LoadBundleByPrefabName(assetName, delegate(AssetBundle bundle)
			{
				UnityEngine.Object @object = null;
				// The name is checked again inside the callback because another request may have
				// added it before the callback runs. In that case the existing record only gains
				// the group and the permanence.
				if (this.assets.ContainsKey(assetName))
				{
					ObjectCacheRec existingRec = this.assets[assetName];
					existingRec.addGroupName(groupName);
					// Permanence can only be switched on here, so once any request marks an asset
					// permanent it stays permanent.
					existingRec.isPermanent = (existingRec.isPermanent || isPermanent);
					existingRec.LastTime = Time.realtimeSinceStartup;
					onfinished();
					return;
				}
				if (bundle != null)
				{
					if (assetName.Contains("fx_person"))
					{
						@object = Unity45Updater.Read<GameObject>(bundle, assetName);
					}
					else if (assetName.Contains("atlas_"))
					{
						@object = Unity45Updater.Read<GameObject>(bundle, assetName);
					}
					else
					{
						@object = Unity45Updater.Read<UnityEngine.Object>(bundle, assetName);
					}
				}
				// When the bundle is null or does not hold the asset, Resources is tried under
				// art/ and then art_first/. Names containing fx_person are loaded there as
				// GameObject.
				if (@object == null)
				{
					string text = "art/" + assetName;
					if (assetName.Contains("fx_person"))
					{
						@object = Resources.Load(text, typeof(GameObject));
					}
					else
					{
						@object = Resources.Load(text);
					}
					if (@object == null)
					{
						text = "art_first/" + assetName;
						if (assetName.Contains("fx_person"))
						{
							@object = Resources.Load(text, typeof(GameObject));
						}
						else
						{
							@object = Resources.Load(text);
						}
					}
				}
				if (@object != null)
				{
					// A GameObject whose name contains @ is stored as its animation clip instead
					// of the object, and the clip is renamed to the asset name. Default and Once
					// wrap modes become ClampForever, so the clip holds its last frame.
					if (@object is GameObject && assetName.Contains("@"))
					{
						AnimationClip clip = Unity45Updater.GetAnimation(@object as GameObject).clip;
						clip.name = assetName;
						if (clip.wrapMode == WrapMode.Default || clip.wrapMode == WrapMode.Once)
						{
							clip.wrapMode = WrapMode.ClampForever;
						}
						@object = clip;
					}
					ObjectCacheRec objectCacheRec = new ObjectCacheRec();
					objectCacheRec.CachedObject = @object;
					objectCacheRec.isPermanent = isPermanent;
					objectCacheRec.addGroupName(groupName);
					objectCacheRec.LastTime = Time.realtimeSinceStartup;
					this.assets.Add(assetName, objectCacheRec);
				}
				else
				{
					// A failed load still calls onfinished so that the counter in DoCacheAssets
					// advances. No record is added, and later lookups of this name log not found.
					Debug.LogError("asset " + assetName + " is not found in disk. nothing to load.");
				}
				onfinished();
			});
		}
		else
		{
			ObjectCacheRec objectCacheRec = this.assets[assetName];
			objectCacheRec.addGroupName(groupName);
			objectCacheRec.isPermanent = (objectCacheRec.isPermanent || isPermanent);
			objectCacheRec.LastTime = Time.realtimeSinceStartup;
			onfinished();
		}
	}

	private IEnumerator DoCacheAssets(bool isPermanent, string groupName, string[] assetNames, Action<float> onCaching, Action onfinished)
	{
		// finished counts names done, including skipped ones. The loop waits at batch boundaries
		// about a fifth of the list apart. With 12 names the step is 2: after issuing index 2 it
		// waits until 2 are done, then the next boundary is 3.
		int finished = 0;
		int total = assetNames.Length;
		int batchStep = total / 5;
		// With fewer than 10 names batchStep is at most 1, so the first boundary is the last
		// index, which i never exceeds: every load is issued without waiting inside the loop.
		int nextBoundary = (batchStep <= 1) ? (total - 1) : (batchStep - 1);
		if (onCaching == null)
		{
			// Without a progress callback every load is issued at once and only the final wait
			// applies.
			batchStep = 0;
			nextBoundary = total - 1;
		}
		int i;
		for (i = 0; i < total; i++)
		{
			if (string.IsNullOrEmpty(assetNames[i]))
			{
				Debug.LogError(string.Format("assetName {0} is null !", assetNames[i]));
				// Empty names count as finished at once so that the count can still reach total.
				finished++;
			}
			else
			{
				this.DoCacheAsset(isPermanent, groupName, assetNames[i], delegate
				{
					finished++;
					if (onCaching != null)
					{
						// Progress runs from 0.4 up to 1.0 as names finish. For example, 5 of 10
						// done gives 0.4 + 5*0.6/10 = 0.7.
						onCaching(0.4f + (float)finished * 0.6f / (float)assetNames.Length);
					}
				});
			}
			if (i > nextBoundary)
			{
				nextBoundary = Mathf.Min(total - 1, nextBoundary + batchStep);
				// Waits one frame at a time until at least i names are done, which limits how far
				// issuing runs ahead of completion.
				if (finished < i)
				{
					while (finished < i)
					{
						yield return null;
					}
				}
			}
		}
		// Waits until every name, skipped ones included, has finished before it reports 1 and
		// calls onfinished.
		while (finished < total)
		{
			yield return null;
		}
		if (onCaching != null)
		{
			onCaching(1f);
		}
		if (onfinished != null)
		{
			onfinished();
		}
		yield break;
	}

	private void DoWarmupGameObject(string name, GameObject refGb, int count)
	{
		List<UnityEngine.Object> list;
		if (this.objClones.TryGetValue(name, out list))
		{
			// Only the shortfall is created: asking for 5 when 3 clones are pooled adds 2, and a
			// count at or below the pool size adds none.
			count -= list.Count;
		}
		else
		{
			list = new List<UnityEngine.Object>();
			this.objClones.Add(name, list);
		}
		for (int i = 0; i < count; i++)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate(refGb) as GameObject;
			// Each clone takes the cache key as its name, which Recycle and CreateObject use to
			// find the pool.
			gameObject.name = name;
			Utils.SetActiveSelf(gameObject, false);
			list.Add(gameObject);
		}
	}

	private void DestroyDecorate(GameObject gb)
	{
		// Passing true includes inactive children, so decorations on disabled parts are freed as
		// well.
		DecorateBehaviour[] componentsInChildren = gb.GetComponentsInChildren<DecorateBehaviour>(true);
		DecorateBehaviour[] array = componentsInChildren;
		int i = 0;
		int num = array.Length;
		while (i < num)
		{
			DecorateBehaviour o = array[i];
			Utils.Free(o);
			i++;
		}
	}

	public void CacheAssets(bool isPermanent, string groupName, Action<float> onCaching, Action onfinished, params string[] assetNames)
	{
		base.StartCoroutine(this.DoCacheAssets(isPermanent, groupName, assetNames, onCaching, onfinished));
	}

	public void CacheAssets(Action<float> onCaching, Action onfinished, params string[] assetNames)
	{
		// Assets cached through this overload are impermanent and get a null group name.
		base.StartCoroutine(this.DoCacheAssets(false, null, assetNames, onCaching, onfinished));
	}

	public void WarmupGameObject(string name, int count)
	{
		if (string.IsNullOrEmpty(name))
		{
			return;
		}
		ObjectCacheRec objectCacheRec;
		if (!this.assets.TryGetValue(name, out objectCacheRec))
		{
			Debug.LogError("No asset named by " + name);
			return;
		}
		if (!(objectCacheRec.CachedObject is GameObject))
		{
			Debug.LogError("asset " + name + " is not a GameObject. can't be warm up.");
			return;
		}
		this.DoWarmupGameObject(name, objectCacheRec.CachedObject as GameObject, count);
	}

	public void Recycle(UnityEngine.Object go)
	{
		if (go == null)
		{
			return;
		}
		if (!(go is GameObject))
		{
			Utils.Free(go);
			return;
		}
		GameObject gameObject = go as GameObject;
		// A GameObject whose name is not a cache key, such as a renamed clone, is destroyed
		// instead of pooled.
		if (!this.assets.ContainsKey(gameObject.name))
		{
			this.DestroyDecorate(gameObject);
			Utils.Free(gameObject);
			return;
		}
		List<UnityEngine.Object> list;
		if (!this.objClones.TryGetValue(go.name, out list))
		{
			list = new List<UnityEngine.Object>();
			this.objClones.Add(go.name, list);
		}
		Utils.SetActiveSelf(gameObject, false);
		// Detaching the object keeps the pooled copy from being destroyed along with its former
		// parent.
		gameObject.transform.parent = null;
		this.DestroyDecorate(gameObject);
		list.Add(go);
	}

	public UnityEngine.Object SharedObject(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			Debug.LogError("null name Asset");
			return null;
		}
		ObjectCacheRec objectCacheRec;
		if (!this.assets.TryGetValue(name, out objectCacheRec))
		{
			Debug.LogError("Object " + name + " is not found.");
			return null;
		}
		// GameObjects are refused because sharing would hand out the cached prototype itself.
		// Other assets are returned as the cached instance.
		if (objectCacheRec.CachedObject is GameObject)
		{
			Debug.LogError(name + " is a game object(which can't be shared). Please use 'CreateObject(string name)' instead.");
			return null;
		}
		objectCacheRec.LastTime = Time.realtimeSinceStartup;
		return objectCacheRec.CachedObject;
	}

	public T GetComponent<T>(string name) where T : Component
	{
		ObjectCacheRec objectCacheRec;
		if (!this.assets.TryGetValue(name, out objectCacheRec))
		{
			Debug.LogError("Object " + name + " is not found.");
			return null;
		}
		GameObject gameObject = objectCacheRec.CachedObject as GameObject;
		if (gameObject == null)
		{
			Debug.LogError(name + " is not a Component object");
			return null;
		}
		// The component comes from the root of the cached prototype, not from a clone.
		T component = gameObject.GetComponent<T>();
		if (component == null)
		{
			Debug.LogError(string.Format("GameObject {0} has no component of type {1} attached.", name, typeof(T).Name));
			return null;
		}
		objectCacheRec.LastTime = Time.realtimeSinceStartup;
		return component;
	}

	public UnityEngine.Object CreateObject(string name, bool createActive = false)
	{
		ObjectCacheRec objectCacheRec;
		if (!this.assets.TryGetValue(name, out objectCacheRec))
		{
			Debug.LogError("Object " + name + " is not found.");
			return null;
		}
		objectCacheRec.LastTime = Time.realtimeSinceStartup;
		List<UnityEngine.Object> list;
		if (this.objClones.TryGetValue(name, out list) && list.Count > 0)
		{
			// The pool is used last in, first out. A reused clone gets its scale reset to one and
			// the requested active state.
			UnityEngine.Object @object = list[list.Count - 1];
			list.RemoveAt(list.Count - 1);
			GameObject gameObject = @object as GameObject;
			if (gameObject != null)
			{
				gameObject.transform.localScale = Vector3.one;
				Utils.SetActive(gameObject, createActive);
			}
			return @object;
		}
		UnityEngine.Object object2;
		GameObject gameObject2 = objectCacheRec.CachedObject as GameObject;
		if (gameObject2 == null)
		{
			// Non-GameObject assets are copied on every call, and no pooling applies to them.
			object2 = UnityEngine.Object.Instantiate(objectCacheRec.CachedObject);
		}
		else
		{
			object2 = (UnityEngine.Object.Instantiate(gameObject2) as GameObject);
			Utils.SetActive(object2 as GameObject, createActive);
		}
		object2.name = name;
		return object2;
	}

	private void Clear(ObjectCache.SelectFunc select)
	{
		List<string> toClear = new List<string>();
		// Keys are collected first and removed afterwards, so the dictionary is not changed while
		// it is being enumerated.
		AOTSafe.Foreach<KeyValuePair<string, ObjectCacheRec>>(this.assets, delegate(KeyValuePair<string, ObjectCacheRec> pair)
		{
			if (select(pair))
			{
				toClear.Add(pair.Key);
			}
		});
		this.Clear(toClear.ToArray());
	}

	public void Clear(params string[] names)
	{
		// Unknown names are harmless here because Remove and TryGetValue just find nothing. DoGC
		// still runs afterwards.
		for (int i = names.Length - 1; i >= 0; i--)
		{
			this.assets.Remove(names[i]);
			List<UnityEngine.Object> list;
			if (this.objClones.TryGetValue(names[i], out list))
			{
				for (int j = list.Count - 1; j >= 0; j--)
				{
					// Only pooled clones are freed; clones currently handed out by CreateObject
					// are not tracked here.
					Utils.Free(list[j]);
				}
				this.objClones.Remove(names[i]);
			}
		}
		this.DoGC();
	}

	public void ClearImpermanent()
	{
		this.Clear((KeyValuePair<string, ObjectCacheRec> pair) => !pair.Value.isPermanent);
	}

	public void ClearGroup(string groupName, bool withPermanent = false)
	{
		this.Clear(delegate(KeyValuePair<string, ObjectCacheRec> pair)
		{
			// The group is removed from every entry, including entries that stay. An entry is
			// cleared only when it has no groups left and, unless withPermanent is set, it is not
			// permanent.
			pair.Value.removeGroupName(groupName);
			return withPermanent ? (!pair.Value.hasGroupName()) : (!pair.Value.hasGroupName() && !pair.Value.isPermanent);
		});
	}

	public void ClearTimeOut()
	{
		List<string> collected = new List<string>();
		AOTSafe.Foreach<KeyValuePair<string, ObjectCacheRec>>(this.assets, delegate(KeyValuePair<string, ObjectCacheRec> pair)
		{
			// Permanent entries survive even when they are dated.
			if (pair.Value.IsDated && !pair.Value.isPermanent)
			{
				collected.Add(pair.Key);
			}
		});
		this.Clear(collected.ToArray());
	}

	private const float minCacheIntervalSec = 1f;

	private Dictionary<string, ObjectCacheRec> assets;

	private Dictionary<string, List<UnityEngine.Object>> objClones;

	/// <summary>
	/// Time of the last unload-and-collect pass, compared against in DoGC.
	/// </summary>
	private float lastCacheTime;

	private delegate bool SelectFunc(KeyValuePair<string, ObjectCacheRec> pair);
}
