/*
 * Keeps one HudTitle per target object in a dictionary. CreateHudTitle rebinds an existing holder,
 * or else pulls the prefab from ObjectCache, parents it under this manager and registers it.
 * DestroyHudTitle and Clear recycle a holder's children and then the holder itself. Start loads
 * the asset group and pre-creates 20 instances, and OnDestroy clears that group.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public sealed class HudTitleManager : SingletonBehaviour<HudTitleManager> 
{
	public string prefabName;
	
	private Dictionary<GameObject, HudTitle> HudTextDict;

	private Camera hudCamera;

	protected override void Awake()
	{
		base.Awake();
		// This camera renders the manager's layer, and it is handed to every title as its UI
		// camera.
		hudCamera = LocalUtils.Utils.FindCameraForLayer(gameObject.layer);

		HudTextDict = new Dictionary<GameObject, HudTitle>();
	}

	void Start()
	{
		SingletonBehaviour<ObjectCache>.instance.CacheAssets(true, "ui_item_hudtitle", 
			null, 
			delegate()
			{
				SingletonBehaviour<ObjectCache>.instance.WarmupGameObject(prefabName, 20);
			}, prefabName);
	}

	void OnDestroy()
	{
		SingletonBehaviour<ObjectCache>.instance.ClearGroup("ui_item_hudtitle", false);
	}

	public HudTitle CreateHudTitle(Camera targetCamera, GameObject targetGameObj, string titleName, object[] pars
		, float height, System.Type itemType)
	{
		// An existing target keeps its holder and Target and gets only a rebind.
		if(HudTextDict.ContainsKey(targetGameObj))
		{
			var it = HudTextDict[targetGameObj];
			it.BindGameObject(targetCamera, hudCamera, titleName, pars, height, itemType);
			return it;
		}


		var trans = targetGameObj.transform;
		if(trans!=null)
		{
            var go = SingletonBehaviour<ObjectCache>.instance.CreateObject(prefabName, true) as GameObject;
			// New holders are parented under the manager object.
			LocalUtils.Utils.MakeRelation(go, gameObject, false);
            var HudText = go.GetComponent<HudTitle>() ?? go.AddComponent<HudTitle>();
			HudText.Target = trans;
			HudTextDict.Add(targetGameObj, HudText);
			HudText.BindGameObject(targetCamera, hudCamera, titleName, pars, height,  itemType);
            return HudText;
        }
        else
        {
			Debug.LogError(targetGameObj.name + " has no child named headnub");
			return null;
        }
	}

	public void DestroyHudTitle(GameObject targetGameObj)
	{
		if(!HudTextDict.ContainsKey(targetGameObj))return;

		var it = HudTextDict[targetGameObj];
		// Unknown targets are ignored, and the entry is removed before recycling.
		HudTextDict.Remove(targetGameObj);
		it.ClearTitle();

		SingletonBehaviour<ObjectCache>.instance.Recycle(it.gameObject);
	}

	public void Clear()
	{
		var cache = SingletonBehaviour<ObjectCache>.instance;

		foreach(var it in HudTextDict.Values)
		{
			it.ClearTitle();
			cache.Recycle(it.gameObject);
		}

		// The dictionary is emptied after the loop, since changing it during enumeration would
		// throw.
		HudTextDict.Clear();
	}

	public void UpdateValue(GameObject targetGameObj, params object[] pars)
	{
		// Updates for unregistered targets are silently dropped.
		if(!HudTextDict.ContainsKey(targetGameObj))return;
		var it = HudTextDict[targetGameObj];
		it.UpdateValue(pars);
	}
}
