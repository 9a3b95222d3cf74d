// Stand-in for the game's server: the generals' details and their growth (level up with exp potions).
using System.Collections.Generic;
using System.Linq;

public sealed partial class GameServer
{
	// The exp potions: package item name and the exp one potion gives.
	static readonly YaoShuiItem[] yaoShuiKinds = { new YaoShuiItem { id = 1, exp = 50, name = "item_xiaohao_jingyan_1" } };
	const int maxWuJiangLevel = 100, maxKillLevel = 5;

	static int NextLevelExp(int level) { return 100 * level; }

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
		a.fight = a.life / 4 + a.hurt * 2 + a.normalDefense + a.magicDefense;
		return a;
	}

	WuJiang Detail(Player me, WuJiangBase wj)
	{
		int exp;
		me.wuJiangExp.TryGetValue(wj.name, out exp);
		var d = Fill(new WuJiang { name = wj.name, posType = wj.posType, county = wj.county, currentExp = exp, nextLevelExp = NextLevelExp(wj.level),
			nextStarupSoul = 10 * (wj.star + 1), detail = Attr(wj, wj.star), nextStarAttr = Attr(wj, wj.star + 1) });
		for (int k = 1; k <= maxKillLevel; k++)
			d.killDetails.Add(new KillDetail { level = k, killNum = 10 * k, life = 20 * k, hurt = 4 * k, normalDefense = 2 * k, magicDefense = 2 * k, hitRate = k, dodge = k, crit = k });
		d.killLevel = wj.killLevel;
		d.killNum = wj.killNum;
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

	// No exclusive weapons are forged yet: the lists stay empty.
	[Cmd("ExclusiveForge")]
	ExclusiveForgeResp ExclusiveForge(ServerAccept req)
	{
		Player me = Me;
		return Fill(new ExclusiveForgeResp { limitNum = me.info.Level, maxForgeLevel = 10 });
	}
}
