/*
 * Keeps one HUDText per target GameObject and routes text requests to it. CreateHudText either
 * rebinds the existing HUDText for a target or takes a new one from ObjectCache, parents it under
 * this object and registers it. Every other method looks up the target and does nothing if it is
 * not registered. Start caches the HUD text assets under a group name and prewarms instances, and
 * OnDestroy clears that group.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using DebugOption = PlayerHudText.DebugOption;
using Object = UnityEngine.Object;
using LocalUtils;
using UnityEngine;
using ObjType = PlayerHudText.ObjType;
using Debug = UnityEngine.Debug;

public sealed class HUDTextManager : SingletonBehaviour<HUDTextManager>
{
    public string prefabName;

    Dictionary<GameObject, HUDText> HudTextDict;

    Camera hudCamera;

    protected override void Awake()
    {
        base.Awake();

        // The HUD camera is the one that renders this object's layer, and it is passed to every
        // HUDText bound later.
        hudCamera = Utils.FindCameraForLayer(gameObject.layer);
        HudTextDict = new Dictionary<GameObject, HUDText>();
    }

    void Start()
    {
        // The warmup of 20 instances of prefabName runs in the callback, so it happens only after
        // caching finishes.
        SingletonBehaviour<ObjectCache>.instance.CacheAssets(true, POP_NAME, null, () =>
        {
            SingletonBehaviour<ObjectCache>.instance.WarmupGameObject(prefabName, 20);
        }, prefabName);
    }

    void OnDestroy()
    {
        SingletonBehaviour<ObjectCache>.instance.ClearGroup(POP_NAME, false);
    }

    const string POP_NAME = "ui_item_hudtext";

    public HUDText CreateHudText(Camera targetCamera, GameObject targetGameObj, string textName, float height, float textOffset)
    {
        HUDText hudText;
        // Rebinding an existing HUDText clears its shown and queued items and applies the new
        // camera, prefab name, height and offset.
        if (HudTextDict.ContainsKey(targetGameObj))
        {
            hudText = HudTextDict[targetGameObj];
            hudText.BindGameObject(targetCamera, hudCamera, textName, height, textOffset);
            return hudText;
        }

        var target = targetGameObj.transform;
        if (target != null)
        {
            var obj = (GameObject)SingletonBehaviour<ObjectCache>.instance.CreateObject(prefabName, true);
            Utils.MakeRelation(obj, this.gameObject);

            hudText = obj.GetComponent<HUDText>() ?? obj.AddComponent<HUDText>();
            // Target is set before BindGameObject and before the HUDText's Start, which disables
            // the component when no target is set.
            hudText.Target = target;
            HudTextDict.Add(targetGameObj, hudText);
            hudText.BindGameObject(targetCamera, hudCamera, textName, height, textOffset);
            return hudText;
        }

        // Reached only when the target transform is null, in which case the caller gets null.
        Debug.LogError(targetGameObj.name + " has no child named headnub");

        return null;
    }

    public void DestroyHudText(GameObject targetGameObj)
    {
        if (!HudTextDict.ContainsKey(targetGameObj))
        {
            return;
        }
        
        HUDText hudText = HudTextDict[targetGameObj];
        // The entry is removed before recycling, so later calls for this target return early.
        HudTextDict.Remove(targetGameObj);
        hudText.ClearText();
        SingletonBehaviour<ObjectCache>.instance.Recycle(hudText.gameObject);
    }

    public void ClearText(GameObject targetGameObj)
    {
        if (!HudTextDict.ContainsKey(targetGameObj))
        {
            return;
        }

        HUDText hudText = HudTextDict[targetGameObj];
        hudText.ClearText();
    }
    public void ClearTextQueue(GameObject targetGameObj)
    {
        if (!HudTextDict.ContainsKey(targetGameObj))
        {
            return;
        }

        HUDText hudText = HudTextDict[targetGameObj];
        hudText.ClearQueue();
    }

    public void ClearText()
    {
        foreach (var hudText in HudTextDict.Values)
        {
            hudText.ClearText();
            hudText.ClearQueue();
        }
    }

    public void Clear()
    {
        var objCache = SingletonBehaviour<ObjectCache>.instance;
        foreach (var hudText in HudTextDict.Values)
        {
            hudText.ClearText();
            objCache.Recycle(hudText.gameObject);
        }

        // After this, every per-target call does nothing until CreateHudText registers the target
        // again.
        HudTextDict.Clear();
    }

    // 专门用于增加某一类HudText
    public void AddText(GameObject targetGameObj, object[] pars, Type itemType)
    {
        if (!HudTextDict.ContainsKey(targetGameObj))
        {
            return;
        }

        HUDText hudText = HudTextDict[targetGameObj];
        hudText.AddText(pars, itemType);
    }
}
