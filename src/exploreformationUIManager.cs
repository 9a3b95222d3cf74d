/*
 * Drives the formation screen for an exploration. InitOther attaches a list component and five
 * slot components to the container's objects before the base class initializes. DoInitShow stores
 * the fight callback and the allowed slot count from pars, then requests the saved formation over
 * HTTP. Only after the asset group is cached does it load values and lock the extra slots. That
 * count gates selection, the fight button and the fight click. A full formation opens the grade
 * window, whose callback calls ReturnBack and then the stored fight callback with the formation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public sealed class exploreformationUIManager : FormationBaseUIManager<FormationWuJiangEx>
{
	public FormationWuJiangList list;
	public List<ExploreFormationWuJiang> formationWuJs;
	private int wuJiangCount;

	protected override void InitOther ()
	{
		var objs = GetComponent<GameObjectContainer> ().pars;
		this.list = objs [0].AddComponent<FormationWuJiangList> ();
		this.formationWuJs = new List<ExploreFormationWuJiang> 
		{
		   objs [1].AddComponent<ExploreFormationWuJiang> (),
		   objs [2].AddComponent<ExploreFormationWuJiang> (),
		   objs [3].AddComponent<ExploreFormationWuJiang> (),
		   objs [4].AddComponent<ExploreFormationWuJiang> (),
		   objs [5].AddComponent<ExploreFormationWuJiang> (),
		};

		for (int i = 0; i < this.formationWuJs.Count; i++) {
			// Each slot's position equals its index in formationWuJs, so slot 0 is objs[1] and
			// slot 4 is objs[5].
			this.formationWuJs [i].formationPos = i;
		}
		// Runs last, so the base initialization already sees the list and all five slots attached.
		base.InitOther ();
	}

	protected override string groupName {
		get {
			return "ExploreFormation";
		}
	}

	protected override void LoadTemplateValues ()
	{
		if (this.formationWuJiangs == null) {
			this.formationWuJiangs = new List<FormationBaseWuJiang<FormationWuJiangEx>> ();
		}
		// The list is cleared and refilled on each call, so repeated calls never add a slot twice.
		this.formationWuJiangs.Clear ();
		for (int i = 0; i < this.formationWuJs.Count; i++) {
			this.formationWuJiangs.Add (this.formationWuJs [i]);
		}
		this.wuJiangList = this.list;
	}

	protected override bool isSkipSelect (FormationWuJiangExt<FormationWuJiangEx> wuJiang)
	{
		// A candidate is skipped when locked or when the formation is already full; with a count
		// of 3 and three chosen, every further candidate is skipped.
		return wuJiang.isLock || this.formationInfo.formationWuJiangs.Count >= this.wuJiangCount;
	}

	protected override void SortWuJiangList (List<FormationWuJiangExt<FormationWuJiangEx>> wuJiangs)
	{
		// Unlocked entries come first because false.CompareTo(true) is negative; the second
		// comparer takes y before x, so higher Fight sorts first among equals.
		Func<FormationWuJiangExt<FormationWuJiangEx>, FormationWuJiangExt<FormationWuJiangEx>, int>[] methods = {
			(x, y) => x.isLock.CompareTo (y.isLock),
			(x, y) => y.wuJiangEx.wuJiang.Fight.CompareTo (x.wuJiangEx.wuJiang.Fight)
		};
		wuJiangs.Sort (Sort<FormationWuJiangExt<FormationWuJiangEx>>.By (methods));
	}

	protected override void LoadFightBtn (int fightVal)
	{
		// The button is enabled only when the formation size equals the allowed count exactly.
		ButtonHelper.SetButtonEnabledYellowExt (this.fightBtn, this.formationInfo.formationWuJiangs.Count == this.wuJiangCount, true);
		if (fightVal > 0) {
			this.fightBtnLabel.color = new Color (50f / 255.0f, 50f / 255.0f, 50f / 255.0f);
		} else {
			this.fightBtnLabel.color = new Color (172.0f / 255.0f, 227.0f / 255.0f, 185f / 255.0f);
		}
	}

	protected override void DoFightClick ()
	{
		if (this.formationInfo.formationWuJiangs.Count < this.wuJiangCount) {
			SingletonBehaviour<FloatView>.instance.Show (Localization.instance.Get ("exploreselectwujiang"), 2f, 0.5f);
		} else {
			List<string> exploreFormationWujiangs = new List<string> ();
			// An oversized formation is cut to its first wuJiangCount names; with a count of 3 and
			// five chosen, only entries 0 to 2 are sent.
			if (this.formationInfo.formationWuJiangs.Count > this.wuJiangCount) {

				for (int i = 0; i < this.wuJiangCount; i++) {
					exploreFormationWujiangs.Add (this.formationInfo.formationWuJiangs [i]);
				}
			} else {
				// An exact-size formation is passed as the same list instance, not a copy.
				exploreFormationWujiangs = this.formationInfo.formationWuJiangs;
			}

			// The grade window calls this action after an exploration starts successfully.
			Action action = OnBack;
			ShowWindow (gameObject, "ui_win_exploregrade", new object[]{ exploreFormationWujiangs,action }); 
		}
	}

	private void OnBack ()
	{
		ReturnBack (SingletonBehaviour<UIController>.instance.uiManager.gameObject, 2, () => {
			onFight (new object[] { this.formationInfo.formationWuJiangs });
		});
	}

	private bool ShowHint (GameObject obj)
	{
		// True only when the formation holds exactly the allowed count.
		return this.wuJiangCount == this.formationInfo.formationWuJiangs.Count;
	}

	protected override void DoInitShow (object[] pars, Action onFinished)
	{
		this.onFight = (Action<object[]>)pars [0];
		this.wuJiangCount = (int)pars [1];
		SingletonBehaviour<HttpWrapper>.instance.LoadExploreFormation ((resp) => {
			// Must be set before the cache callback below, which reads formationInfo.
			this.formationInfo = resp;
			SingletonBehaviour<ObjectCache>.instance.CacheAssets (false, this.groupName, null, () =>  {
				this.LoadValue (this.formationInfo);
				for (int i=0; i<this.formationWuJs.Count;i++) {
				    // Slots at or past the allowed count show the lock and the locked title; with
				    // a count of 3, slots 3 and 4 are locked.
				    if (i >= this.wuJiangCount) {
				       this.formationWuJs[i].isLocked.SetActive(true);
				       this.formationWuJs[i].title.text = Localization.instance.Get("explorelocked");
				    } else {
				       this.formationWuJs[i].isLocked.SetActive(false);
				    }
				}
				if (onFinished != null) {
					onFinished ();
				}
			}, "ui_item_formationwujiang");
		}, null);
	}

}
