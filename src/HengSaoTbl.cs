/*
 * Names the hengsao resource table and its column keys, and builds row keys from stage ids.
 */
using System;
using DebugOption = PlayerHudText.DebugOption;
using Object = UnityEngine.Object;
using LocalUtils;
using UnityEngine;
using ObjType = PlayerHudText.ObjType;

public sealed class HengSaoTbl
{
	//恒扫大关
    public const string HengSao_tbl = "hengsao";
	public const string HengSao_id = "id";
    public const string HengSao_title = "title";
	public const string HengSao_titleLock = "titlelock";
	public const string HengSao_desp = "desp";
	public const string HengSao_icon = "icon";
	public const string HengSao_disableicon = "disableicon";
	
	public static string GetDaGuanKey(int daguan)
	{
		return HengSao_tbl + "_" + daguan;
	}
	
	public static string GetXiaoGuanKey(int daguan, int xiaoGuan)
	{
		// Sub-stage rows join the table name and both ids with underscores; for example,
		// GetXiaoGuanKey(2, 5) gives "hengsao_2_5", while GetDaGuanKey(2) gives "hengsao_2".
		return HengSao_tbl + "_" + daguan + "_" + xiaoGuan;
	}
}
