/*
 * Pairs a Formation with its list of WuJiangBase generals, and resolves the formation's names
 * against that list to total their fight.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

/// <summary>
/// 阵法
/// </summary>
public sealed class FormationEx
{
	public Formation
		formation;

	public List<WuJiangBase> wuJiangs;

	public FormationEx ()
	{
		this.wuJiangs = new List<WuJiangBase> ();
	}

	/// <summary>
	/// 计算出组合的战斗力
	/// </summary>
	public int formationFight ()
	{
		int ret = 0;
		// Names with no matching general are skipped, so [A, X] with only A known totals A.Fight.
		foreach (var name in formation.wuJiangs) {
			var wj = this.formationWuJiang (name);
			if (wj != null) {
				ret += wj.Fight;
			}
		}
		return ret;
	}

	/// <summary>
	/// Same walk as formationFight, but sums the lowercase fight field instead of the Fight
	/// property.
	/// </summary>
	public int formationBasicFight ()
	{
		int ret = 0;
		foreach (var name in formation.wuJiangs) {
			var wj = this.formationWuJiang (name);
			if (wj != null) {
				ret += wj.fight;
			}
		}
		return ret;
	}

	/// <summary>
	/// 通过获取指定的将领
	/// </summary>
	/// <param name="name">Name.</param>
	public WuJiangBase formationWuJiang (string name)
	{
		if (!string.IsNullOrEmpty (name) && this.wuJiangs != null) {
			for (var i = 0; i < this.wuJiangs.Count; i++) {
				// The first match wins. An empty name or a null list returns null.
				if (this.wuJiangs [i].name.Equals (name)) {
					return this.wuJiangs [i];
				}
			}
		}
		return null;
	}
}
