/*
 * Caches UIAtlas components by name, loading any that are missing through ObjectCache's "atlas"
 * group and handing each result to a callback. LoadAtlas calls back at once for an empty name or
 * an already cached atlas; otherwise the callback runs when CacheAssets completes, possibly with
 * null. clear empties both the map and that cache group, but only when InitBehaviour asks to save
 * memory.
 */
using UnityEngine;
using System.Collections.Generic;

public sealed class AtlasManager:SingletonBehaviour<AtlasManager>
{
    private Dictionary<string, UIAtlas> atlasMap = new Dictionary<string, UIAtlas>();

    protected override void Awake()
    {
        base.Awake();
    }

	public void clear()
	{
		if(InitBehaviour.instance.NeedSaveMem) 
		{
	        this.atlasMap.Clear();
	        ObjectCache.instance.ClearGroup("atlas", false);
	    }
	}
    public void LoadAtlas(string atlasName, System.Action<UIAtlas> onFinished)
    {
        if (string.IsNullOrEmpty(atlasName))
        {
            if (onFinished != null)
                onFinished(null);
            return;
        }
        if (atlasMap.ContainsKey(atlasName))
        {
            if (onFinished != null)
                onFinished(atlasMap[atlasName]);
            return;
        }
        
        var cache = ObjectCache.instance;
        // With no ObjectCache, onFinished is never called.
        if (cache == null)
            return;
        cache.CacheAssets(false, "atlas", null,
            () =>
            {
                UIAtlas result = cache.GetComponent<UIAtlas>(atlasName);
                // 再次判断是为了避免快速重入问题，结果很快返回了，这样又加载了一次
                if (result != null && !atlasMap.ContainsKey(atlasName))
                {
                     atlasMap.Add(atlasName, result);
                }
                if (onFinished != null)
                    onFinished(result);
            },
            atlasName);
    }
}
