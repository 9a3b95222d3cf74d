/*
 * Shared base for popup components of type T. Awake collects the panels and, if present, the 3D
 * effects. Show restacks the panel depths above jiangliUIManager.depth, registers UpdateValue as
 * the top window's update callback and starts the effects. The static Show either reuses an
 * existing object and its T component, or caches the "jiangli" asset group and instantiates the
 * prefab before handing the component to onFinished. OnDestroy removes the callback registration
 * and clears that asset group.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LocalUtils;

public class JiangLiUIBase<T> : MonoBehaviour where T: Component
{
	public List<UIPanel> panels;
	public List<UI3DFX> fxs;
	protected Action onUpdate;
	protected GameObject viewObj;

    protected virtual void Awake()
    {
        // A UIPanelContainer is required here, but the effect container below is optional, so fxs
        // stays null when it is missing.
        panels = GetComponent<UIPanelContainer>().panels;
        
        var ui3dFxContainer = GetComponent<UI3DFxContainer>();
        if (ui3dFxContainer != null)
        {
            fxs = ui3dFxContainer.ui3dFx;
        }
    }

	protected virtual void LoadValue()
	{
		if(fxs!= null && fxs.Count >0)
		{
			foreach(var fx in fxs)
			{
				if(!fx.IsPlaying)
				{
					fx.Play();
				}	
			}	
		}	
	}

	protected virtual void UpdateValue()
	{
		LoadValue();
		if (onUpdate != null)
		{
			onUpdate();	
		}	
	}

	protected void Show(Action update)
	{
		gameObject.SetActive(true);

		var d = jiangliUIManager.depth;
		MarkChangedHelper.ResetAnchor(this.gameObject);
		// Panels are stacked from depth d + 3 in list order. With d = 10 and three panels, they
		// get depths 13, 14 and 15.
		for (var i = 0; i < panels.Count; i++)
		{
			var panel = panels[i];
			panel.depth = d + 3 + i;
			panel.gameObject.SetActive(true);
		}
		
		onUpdate = update;
		// Each top-window update runs UpdateValue, which restarts any stopped effects and then
		// calls the action passed to Show.
		SingletonBehaviour<TopWindowContent>.instance.BindUpdateOther(UpdateValue);
		LoadValue();
    }

    protected static void Show(GameObject parent, GameObject obj, string prefabName, Action<T> onFinished, params string[] otherPrefabNames)
	{
		if(obj != null)
		{
			obj.SetActive(true);
			var component = obj.GetComponent<T>();
			if (component == null)
			{
				component = obj.AddComponent<T>();
			}
			onFinished(component);
		}
		else
		{
			CreateObj(parent, prefabName, onFinished, otherPrefabNames);
		}
	}

	private void OnDestroy()
	{
		SingletonBehaviour<TopWindowContent>.instance.BindUpdateOther(null);
		// Clears the same "jiangli" group that CreateObj caches assets under.
		SingletonBehaviour<ObjectCache>.instance.ClearGroup("jiangli", false);
	}

	private static void CreateObj(GameObject parent, string prefabName, Action<T> onFinished, params string[] otherPrefabNames)	
	{
		var assetNames = new List<string> { prefabName };
		assetNames.AddRange(otherPrefabNames);
		
		// The prefab is instantiated only inside the callback given to CacheAssets, together with
		// any extra prefab names.
		SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, "jiangli", null, () => {
			var obj = SingletonBehaviour<ObjectCache>.instance.CreateObject(prefabName, true) as GameObject;
			obj.MakeRelation(parent, true);
			if (onFinished != null)
			{
				var component = obj.GetComponent<T>();
				if (component == null)
				{
					component = obj.AddComponent<T>();
				}
				onFinished(component);
			}
		}, assetNames.ToArray());
	}
	
	protected virtual void OnCloseBtnClick(GameObject sender)
	{
        (SingletonBehaviour<UIController>.instance.uiManager as wujiangdetailUIManager).ClickBackground();
        gameObject.SetActive(false);
	}

	protected void SetPositionX(GameObject obj, float x)
	{
		var originalPos = obj.transform.localPosition;
		obj.transform.localPosition = new Vector3(x, originalPos.y, originalPos.z);
	}

	protected void EnableButton(GameObject btn)
	{
		// Only the first BoxCollider found on the button or its children is toggled. A button
		// without one is left unchanged.
		var boxCollider = btn.GetComponentInChildren<BoxCollider>();
        if (boxCollider == null)
        {
            return;
        }
		boxCollider.enabled = true;
	}

	protected void DisableButton(GameObject btn)
	{
		var boxCollider = btn.GetComponentInChildren<BoxCollider>();
        if (boxCollider == null)
        {
            return;
        }
        boxCollider.enabled = false;
	}

	protected string CompleteZero(int num)
	{
		// Pads to two digits: 7 gives "07" and 12 gives "12".
		return num < 10 ? "0" + num : string.Empty + num;
	}
}
