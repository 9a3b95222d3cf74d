/*
 * Holds decorated GameObjects in per-name stacks while they are not in use. Cache detaches and
 * deactivates an object and pushes it under its name, and Get pops the most recently cached one.
 * Clear destroys everything held through Utils.Free, and Recycle hands it all back to ObjectCache.
 * Both of them empty the dictionary afterwards.
 */
using LocalUtils;
using System.Collections.Generic;
using UnityEngine;

//是对ObjectCache的包装
//但只限处理带修饰器的对象
public sealed class DecoratedCache : SingletonBehaviour<DecoratedCache>
{
    /// <summary>
    /// Maps GameObject.name to a stack of inactive instances; Get and Cache use the list's end as
    /// the top.
    /// </summary>
    Dictionary<string, List<GameObject>> cache;
	
	protected override void Awake()
	{
		base.Awake();
        cache = new Dictionary<string, List<GameObject>>();
	}
	
    public void Cache(GameObject gb)
    {
        List<GameObject> lst;
        if (!cache.TryGetValue(gb.name, out lst))
        {
            lst = new List<GameObject>();
            cache.Add(gb.name, lst);
        }
        // Detaching before deactivating keeps the cached object out of any hierarchy that its
        // former parent might later destroy.
        gb.transform.parent = null;
        Utils.SetActive(gb, false);

        lst.Add(gb);
    }

    public GameObject Get(string gbName)
    {
        List<GameObject> lst;
        // Returns null both for a name that was never cached and for a stack that is empty.
        if (!cache.TryGetValue(gbName, out lst) || lst.Count == 0)
        {
            return null;
        }

        var ret = lst[lst.Count - 1];
        lst.RemoveAt(lst.Count - 1);
        return ret;
    }

    public void Clear()
    {
        AOTSafe.Foreach(cache, (pair)=>
        {
            for (int i = 0; i < pair.Value.Count; i++)
            {
                Utils.Free(pair.Value[i]);
            }
        });
        cache.Clear();
    }
    
    public void Recycle()
    {
        AOTSafe.Foreach(cache, (pair) =>
        {
            for (int i = 0; i < pair.Value.Count; i++)
            {
                ObjectCache.instance.Recycle(pair.Value[i]);
            }
        });
        cache.Clear();
    }
}
