/*
 * A resource category enum and a static hub of delegate slots through which other code registers
 * game-wide callbacks. Each slot is null until some caller assigns it.
 */
using UnityEngine;
using System;

public enum ResourceType
{
	Resource_General = 0,
	Resource_Bundle = 1,
	Resource_Language = 2,
	Resource_ResTable = 3,
	Resource_Code = 4,
	Resource_Config = 5,
	Resource_Lightmap = 6,
}

public static class GlobalDelegate
{
	/// <summary>
	/// When callers omit them, playerWuJiang defaults to an empty string and redialog to false.
	/// </summary>
	public delegate void Debate(string key, Action initDebate, Action onFinished, string playerWuJiang = "", bool redialog = false);
	public delegate void GcResource(bool force = false);
	public static Debate debate;
	public static Action returnHome;

	public delegate void ShowFightHUDText(Soldier target, bool fromLeftToRight, FightHUDInfoType type, int val);
	public static ShowFightHUDText showFightHUDText;
	
	public static Func<string, bool, PBLevelInfo> loadFirstBattle;
	
	public static Func<string, bool, LevelInfo> loadShowSkillLevel;

	public static Func<string, bool, WarriorDataDict> loadWarriorDataDict;

	public static Func<float> getPixelScale;
}
