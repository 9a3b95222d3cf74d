/*
 * Renders one legion war round in one of three panels, chosen by the schedule entry's step: not
 * started, in progress or ended. Each panel records its own Height of 40, 140 or 350. The
 * in-progress panel fills the step start dates and the register, prepare and fight labels
 * according to registration, current step and match state. It also starts a coroutine that redraws
 * a countdown every second and calls OnNextPhase when the schedule's leaveTime reaches zero.
 */
using System;
using System.Collections;
using UnityEngine;

public sealed class LegionWarRoundProp : MonoBehaviour
{
	public GameObject notStartObj;
	public GameObject startObj;
	public GameObject endObj;

	public UILabel notStart_round;
	public UILabel notStart_time;

	public UILabel start_register_step;
	public UILabel start_register_time;
	public UILabel start_register_leaveTime;
	public UILabel start_prepare_step;
	public UILabel start_prepare_time;
	public UILabel start_prepare_enemyLegionName;
	public UILabel start_prepare_tips;
	public UILabel start_prepare_attackTeams;
	public UILabel start_prepare_leaveTime;
	public UILabel start_fight_time;
	public UILabel start_fight_leaveTime;

	public UILabel start_round;
	public UILabel start_time;
	public UILabel start_enemyTips;

	public UILabel end_round;
	public UILabel end_time;
	public UILabel end_reslut;
	public UILabel end_enemyName;

	/// <summary>
	/// RefreshTime reads this as milliseconds of remaining time.
	/// </summary>
	public long leaveTime;

	/// <summary>
	/// Set by the bind methods: 40 for not started, 140 for ended and 350 for in progress.
	/// </summary>
	public int Height { get; set; }

	private void Awake()
	{
		var labels = GetComponent<UILabelContainer>().labels;
		var pars = GetComponent<GameObjectContainer>().pars;

		notStartObj = pars[0];
		startObj = pars[1];
		endObj = pars[2];

		notStart_round = labels[0];
		notStart_time = labels[1];

		start_register_step = labels[2];
		start_register_time = labels[3];
		start_register_leaveTime = labels[4];
		start_prepare_step = labels[5];
		start_prepare_time = labels[6];
		start_prepare_enemyLegionName = labels[7];
		start_prepare_tips = labels[8];
		start_prepare_attackTeams = labels[9];
		start_prepare_leaveTime = labels[11];
		end_round = labels[12];
		end_time = labels[13];
		start_fight_time = labels[14];
		end_reslut = labels[15];

		start_round = labels[16];
		start_time = labels[17];
		start_fight_leaveTime = labels[18];
		start_enemyTips = labels[19];

		end_enemyName = labels[20];
	}

	public void BindValue(int round, InitLegionWarResp val, Action OnNextPhase)
	{
		// round is zero-based here, so passing 0 finds the schedule entry whose round is 1. If
		// nothing matches, the whole object is hidden.
		var schedule = val.schedule.schedules.Find(t => t.round == round + 1);
		if (schedule != null)
		{
			gameObject.SetActive(true);
			// Step 0 shows the not-started panel and step 4 the ended one. Every other step,
			// including unexpected values, shows the in-progress panel.
			switch (schedule.step)
			{
				case 0:
					BindNotStartValue(schedule);
					break;
				case 4:
					BindEndValue(schedule);
					break;
				default:
					BindStartValue(schedule, val, OnNextPhase);
					break;
			}
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

	private void BindNotStartValue(LegionWarSchedule schedule)
	{
		var localization = Localization.instance;
		notStartObj.SetActive(true);
		startObj.SetActive(false);
		endObj.SetActive(false);

		Height = 40;
		notStart_round.text = string.Format(localization.Get("legionwar_currentRound"), schedule.round);
		notStart_time.text = GetDateFormat(schedule.startTimeStr);
	}

	private void BindEndValue(LegionWarSchedule schedule)
	{
		var localization = Localization.instance;
		notStartObj.SetActive(false);
		startObj.SetActive(false);
		endObj.SetActive(true);

		Height = 140;
		end_round.text = string.Format(localization.Get("legionwar_currentRound"), schedule.round);
		end_time.text = GetDateFormat(schedule.startTimeStr);
		// The win flag picks either the pvprecordwin or the pvprecordlose text to insert into
		// legionwar_end.
		end_reslut.text = string.Format(localization.Get("legionwar_end"), !schedule.win ? localization.Get("pvprecordlose") : localization.Get("pvprecordwin"));
		// The enemy line is blank only when both zone and legionName are null or empty. Otherwise
		// both fill the format, even if one of them is empty.
		if (string.IsNullOrEmpty(schedule.zone) && string.IsNullOrEmpty(schedule.legionName))
		{
			end_enemyName.text = string.Empty;
		}
		else
		{
			end_enemyName.text = string.Format(localization.Get("legionwar_enemyLegionNameFormat"), schedule.zone, schedule.legionName);
		}
	}

	private void BindStartValue(LegionWarSchedule schedule, InitLegionWarResp info, Action OnNextPhase)
	{
		// Each call stops earlier countdown coroutines before starting a new one.
		StopAllCoroutines();
		// The coroutine keeps the info passed here, so a later call with new data restarts it on
		// that data.
		StartCoroutine(RefreshTime(info, OnNextPhase));
		var localization = Localization.instance;
		notStartObj.SetActive(false);
		startObj.SetActive(true);
		endObj.SetActive(false);

		Height = 350;
		start_round.text = string.Format(localization.Get("legionwar_currentRound"), schedule.round);
		start_time.text = GetDateFormat(schedule.startTimeStr);

		// Find returns null when a step is missing, so stepTimes must contain steps 1, 2 and 3, or
		// reading startTimeStr throws.
		start_register_time.text = GetDateFormat(info.schedule.stepTimes.Find(t => t.step.Equals(1)).startTimeStr);
		start_prepare_time.text = GetDateFormat(info.schedule.stepTimes.Find(t => t.step.Equals(2)).startTimeStr);
		start_fight_time.text = GetDateFormat(info.schedule.stepTimes.Find(t => t.step.Equals(3)).startTimeStr);

		// An unregistered legion gets blank prepare and fight fields. Outside step 1, the register
		// line shows the unregistered tip instead of a countdown.
		if (!info.registered)
		{
			start_prepare_enemyLegionName.text = string.Empty;
			start_fight_leaveTime.text = string.Empty;
			start_enemyTips.gameObject.SetActive(false);
			start_prepare_tips.gameObject.SetActive(false);
			start_prepare_leaveTime.text = string.Empty;
			if (!info.step.Equals(1))
			{
				start_register_leaveTime.text = localization.Get("legionwar_registeredEndTip_unRegister");
			}

			start_prepare_attackTeams.gameObject.SetActive(false);
		}
		else if (info.step.Equals(1))
		{
			start_prepare_enemyLegionName.text = string.Empty;
			start_prepare_tips.text = string.Empty;
			start_prepare_leaveTime.text = string.Empty;
			start_prepare_attackTeams.text = string.Empty;
			start_fight_leaveTime.text = string.Empty;
			start_enemyTips.gameObject.SetActive(false);
		}
		else if (info.step.Equals(2))
		{
			start_prepare_tips.text = localization.Get("legionwar_preparing");
			start_prepare_attackTeams.text = string.Format(localization.Get("legionwar_assignedTeamsCount"), info.myLegionDetail.allAttackTeamCount);
			start_fight_leaveTime.text = string.Empty;
			start_enemyTips.gameObject.SetActive(true);
			start_register_leaveTime.text = localization.Get("legionwar_registeredEndTip_registed");
			// Matched with no enemy detail means no opponent was found, and unmatched with no
			// detail means matching is still running. Otherwise the enemy name is shown.
			if (info.matched && info.enemyLegionDetail == null)
			{
				start_prepare_enemyLegionName.gameObject.SetActive(true);
				start_prepare_enemyLegionName.text = localization.Get("legionwar_DnotFindEnemyLegion");
				start_enemyTips.text = localization.Get("legionwar_DnotFindEnemyLegionTip");
				start_prepare_attackTeams.gameObject.SetActive(false);
			}
			else if (!info.matched && info.enemyLegionDetail == null)
			{
				start_enemyTips.text = localization.Get("legionwar_matching");
				start_prepare_enemyLegionName.gameObject.SetActive(false);
				start_prepare_attackTeams.gameObject.SetActive(false);
			}
			else
			{
				start_prepare_attackTeams.gameObject.SetActive(true);
				start_enemyTips.text = localization.Get("legionwar_enemyTips");
				start_prepare_enemyLegionName.gameObject.SetActive(true);
				start_prepare_enemyLegionName.text = info.enemyLegionDetail.legionName;
			}
		}
		else if (info.step.Equals(3))
		{
			start_register_leaveTime.text = localization.Get("legionwar_registeredEndTip_registed");
			// The same three match cases as step 2 apply here, but the prepare tip reads
			// legionwar_prepared and its countdown is cleared.
			if (info.matched && info.enemyLegionDetail == null)
			{
				start_prepare_enemyLegionName.text = localization.Get("legionwar_DnotFindEnemyLegion");
				start_enemyTips.text = localization.Get("legionwar_DnotFindEnemyLegionTip");
				start_prepare_tips.gameObject.SetActive(false);
				start_prepare_leaveTime.text = string.Empty;
				start_prepare_attackTeams.gameObject.SetActive(false);
			}
			else if (!info.matched && info.enemyLegionDetail == null)
			{
				start_prepare_enemyLegionName.gameObject.SetActive(false);
				start_enemyTips.text = localization.Get("legionwar_matching");
				start_prepare_tips.text = localization.Get("legionwar_prepared");
				start_prepare_leaveTime.text = string.Empty;
				start_prepare_attackTeams.text = string.Format(localization.Get("legionwar_assignedTeamsCount"), info.myLegionDetail.allAttackTeamCount);
			}
			else
			{
				start_prepare_enemyLegionName.text = info.enemyLegionDetail.legionName;
				start_enemyTips.text = localization.Get("legionwar_enemyTips");
				start_prepare_tips.text = localization.Get("legionwar_prepared");
				start_prepare_leaveTime.text = string.Empty;
				start_prepare_attackTeams.text = string.Format(localization.Get("legionwar_assignedTeamsCount"), info.myLegionDetail.allAttackTeamCount);
			}
		}
	}

	private IEnumerator RefreshTime(InitLegionWarResp info, Action OnNextPhase)
	{
		// this != null uses Unity's destroyed-object check, so the loop ends once the component is
		// destroyed. It also ends when info.schedule.leaveTime is no longer positive.
		while (this != null && gameObject != null && info.schedule.leaveTime > 0)
		{
			var time = TimeSpan.FromMilliseconds(leaveTime);
			// Hours come from TotalHours, so they can exceed 24: 90061000 ms gives 25, 01 and 01
			// after CompleteZero.
			var hour = Mathf.FloorToInt((float)time.TotalHours);
			var min = time.Minutes;
			var second = time.Seconds;
			var text = string.Format(Localization.instance.Get("legionwar_leaveTime"), CompleteZero(hour), CompleteZero(min), CompleteZero(second));
			if (info.step.Equals(1))
			{
				// During registration the countdown shows only once leaveRegisterTime is 0 or
				// less; before that, the not-started text is shown.
				if (info.schedule.leaveRegisterTime <= 0)
				{
					start_register_leaveTime.text = text;
				}
				else
				{
					start_register_leaveTime.text = Localization.instance.Get("legionwar_register_notStart");
				}
			}
			else if (info.step.Equals(2))
			{
				start_prepare_leaveTime.text = text;
			}
			else if (info.step.Equals(3))
			{
				start_fight_leaveTime.text = text;
			}
			yield return new WaitForSeconds(1f);
		}

		// Checked again because the loop also exits when the component is destroyed. OnNextPhase
		// must be non-null when this is reached.
		if (info.schedule.leaveTime <= 0)
		{
			OnNextPhase();
		}
	}

	/// <summary>
	/// Pads single digits to two characters: 7 gives "07" and 12 gives "12".
	/// </summary>
	private string CompleteZero(int num)
	{
		if (num < 10)
		{
			return "0" + num;
		}
		else
		{
			return string.Empty + num;
		}
	}

	/// <summary>
	/// DateTime.Parse uses the current culture and throws on text it cannot parse. Only the month
	/// and day reach the localized format.
	/// </summary>
	private string GetDateFormat(string time)
	{
		var date = DateTime.Parse(time);
		return string.Format(Localization.instance.Get("legionwar_timeformat"), date.Month, date.Day);
	}
}
