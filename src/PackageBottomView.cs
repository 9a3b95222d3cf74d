/*
 * Bottom tab bar with a package tab and a horse tab. The static Show caches the "packagebottom"
 * prefab in the "packagebottomview" group, creates it under the given parent and adds this
 * component. Awake wires the two tab clicks before the instance Show runs. DoEnable lets the
 * ButtonList enable each button by unlock rules, then highlights the tab for the requested type,
 * refreshes the box hint and plays the selected tab's effect. OnDestroy clears the cached group
 * again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public sealed class PackageBottomView : MonoBehaviour
{
	public ButtonList bottomList;
	
	public GameObject packageObj;
	
	public GameObject horseObj;
	
	private UI3DFX fx;

    private static Dictionary<string, int> spBtnName;
	
	private void Awake()
	{
		List<GameObject> pars = this.GetComponent<GameObjectContainer>().pars;
		List<ButtonList> lists = this.GetComponent<ButtonListContainer>().buttonLists;
		this.bottomList = lists[0];
		this.packageObj = pars[0];
		this.horseObj = pars[1];
        this.packageObj.GetComponent<OnClickWrapper>().onClick = new Action<GameObject>(this.OnPackageClick);
        this.horseObj.GetComponent<OnClickWrapper>().onClick = new Action<GameObject>(this.OnHorseClick);
	}
	
	private void OnDestroy()
	{
		// Releases the asset group cached by the static Show.
		SingletonBehaviour<ObjectCache>.instance.ClearGroup("packagebottomview", false);
	}
	
	public static void Show(GameObject parent, EPackageType huodongType)
	{
		// The creation callback runs only after the prefab named in the trailing array is cached;
		// parent and huodongType are captured by the closure.
		SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, "packagebottomview", null, delegate()
		{
			GameObject gameObject = SingletonBehaviour<ObjectCache>.instance.CreateObject("packagebottom", false) as GameObject;
			LocalUtils.Utils.MakeRelation(gameObject, parent, true);
			gameObject.SetActive(true);
			PackageBottomView packageBottom = gameObject.AddComponent<PackageBottomView>();
			packageBottom.Show(huodongType);
		}, new string[]
		{
			"packagebottom"
		});
	}
	
	private void Show(EPackageType curType)
	{
		this.DoEnable(curType);
	}
	
	private void DoEnable(EPackageType curType)
	{
		PlayerInfo info = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo;
		SysInfo sysInfo = SingletonBehaviour<HttpWrapper>.instance.SysInfo;
		int levelId = SingletonBehaviour<HttpWrapper>.instance.CurrentLevelId;
		// The first delegate decides per button name whether it is enabled; the second runs after
		// enabling. "Package" needs player level >= otherLevel and current level id >=
		// otherLevelId, so a player whose level passes but whose level id is below the requirement
		// stays locked. Buttons with any other name are always enabled.
		this.bottomList.ForeachEnable(delegate(string btnName)
		{
			string key;
			switch (key = btnName)
			{
			case "Package":
				return info.Level >= sysInfo.otherLevel && levelId >= sysInfo.otherLevelId;
			case "Horse":
				return info.Level >= sysInfo.unlockHorseLevel && levelId >= sysInfo.unlockHorseLevelId;
			default:
				return true;
			}
		}, delegate
		{
			this.ShowSelect(curType);
			this.LoadHint();
			// fx is only set when ShowSelect matched Package or Horse; the IsPlaying check keeps a
			// running effect from being restarted.
			if (this.fx != null && !this.fx.IsPlaying)
			{
				this.fx.Play(null);
			}
		}, true);
	}
	
	private void ShowSelect(EPackageType curType)
	{
		if (curType == EPackageType.Package)
		{
			this.ShowSelectedObj(this.packageObj);
		}
		if (curType == EPackageType.Horse)
		{
			this.ShowSelectedObj(this.horseObj);
		}
	}
	
	private void ShowSelectedObj(GameObject obj)
	{
		// Stores the selected tab's effect for DoEnable to play and tints the tab's first child
		// label to mark it as selected.
		this.fx = obj.GetComponent<UI3DFX>();
		UILabel label = obj.GetComponentsInChildren<UILabel>()[0];
        label.color = new Color((float)255 / 255, (float)235 / 255, (float)156 / 255); //0xFF ,0xEB,0x9C
	}
	
	private bool PackageHint()
	{
		return SingletonBehaviour<HttpWrapper>.instance.HasBox();
	}
	
	private void LoadHintItem(GameObject hintObj, Func<bool> hintable)
	{
		if (hintObj != null)
		{
			// The hint object is visible exactly when the predicate returns true; a null hint
			// object is skipped.
			hintObj.SetActive(hintable());
		}
	}
	
	private void LoadHint()
	{
		// The package tab's first child is its hint, shown while HasBox reports true.
		this.LoadHintItem(this.packageObj.transform.GetChild(0).gameObject, new Func<bool>(this.PackageHint));
	}
	
	private void OnPackageClick(GameObject sender)
	{
		// Clicking the tab of the window that is already open does nothing.
		if (SingletonBehaviour<UIController>.instance.uiManager.name.Equals("ui_win_package"))
		{
			return;
		}
		SingletonBehaviour<UIController>.instance.uiManager.ChangeWindow(SingletonBehaviour<UIController>.instance.uiManager.gameObject, "ui_win_package", null, false, null);
	}

	private void OnHorseClick(GameObject sender)
	{
		if (SingletonBehaviour<UIController>.instance.uiManager.name.Equals("ui_win_horsepackage"))
		{
			return;
		}
        SysInfo info = SingletonBehaviour<HttpWrapper>.instance.SysInfo;
        int levelId = SingletonBehaviour<HttpWrapper>.instance.CurrentLevelId;
        // Repeats the horse unlock rule from DoEnable, but shows a floating message with the
        // required player level or level title instead of opening the window. Level is checked
        // first, so a player failing both checks sees only the level message.
        if (SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.Level < info.unlockHorseLevel)
        {
            SingletonBehaviour<FloatView>.instance.Show(string.Format(Localization.instance.Get("wangzheClick"), info.unlockHorseLevel), 2f, 0.5f);
            return;
        }
        if (levelId < info.unlockHorseLevelId)
        {
            SingletonBehaviour<FloatView>.instance.Show(string.Format(Localization.instance.Get("hengsaoClickLevelId"), CheckStatusHelper.LevelTitle(info.unlockHorseLevelId)), 2f, 0.5f);
            return;
        }
        SingletonBehaviour<UIController>.instance.uiManager.ChangeWindow(SingletonBehaviour<UIController>.instance.uiManager.gameObject, "ui_win_horsepackage", null, false, null);
	}
}
