/*
 * Builds skill upgrade descriptions from the "skillupgrade" table. SkillUpgradeDesp loads the
 * table on first lookup, parses each row with SkillUpgradeValue.FromStr and groups rows by their
 * wujiangskill column. checkSkillDesp then formats every row of a skill for a given level and
 * joins them line by line.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class SkillUpgradeValue
{
	public const int initialValueType_Normal = 0;
	public const int initialValueType_BaiFen = 1;
	public string wuJiangSkill;
	public string effect;
	public int initialValueType = 0;//初始值类型0正文类型，1百分比类型
	public float initialValue;//初始
	public float initialUpgrade;//初始每级
	public int additionalValue;//加成
	public int additionalUpgrade;//加成
	public string formDesp(int level)
	{
		// Values grow linearly from level 1: initialValue 10, initialUpgrade 2, additionalValue 5
		// and additionalUpgrade 1 at level 3 give val 14 and add 7, so "14+7" or "14%+7" is placed
		// into the effect string as {0}.
		float val = initialValue + initialUpgrade*(level-1);
		int add = additionalValue + additionalUpgrade*(level-1);
		string value = string.Empty;
		if(initialValueType == initialValueType_Normal){
			// A bonus of 0 or less is left out of the text.
			if(add>0){
				value =  val +"+"+add;
			}else{
				value =  val+"";
			}
		}else{
			if(add>0){
				value =  val+"%+"+add;
			}else{
				value =  val+"%";
			}
		}
		value = string.Format(effect,value);
		
		return value;
	}
	
	public static SkillUpgradeValue FromStr(string wuJiangSkillStr,string effectStr,string initialValueStr,string initialUpgradeStr,string additionalValueStr,string additionalUpgradeStr)
	{
		SkillUpgradeValue val = new SkillUpgradeValue();
		val.wuJiangSkill= wuJiangSkillStr;
		val.effect= effectStr;
		// Any "%" marks the row as a percentage; both initial strings then lose their last
		// character before parsing, so "15%" reads as 15.
		if(initialValueStr.Contains("%")){
			val.initialValueType = initialValueType_BaiFen;
		}else{
			val.initialValueType = initialValueType_Normal;
		}
		
		if(val.initialValueType == initialValueType_BaiFen)
		{
			val.initialValue = float.Parse(initialValueStr.Substring(0,initialValueStr.Length-1));
			val.initialUpgrade = float.Parse(initialUpgradeStr.Substring(0,initialUpgradeStr.Length-1));
		}else{
			val.initialValue = float.Parse(initialValueStr);
			val.initialUpgrade = float.Parse(initialUpgradeStr);
		}
		// Empty bonus cells leave the bonus at 0.
		if(!string.IsNullOrEmpty(additionalValueStr)){
		val.additionalValue = int.Parse(additionalValueStr);		
		}
		if(!string.IsNullOrEmpty(additionalUpgradeStr)){
		val.additionalUpgrade = int.Parse(additionalUpgradeStr);		
		}
		return val;
	}
}
public sealed class SkillUpgradeDesp 
{
	public const string tblName="skillupgrade";
	public const string id="id";
	public const string wuJiangSkill="wujiangskill";
	public const string effect = "effect";
	public const string initialValue = "initialValue";
	public const string initialUpgrade = "initialUpgrade";
	public const string additionalValue = "additionalValue";
	public const string additionalUpgrade = "additionalUpgrade";
		
	private static Dictionary<string,List<SkillUpgradeValue>> skillUpgrades =  new Dictionary<string, List<SkillUpgradeValue>>();
	private static bool hasLoad = false;
	private static void loadTbl(){
		if(hasLoad){return ;}
		// Set before reading so every later call returns at once; rows keep table order within
		// each skill's list.
		hasLoad = true;		
		IResTable tbl = ResTableContainer.jgv(tblName);
		string[] ids = tbl.GetCol(SkillUpgradeDesp.id);
		for(int i=0;i<ids.Length;i++){
			string[] lines = tbl.GetRow(ids[i],new string[]{
				wuJiangSkill,
				effect,
				initialValue,
				initialUpgrade,
				additionalValue,
				additionalUpgrade
			});
			
			SkillUpgradeValue wjsValue = SkillUpgradeValue.FromStr(lines[0],lines[1],lines[2],lines[3],lines[4],lines[5]);
			List<SkillUpgradeValue> arrs= null;
			if(skillUpgrades.ContainsKey(lines[0])){
				arrs = skillUpgrades[lines[0]];
			}else{
				arrs = new List<SkillUpgradeValue>();
				skillUpgrades.Add(lines[0],arrs);
			}
			arrs.Add(wjsValue);			
		}		
	}
	
	public static string checkSkillDesp(string skill,int level){
		loadTbl();
		// An unknown skill yields an empty string; for a known one, Trim drops the final newline.
		if(!skillUpgrades.ContainsKey(skill)){
			return string.Empty;
		}
		List<SkillUpgradeValue> datas = skillUpgrades[skill];
		string desp = string.Empty;
		for(int i=0;i<datas.Count;i++){
			desp += datas[i].formDesp(level)+"\n";
		}
		return desp.Trim();;
	}
}
