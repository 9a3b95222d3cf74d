/*
 * Draws the bottom bar of the PVP screens, with buttons for the ladder, WangZhe and HuangCheng
 * modes. The static Show caches the "pvpbottomview" asset group, creates the "pvpbottom" object
 * under a parent and adds this component. Awake binds the three buttons, and Show(type) enables
 * each button by unlock rules, highlights the current mode, starts its effect and sets the hint
 * markers. Clicking a button checks the unlock levels, then either floats a message or switches
 * window. OnDestroy releases the cached group.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public sealed class PVPBottomView : MonoBehaviour
{
	public ButtonList bottomList;
	public GameObject pvpObj;
	public GameObject wangZheObj;
	public GameObject huangChengObj;
	UI3DFX fx;

	/// <summary>
	/// The component is added to an object that is already active, so Awake runs during
	/// AddComponent and the fields are set before view.Show uses them.
	/// </summary>
	void Awake()
	{
		List<GameObject> pars = GetComponent<GameObjectContainer>().pars;
		List<ButtonList> buttonlists = GetComponent<ButtonListContainer>().buttonLists;
		bottomList = buttonlists[0];
		pvpObj = pars[0];
		wangZheObj = pars[1];
		huangChengObj = pars[2];
        pvpObj.GetComponent<OnClickWrapper>().onClick = this.OnPVPClick;
        wangZheObj.GetComponent<OnClickWrapper>().onClick = this.OnWangZheClick;
        huangChengObj.GetComponent<OnClickWrapper>().onClick = this.OnHuangChengClick;
	}
	void OnDestroy()
	{
		ObjectCache.instance.ClearGroup("pvpbottomview", false);
	}

	public static void Show(GameObject parent, EPVPType huodongType)
	{
		// The object is built only in the completion callback, after the "pvpbottom" asset named
		// in the last argument has been cached.
		ObjectCache.instance.CacheAssets(false, "pvpbottomview", null, delegate
			{
				GameObject obj = ObjectCache.instance.CreateObject("pvpbottom", false) as GameObject;
				LocalUtils.Utils.MakeRelation(obj, parent);
				obj.SetActive(true);
				PVPBottomView view = obj.AddComponent<PVPBottomView>();
				view.Show(huodongType);
			},
			new string[] { "pvpbottom" }
		);
	}
	
	void Show(EPVPType curType)
	{
		this.DoEnable(curType);
	}

	void DoEnable(EPVPType curType)
	{
		PlayerInfo info = HttpWrapper.instance.PlayerInfo;
		SysInfo sysInfo = HttpWrapper.instance.SysInfo;
		int levelId = HttpWrapper.instance.CurrentLevelId;

		// 检测各个功能是否开启
		bottomList.ForeachEnable(
			delegate(string btnName)
			{
				switch (btnName)
				{
					case "PVP":
						// The ladder needs both thresholds. A player with enough level but a
						// CurrentLevelId below unlockPvpLadderLevelId gets a disabled button.
						return info.Level >= sysInfo.unlockPvpLadderLevel && levelId >= sysInfo.unlockPvpLadderLevelId;
					case "WangZhe":
						return info.Level >= sysInfo.unlockWangZheLevel;
					case "HuangCheng":
						return info.Level >= sysInfo.unlockCrossPVP;

					default:
						return true;

				}
			}, 
			delegate
			{
				// 根据类型，显示选中的按钮，隐藏其他按钮
				this.ShowSelect(curType);
				
				// 加载需要高亮的提示
				this.LoadHint();
				
				// 显示正在进行中的活动
				if (this.fx != null && this.fx.IsPlaying == false)
				{
					this.fx.Play();
				}
				
			}, 
			true
		);
	}

	void ShowSelect(EPVPType curType)
	{
		if(curType == EPVPType.PVP_LADDER)
			ShowSelectedObj(pvpObj);
		if(curType == EPVPType.WangZhe)
			ShowSelectedObj(wangZheObj);
		if(curType == EPVPType.HuangCheng)
			ShowSelectedObj(huangChengObj);
	}

	void ShowSelectedObj(GameObject obj)
	{
		fx = obj.GetComponent<UI3DFX>();
		// Takes the first UILabel found on the button or its children and tints it RGB (255, 235,
		// 156). Nothing here resets the other buttons' labels.
		UILabel label = obj.GetComponentsInChildren<UILabel>()[0];
		label.color = new Color(1, 235f / 255, 156f / 255);
	}
	bool PVPZheHint()
	{
		return HttpWrapper.instance.HasPVP();
	}

	bool WangZheHint()
	{
		return HttpWrapper.instance.HasWangZhe();
	}

	bool HuangChengHint()
	{
		return HttpWrapper.instance.HasPVP();
	}
	

	/// <summary>
	/// A missing hint object skips the predicate entirely.
	/// </summary>
	void LoadHintItem(GameObject hintObj, Func<bool> hintable)
	{
		if (hintObj != null)
		{
			hintObj.SetActive(hintable());
		}
	}

	void LoadHint()
	{
		// The first child of each button is its hint marker.
		LoadHintItem(pvpObj.transform.GetChild(0).gameObject, this.PVPZheHint);
		LoadHintItem(wangZheObj.transform.GetChild(0).gameObject, this.WangZheHint);
		LoadHintItem(huangChengObj.transform.GetChild(0).gameObject, this.HuangChengHint);
	}

	void OnPVPClick(GameObject sender)
	{
		// Clicking the button of the window already open does nothing.
		if (UIController.instance.uiManager.gameObject.name.Equals("ui_win_pvp"))
			return;
		SysInfo info = HttpWrapper.instance.SysInfo;
		int levelId = HttpWrapper.instance.CurrentLevelId;
		// The level is checked before the level id, so only the first unmet condition is reported.
		if (HttpWrapper.instance.PlayerInfo.Level < info.unlockPvpLadderLevel)
		{
			FloatView.instance.Show(String.Format(
				Localization.instance.Get("leitaiUnlock"), info.unlockPvpLadderLevel), 2f, 0.5f);
		}
		else if (levelId < info.unlockPvpLadderLevelId)
		{
			FloatView.instance.Show(string.Format(Localization.instance.Get("leitaiUnlockLevelId"), CheckStatusHelper.LevelTitle(info.unlockPvpLadderLevelId)), 2f, 0.5f);
		}
		else
			UIController.instance.uiManager.ChangeWindow(UIController.instance.uiManager.gameObject, "ui_win_pvp", null, true);
	}

	void OnWangZheClick(GameObject sender)
	{
		if (UIController.instance.uiManager.gameObject.name.Equals("ui_win_wangzhe"))
			return;
		
		SysInfo info = HttpWrapper.instance.SysInfo;
		if (HttpWrapper.instance.PlayerInfo.Level < info.unlockWangZheLevel)
		{
			FloatView.instance.Show(String.Format(
				Localization.instance.Get("wangzheClick"), info.unlockWangZheLevel), 2f, 0.5f);
		}
		else
			UIController.instance.uiManager.ChangeWindow(UIController.instance.uiManager.gameObject, "ui_win_wangzhe", null, true);
	}

	void OnHuangChengClick(GameObject sender)
	{
		if (UIController.instance.uiManager.gameObject.name.Equals("ui_win_crosspvp"))
			return;
		
		SysInfo info = HttpWrapper.instance.SysInfo;
		if (HttpWrapper.instance.PlayerInfo.Level < info.unlockCrossPVP)
		{
			FloatView.instance.Show(String.Format(
				Localization.instance.Get("wangzheClick"), info.unlockCrossPVP), 2f, 0.5f);
		}
		else
			UIController.instance.uiManager.ChangeWindow(UIController.instance.uiManager.gameObject, "ui_win_crosspvp", null, true);
	}
}
