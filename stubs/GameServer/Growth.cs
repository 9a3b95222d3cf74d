// Stand-in for the game's server: the generals' details and their growth (level up with exp potions), summoning.
using System;
using System.Collections.Generic;
using System.Linq;

public sealed partial class GameServer
{
	// The exp potions: package item name and the exp one potion gives.
	static readonly YaoShuiItem[] yaoShuiKinds = { new YaoShuiItem { id = 1, exp = 50, name = "item_xiaohao_jingyan_1" } };
	const int maxWuJiangLevel = 100, maxKillLevel = 5, maxWuJiangStar = 5, maxSkillLevel = 100, maxSkillNum = 10;

	static int NextLevelExp(int level) { return 100 * level; }

	static int StarupSoul(int star) { return 10 * star; }

	WuJiangBase OwnedWuJiang(Player me, string name)
	{
		WuJiangBase wj = me.wuJiangs.FirstOrDefault(w => w.name == name && w.isWuJiang);
		if (wj == null)
			Reject("NoWuJiang");
		return wj;
	}

	static WuJiangAttrDetail Attr(WuJiangBase wj, int star)
	{
		int grow = wj.level * star;
		var a = new WuJiangAttrDetail { star = star, level = wj.level, life = 200 + 40 * grow, hurt = 30 + 6 * grow, normalDefense = 10 + 2 * grow,
			magicDefense = 10 + 2 * grow, hitRate = 90, dodge = 5, crit = 5 };
		KillDetail kill = KillDetailOf(wj.killLevel);
		a.life += kill.life;
		a.hurt += kill.hurt;
		a.normalDefense += kill.normalDefense;
		a.magicDefense += kill.magicDefense;
		a.hitRate += kill.hitRate;
		a.dodge += kill.dodge;
		a.crit += kill.crit;
		for (int type = 0; type < 3; type++)
		{
			EquipAttrDetail e = EquipAttr(wj, type, EquipLevel(wj, type), EquipBreakLevel(wj, type));
			a.life += e.life;
			a.hurt += e.hurt;
			a.normalDefense += e.normalDefense;
			a.magicDefense += e.magicDefense;
		}
		a.fight = a.life / 4 + a.hurt * 2 + a.normalDefense + a.magicDefense;
		return a;
	}

	// The game's destinies: the generals of each and the fight percent it adds once a player has them all.
	static List<KeyValuePair<List<string>, int>> destinies;

	// A general's fight as the game shows it (DestinyHelper.getFight): raised by the destinies of its that the player has.
	static int ShownFight(Player p, string name, int fight)
	{
		if (destinies == null)
		{
			var rows = new List<KeyValuePair<List<string>, int>>();
			for (int id = 1; TableValue("destiny", id.ToString(), "id") != ""; id++)
				rows.Add(new KeyValuePair<List<string>, int>(Enumerable.Range(1, 5).Select(i => TableValue("destiny", id.ToString(), "wujiang" + i)).Where(n => n != "").ToList(),
					int.Parse(TableValue("destiny", id.ToString(), "fight"))));
			destinies = rows;
		}
		float ratio = destinies.Where(d => d.Key.Contains(name) && d.Key.All(n => p.wuJiangs.Any(w => w.name == n && w.isWuJiang))).Sum(d => d.Value);
		return (int)Math.Round(fight * (100 + ratio) / 100);
	}

	static KillDetail KillDetailOf(int k)
	{
		return new KillDetail { level = k, killNum = 10 * k, life = 20 * k, hurt = 4 * k, normalDefense = 2 * k, magicDefense = 2 * k, hitRate = k, dodge = k, crit = k };
	}

	// A general's three skills are named after it: skill_NAME_1 (active), _2 and _3 (automatic).
	static Skill SkillOf(WuJiangBase wj, int type, int level)
	{
		string name = "skill_" + wj.name.Substring("wujiang_".Length) + "_" + (type + 1);
		return new Skill { name = name, type = type, owner = wj.name, detail = new SkillAttr { resName = name, level = Math.Max(level, 1) } };
	}

	static int SkillCost(Skill skill) { return 100 * skill.detail.level; }

	WuJiang Detail(Player me, WuJiangBase wj)
	{
		int exp;
		me.wuJiangExp.TryGetValue(wj.name, out exp);
		var d = Fill(new WuJiang { name = wj.name, posType = wj.posType, county = wj.county, currentExp = exp, nextLevelExp = NextLevelExp(wj.level),
			nextStarupSoul = StarupSoul(wj.star), detail = Attr(wj, wj.star), nextStarAttr = Attr(wj, wj.star + 1) });
		d.activeSkill = SkillOf(wj, 0, wj.skill0Level);
		d.autoSkill1 = SkillOf(wj, 1, wj.skill1Level);
		d.autoSkill2 = SkillOf(wj, 2, wj.skill2Level);
		d.activeSkillCost = SkillCost(d.activeSkill);
		d.autoSkill1Cost = SkillCost(d.autoSkill1);
		d.autoSkill2Cost = SkillCost(d.autoSkill2);
		d.activeSkillNextAttr = d.activeSkill.detail;
		d.autoSkill1NextAttr = d.autoSkill1.detail;
		d.autoSkill2NextAttr = d.autoSkill2.detail;
		for (int k = 1; k <= maxKillLevel; k++)
			d.killDetails.Add(KillDetailOf(k));
		FillEquips(d, wj);
		me.forgeLevels.TryGetValue(wj.name, out int forged);
		d.detail.hurt += 15 * forged;
		d.detail.life += 60 * forged;
		FillBookTechs(me, d, wj);
		d.killLevel = wj.killLevel;
		d.killNum = wj.killNum;
		Ride(me, wj, d);
		WearSouls(me, wj, d);
		wj.fight = d.detail.fight;
		return d;
	}

	[Cmd("WuJiangDetail")]
	WuJiang WuJiangDetail(WuJiangReq req)
	{
		Player me = Me;
		return Detail(me, OwnedWuJiang(me, req.wuJiangName));
	}

	[Cmd("WuJiangLevelup")]
	WuJiangLevelupResp WuJiangLevelup(WuJiangLevelupReq req)
	{
		Player me = Me;
		WuJiangBase wj = OwnedWuJiang(me, req.wuJiangName);
		YaoShuiItem kind = yaoShuiKinds.FirstOrDefault(k => k.id == req.yaoshuiID);
		PackageItemInfo potion = kind == null ? null : me.items.FirstOrDefault(i => i.itemId == kind.name);
		var resp = Fill(new WuJiangLevelupResp { status = (int)Command.WUJIANG_LEVELUP_ITEM_NOT_ENOUGH });
		if (potion == null || potion.count <= 0 || wj.level >= maxWuJiangLevel)
		{
			resp.wuJiang = Detail(me, wj);
			return resp;
		}
		potion.count--;
		int exp;
		me.wuJiangExp.TryGetValue(wj.name, out exp);
		exp += kind.exp;
		int before = wj.level;
		while (exp >= NextLevelExp(wj.level) && wj.level < maxWuJiangLevel)
			exp -= NextLevelExp(wj.level++);
		me.wuJiangExp[wj.name] = exp;
		resp.status = wj.level > before ? 1 : 0;
		resp.wuJiang = Detail(me, wj);
		resp.yaoshui = potion;
		return resp;
	}

	// Exp potions, the smallest first, until the general reaches its next level or they run out; status 1 when it rose.
	[Cmd("WuJiangAutoLevelup")]
	WuJiangAutoLevelupResp WuJiangAutoLevelup(WuJiangAutoLevelupReq req)
	{
		Player me = Me;
		WuJiangBase wj = OwnedWuJiang(me, req.name);
		var resp = new WuJiangAutoLevelupResp { status = (int)Command.WUJIANG_LEVELUP_ITEM_NOT_ENOUGH, items = new List<PackageItemInfo>() };
		int before = wj.level;
		me.wuJiangExp.TryGetValue(wj.name, out int exp);
		foreach (YaoShuiItem kind in yaoShuiKinds.OrderBy(k => k.exp))
		{
			PackageItemInfo potion = me.items.FirstOrDefault(i => i.itemId == kind.name);
			for (; potion != null && potion.count > 0 && wj.level == before && wj.level < maxWuJiangLevel; potion.count--)
			{
				exp += kind.exp;
				while (exp >= NextLevelExp(wj.level) && wj.level < maxWuJiangLevel)
					exp -= NextLevelExp(wj.level++);
				resp.status = wj.level > before ? 1 : 0;
			}
			if (potion != null)
				resp.items.Add(potion);
		}
		me.wuJiangExp[wj.name] = exp;
		resp.wuJiang = Detail(me, wj);
		return resp;
	}

	// The kill charms: each adds its exp to a general's kills.
	static readonly YaoShuiItem[] killItemKinds = { new YaoShuiItem { id = 1, exp = 10, name = "item_xiaohao_zhanqian_1" },
		new YaoShuiItem { id = 2, exp = 50, name = "item_xiaohao_zhanqian_2" }, new YaoShuiItem { id = 3, exp = 100, name = "item_xiaohao_zhanqian_3" } };

	[Cmd("UseWuJiangKillItem")]
	UseWuJiangKillItemResp UseWuJiangKillItem(UseWuJiangKillItemReq req)
	{
		Player me = Me;
		WuJiangBase wj = OwnedWuJiang(me, req.wuJiangName);
		YaoShuiItem kind = killItemKinds.FirstOrDefault(k => k.id == req.killItemID);
		PackageItemInfo item = kind == null ? null : me.items.FirstOrDefault(i => i.itemId == kind.name);
		var resp = new UseWuJiangKillItemResp { status = (int)Command.WUJIANG_LEVELUP_ITEM_NOT_ENOUGH };
		if (item != null && item.count > 0)
		{
			item.count--;
			wj.killNum += kind.exp;
			resp.status = (int)Command.SUC;
		}
		resp.wuJiang = Detail(me, wj);
		resp.item = item ?? Fill(new PackageItemInfo { itemId = kind?.name ?? "" });
		return resp;
	}

	// The next kill rank, once the general has the kills it asks; the answer carries what the rank adds.
	[Cmd("UpgradeWuJiangKillLevel")]
	UpgradeWuJiangKillResp UpgradeWuJiangKillLevel(UpgradeWuJiangKillReq req)
	{
		Player me = Me;
		WuJiangBase wj = OwnedWuJiang(me, req.name);
		if (wj.killLevel >= maxKillLevel || wj.killNum < KillDetailOf(wj.killLevel + 1).killNum)
			return new UpgradeWuJiangKillResp { wuJiang = Detail(me, wj) };
		KillDetail before = KillDetailOf(wj.killLevel), after = KillDetailOf(++wj.killLevel);
		return new UpgradeWuJiangKillResp { success = true, wuJiang = Detail(me, wj), life = after.life - before.life, hurt = after.hurt - before.hurt,
			normalDefense = after.normalDefense - before.normalDefense, magicDefense = after.magicDefense - before.magicDefense,
			hitRate = after.hitRate - before.hitRate, dodge = after.dodge - before.dodge, crit = after.crit - before.crit };
	}

	static readonly TimeSpan skillNumTime = TimeSpan.FromMinutes(5);

	sealed partial class Player
	{
		public DateTime skillNumAt = DateTime.UtcNow;
	}

	// A skill point comes back one every recovery time since it was last spent; skillNumRecoverTime tells the seconds to the
	// next one (the whole recovery time while full).
	static void RecoverSkillNum(Player me)
	{
		while (me.info.skillNum < me.info.maxSkillNum && DateTime.UtcNow - me.skillNumAt >= skillNumTime)
		{
			me.info.skillNum++;
			me.skillNumAt += skillNumTime;
		}
		if (me.info.skillNum >= me.info.maxSkillNum)
			me.skillNumAt = DateTime.UtcNow;
		me.info.skillNumRecoverTime = (int)Math.Ceiling((me.skillNumAt + skillNumTime - DateTime.UtcNow).TotalSeconds);
	}

	// Skill points refilled for gold.
	[Cmd("ResetSkillNum")]
	ResetSkillNumResp ResetSkillNum(ServerAccept req)
	{
		Player me = Me;
		if (me.info.gold < me.info.resetSkillNumMoney)
			return new ResetSkillNumResp { playerInfo = me.info };
		me.info.gold -= me.info.resetSkillNumMoney;
		me.info.skillNum = me.info.maxSkillNum;
		RecoverSkillNum(me);
		return new ResetSkillNumResp { success = true, playerInfo = me.info };
	}

	// A star costs the general's soul stones; the star the client shows must be the current one.
	[Cmd("WuJiangBreakup")]
	WuJiangBreakupResp WuJiangStarup(WuJiangBreakupReq req)
	{
		Player me = Me;
		WuJiangBase wj = OwnedWuJiang(me, req.name);
		var resp = new WuJiangBreakupResp { breakupStatus = (int)Command.SUC };
		if (wj.star >= maxWuJiangStar)
			resp.breakupStatus = (int)Command.WUJIANG_BREAKUP_MAX_STAR;
		else if (req.star != wj.star || wj.soulCount < StarupSoul(wj.star))
			resp.breakupStatus = (int)Command.WUJIANG_BREAKUP_SOUL_NOT_ENOUGH;
		else
		{
			wj.soulCount -= StarupSoul(wj.star);
			wj.star++;
		}
		resp.detail = Detail(me, wj);
		resp.wuJiangBase = wj;
		return resp;
	}

	// type 1 is the active skill, 2 and 3 the automatic ones; a level costs silver and a skill point.
	[Cmd("SkillLevelup")]
	SkillLevelupResp SkillLevelup(SkillLevelupReq req)
	{
		Player me = Me;
		WuJiangBase wj = OwnedWuJiang(me, req.owner);
		int level = req.type == 1 ? wj.skill0Level : req.type == 2 ? wj.skill1Level : wj.skill2Level;
		Skill skill = SkillOf(wj, req.type - 1, level);
		RecoverSkillNum(me);
		var resp = new SkillLevelupResp { status = (int)Command.SUC, playerInfo = me.info };
		if (skill.detail.level >= maxSkillLevel)
			resp.status = (int)Command.WUJIANG_LEVELUP_MAX_LEVEL;
		else if (req.level != skill.detail.level || me.info.silver < SkillCost(skill) || me.info.skillNum <= 0)
			resp.status = (int)Command.WUJIANG_LEVELUP_SILVER_NOT_ENOUGH;
		else
		{
			me.info.silver -= SkillCost(skill);
			me.info.skillNum--;
			if (req.type == 1) wj.skill0Level = skill.detail.level + 1;
			else if (req.type == 2) wj.skill1Level = skill.detail.level + 1;
			else wj.skill2Level = skill.detail.level + 1;
		}
		resp.wuJiang = Detail(me, wj);
		return resp;
	}

	// The generals that the game lists for summoning (startShow in startAni): a player holds them unsummoned, gathering their
	// soul stones, until summoned.
	static readonly string[] summonable = { "wujiang_liubei", "wujiang_guanyu" };

	static WuJiangBase Unsummoned(string name)
	{
		int.TryParse(TableValue("actor", name, "soulRescruit"), out int need);
		int.TryParse(TableValue("actor", name, "initialstar"), out int star);
		return Fill(new WuJiangBase { name = name, star = star, level = 1, soulRescruit = need });
	}

	// Enough soul stones make the general one of the player's; the rest of the stones stay with it.
	[Cmd("SummonWuJiang")]
	SummonResp SummonWuJiang(SummonReq req)
	{
		Player me = Me;
		int at = me.wuJiangs.FindIndex(w => w.name == req.name && !w.isWuJiang);
		if (at < 0 || me.wuJiangs[at].soulCount < me.wuJiangs[at].soulRescruit)
			return new SummonResp { wuJiangBase = at < 0 ? OwnedWuJiang(me, req.name) : me.wuJiangs[at] };
		WuJiangBase wj = NewGeneral(req.name);
		wj.soulCount = me.wuJiangs[at].soulCount - me.wuJiangs[at].soulRescruit;
		me.wuJiangs[at] = wj;
		return new SummonResp { success = true, wuJiangBase = wj };
	}

	// The values of a general not yet summoned, at level 1 and its first star.
	[Cmd("GetWuJiangAttrDetail")]
	WuJiangAttrDetail GetWuJiangAttrDetail(ServerAccept req)
	{
		LoggedIn();
		int.TryParse(TableValue("actor", req.accStr, "initialstar"), out int star);
		return Attr(new WuJiangBase { level = 1 }, star);
	}
}
