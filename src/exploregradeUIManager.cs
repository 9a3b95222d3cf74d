/*
 * Shows three grade choices for an exploration. DoInitShow takes the chosen names and a success
 * callback from pars, then binds each item with its grade and the click handler. A click starts
 * the exploration only when the player's level reaches that grade's unlock level. The callback
 * runs only if the start succeeds. Clicking the shadow background closes the window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public sealed class exploregradeUIManager : UIManager
{
	public List<ExploreGradeItemProp> props;
	private List<string> wuJiangs;
	private Action updateValue;

	protected override void InitOther ()
	{
		this.ShowWindowAni = true;
		this.BackWindowAni = true;
		this.ShowShadow = true;
		var objs = GetComponent<GameObjectContainer> ().pars;
		this.props = new List<ExploreGradeItemProp> ();
		this.props.Add (objs [0].AddComponent<ExploreGradeItemProp> ());
		this.props.Add (objs [1].AddComponent<ExploreGradeItemProp> ());
		this.props.Add (objs [2].AddComponent<ExploreGradeItemProp> ());
	}

	protected override void DoInitShow (object[] pars, System.Action onFinished)
	{
		this.wuJiangs = pars [0] as List<string>;
		this.updateValue = pars [1] as Action;
		LoadValue ();
		if (onFinished != null) {
			onFinished ();
		}
	}

	private void LoadValue ()
	{
		for (int i = 0; i < this.props.Count; i++) {
			// Grades are 1-based, so the three items get grades 1, 2 and 3.
			this.props [i].BindValue (i + 1, OnItemClick);
		}
	}

	private void OnItemClick (int grade)
	{
		// Below the unlock level the click does nothing and shows no message.
		if (SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.Level >= ExploreGradeTbl.getUnlockLevel (grade)) {
			SingletonBehaviour<HttpWrapper>.instance.StartExplore (grade, wuJiangs, (success) => {
				if(success){
					updateValue();
				}
			}, null);
		}
	}

	private void OnCloseBtnClick (GameObject sender)
	{
		ReturnBack (this.gameObject, null);
	}

	protected override void DoAfterEnable ()
	{
		SingletonBehaviour<Shadow>.instance.BindBackgroundClickAction (OnCloseBtnClick);
	}

	protected override string groupName {
		get {
			return "ExploreGrade";
		}
	}
}
