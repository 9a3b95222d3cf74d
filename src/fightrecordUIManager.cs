/*
 * Shows a list of fight records taken from a response passed in pars. pars[0] is the response,
 * pars[1] a rank flag and an optional pars[2] a detail handler. The list is filled only after the
 * item asset group is cached. Each record's button opens a hurt info window with that record's
 * hurtRecords, and clicking the shadow closes this window.
 */
using System;
using UnityEngine;

public sealed class fightrecordUIManager : UIManager
{
	public FightRecordList recordList;
	private PVPFightRecordResp fightRecordResp;

	protected override void InitOther ()
	{
		this.ShowWindowAni = true;
		this.BackWindowAni = true;
		this.ShowShadow = true;
		var objs = GetComponent<GameObjectContainer> ().pars;
		this.recordList = objs [0].AddComponent<FightRecordList> ();
	}

	protected override string groupName {
		get {
			return "FightRecord";
		}
	}

	protected override void DoInitShow (object[] pars, System.Action onFinished)
	{
		this.fightRecordResp = pars [0] as PVPFightRecordResp;
		// Cast with (bool), so a missing or non-bool value throws, unlike the as-cast of pars[0].
		bool isRank = (bool)pars [1];
		this.recordList.IsRank = isRank;
		// Without a third element, OnDetailClick keeps whatever value it already had.
		if (pars.Length > 2) {
			this.recordList.OnDetailClick = pars [2] as Action<FightRecord>;
		}
		this.recordList.OnBtnClick = OnHurtRecordClick;
		SingletonBehaviour<ObjectCache>.instance.CacheAssets (false, groupName, null, () => 
		{
			LoadValue ();
			if (onFinished != null) {
				onFinished ();
			}
		}, "ui_item_fightrecord");
	}

	private void LoadValue ()
	{
		this.recordList.UpdateList (this.fightRecordResp.records, 0);
		this.recordList.Reposition ();
	}

	protected override void DoShowUI ()
	{
		base.DoShowUI ();
		this.recordList.Reposition ();
	}

	private void OnHurtRecordClick (FightRecord record)
	{
		ShowWindow (this.gameObject, "ui_win_hurtinfo", new object[] {
			record.hurtRecords
		});
	}

	private void OnCloseClick (GameObject sender)
	{
		ReturnBack (sender, null);
	}

	protected override void DoAfterEnable ()
	{
		SingletonBehaviour<Shadow>.instance.BindBackgroundClickAction (OnCloseClick);
	}
}
