// Stand-in for the game's server: a general's book tech (the techs of the game's booktech table), opened with its book
// and researched with silver or gold a number of times a day.
using System;
using System.Collections.Generic;
using System.Linq;

public sealed partial class GameServer
{
	static readonly string[] bookTechTypes = { "hurt", "life", "crit" };
	const int maxBookTechLevel = 10, bookTechCount = 10, bookResearchSilver = 1000, bookResearchGold = 10, bookResearchExp = 20;

	sealed partial class Player
	{
		public readonly Dictionary<string, BookTech> bookTechs = new Dictionary<string, BookTech>();
		public readonly Dictionary<string, int> bookResearches = new Dictionary<string, int>();
		public DateTime bookResearchDay;
	}

	static BookTech BookTechOf(Player me, WuJiangBase wj, string techType)
	{
		BookTech tech;
		if (!me.bookTechs.TryGetValue(wj.name + "/" + techType, out tech))
			me.bookTechs[wj.name + "/" + techType] = tech = new BookTech { techType = techType, maxLevel = maxBookTechLevel };
		tech.needExp = 100 * (tech.level + 1);
		tech.addVal = 0.02 * tech.level;
		tech.nextAddVal = 0.02 * (tech.level + 1);
		tech.researchSilver = bookResearchSilver;
		tech.researchGold = bookResearchGold;
		return tech;
	}

	static int TodayResearches(Player me, WuJiangBase wj)
	{
		if (me.bookResearchDay != DateTime.UtcNow.Date)
		{
			me.bookResearches.Clear();
			me.bookResearchDay = DateTime.UtcNow.Date;
		}
		me.bookResearches.TryGetValue(wj.name, out int count);
		return count;
	}

	// The techs of a general's detail; each raises its value of the general by its percentage.
	static void FillBookTechs(Player me, WuJiang d, WuJiangBase wj)
	{
		foreach (string type in bookTechTypes)
			d.bookTechs.Add(BookTechOf(me, wj, type));
		d.todayResearchCount = TodayResearches(me, wj);
		double hurt = BookTechOf(me, wj, "hurt").addVal, life = BookTechOf(me, wj, "life").addVal, crit = BookTechOf(me, wj, "crit").addVal;
		d.detail.hurt += (int)(d.detail.hurt * hurt);
		d.detail.life += (int)(d.detail.life * life);
		d.detail.crit += (int)(d.detail.crit * crit);
		d.detail.fight = d.detail.life / 4 + d.detail.hurt * 2 + d.detail.normalDefense + d.detail.magicDefense;
	}

	[Cmd("BookTechActive")]
	BookTechActivrResp BookTechActive(BookTechActiveReq req)
	{
		Player me = Me;
		WuJiangBase wj = me.wuJiangs.FirstOrDefault(w => w.name == req.wuJiangName && w.isWuJiang);
		if (wj == null || !bookTechTypes.Contains(req.techType))
			return Fill(new BookTechActivrResp { status = BookTechActiveStatus.NotWuJiang });
		BookTech tech = BookTechOf(me, wj, req.techType);
		PackageItemInfo book = me.items.FirstOrDefault(i => i.itemId == "book_" + req.techType);
		var resp = new BookTechActivrResp { status = BookTechActiveStatus.Success, bookTech = tech, bookItem = book };
		if (tech.isActive)
			resp.status = BookTechActiveStatus.IsActive;
		else if (book == null || book.count <= 0)
			resp.status = BookTechActiveStatus.HaveNoBook;
		else
		{
			book.count--;
			tech.isActive = true;
		}
		return Fill(resp);
	}

	// One research: its price, then exp that may raise the tech a level.
	BookTechResearchResult Research(Player me, WuJiangBase wj, BookTechResearchReq req)
	{
		BookTech tech = BookTechOf(me, wj, req.techType);
		var result = new BookTechResearchResult { status = BookTechResearchStatus.AddExp, multiple = 1 };
		if (!tech.isActive)
			result.status = BookTechResearchStatus.NotActive;
		else if (tech.level >= tech.maxLevel)
			result.status = BookTechResearchStatus.MaxTechLevel;
		else if (TodayResearches(me, wj) >= bookTechCount)
			result.status = BookTechResearchStatus.NoCount;
		else if (req.reserarchType == BookTechResearchType.Silver ? me.info.silver < tech.researchSilver : me.info.gold < tech.researchGold)
			result.status = BookTechResearchStatus.MoneyNotEnough;
		if (result.status != BookTechResearchStatus.AddExp)
			return result;
		if (req.reserarchType == BookTechResearchType.Silver)
			me.info.silver -= tech.researchSilver;
		else
		{
			me.info.gold -= tech.researchGold;
			result.multiple = 2;
		}
		me.bookResearches[wj.name] = TodayResearches(me, wj) + 1;
		result.addExp = bookResearchExp * result.multiple;
		tech.exp += result.addExp;
		if (tech.exp >= tech.needExp)
		{
			tech.exp -= tech.needExp;
			tech.level++;
			result.status = BookTechResearchStatus.LevelUp;
		}
		BookTechOf(me, wj, req.techType);
		return result;
	}

	[Cmd("BookTechResearch")]
	BookTechResearchResp BookTechResearch(BookTechResearchReq req)
	{
		Player me = Me;
		WuJiangBase wj = OwnedWuJiang(me, req.wuJiangName);
		BookTechResearchResult result = Research(me, wj, req);
		return new BookTechResearchResp { result = result, wuJiang = Detail(me, wj), playerInfo = me.info };
	}

	// Researches one after the other until one fails (that one is the last result).
	[Cmd("BookTechResearchTen")]
	BookTechResearchTenResp BookTechResearchTen(BookTechResearchTenReq req)
	{
		Player me = Me;
		WuJiangBase wj = OwnedWuJiang(me, req.req.wuJiangName);
		var resp = new BookTechResearchTenResp();
		for (int i = 0; i < req.count; i++)
		{
			resp.results.Add(Research(me, wj, req.req));
			if (resp.results[i].status > BookTechResearchStatus.LevelUp)
				break;
		}
		resp.wuJiang = Detail(me, wj);
		resp.playerInfo = me.info;
		return resp;
	}
}
