// Stand-in for the game's server: explore. The player sends generals out at a grade (its hours in the exploregrade
// table, on the real clock); on the way each meets events in the explorecity towns that bring rewards, collected
// once the time is up. A visit brings six rewards, free once an hour, else for gold. The level (a campaign chapter
// the player has opened) decides the generals named for the day and the week.
using System;
using System.Collections.Generic;
using System.Linq;

public sealed partial class GameServer
{
	const int exploreVisitGold = 20;
	const long hourMs = 3600 * 1000L;
	static readonly string[] exploreCities = { "Luoyang", "Xuchang", "Wancheng" };

	sealed partial class Player
	{
		public int exploreGrade, exploreLevel;
		public long exploreEnd, exploreNextFreeVisit;
		public readonly List<ExploreItem> exploreItems = new List<ExploreItem>();
	}

	static ExploreResp ExploreOf(Player me)
	{
		var resp = new ExploreResp { status = me.exploreItems.Count > 0 ? 1 : 0, grade = me.exploreGrade, leaveTime = Math.Max(0, me.exploreEnd - Now),
			nextFreeTime = Math.Max(0, me.exploreNextFreeVisit - Now) };
		resp.items.AddRange(me.exploreItems);
		return resp;
	}

	// The generals of the day and of the week follow the level: the starting generals, turned by the chapter.
	static List<string> ExploreGenerals(int level)
	{
		return Enumerable.Range(0, 4).Select(i => recruitPool[(i + level) % recruitPool.Length]).ToList();
	}

	// The explore part of the main sync: the current exploration, the visit's price and the level with its generals.
	static void ExploreSync(Player me, MainPBRespExt resp)
	{
		List<string> generals = ExploreGenerals(me.exploreLevel);
		resp.initExploreResp = new InitExploreResp { resp = ExploreOf(me), weeklyWuJiang = generals[3], exploreVisitMoney = exploreVisitGold, levelId = me.exploreLevel };
		resp.initExploreResp.dailyWuJiangs.AddRange(generals.Take(3));
		resp.sysInfo.unlockExploreLevel = 2;
	}

	[Cmd("LoadExploreResp")]
	ExploreResp LoadExplore(ServerAccept req)
	{
		return ExploreOf(Me);
	}

	// Each general sets out from the first town (event -1) and meets one event in each other town on the way, evenly
	// spread over the time; the rewards grow with the grade and the level.
	[Cmd("StartExplore")]
	StartExploreResp StartExplore(StartExploreReq req)
	{
		Player me = Me;
		int hours;
		if (me.exploreItems.Count > 0 || !int.TryParse(TableValue("exploregrade", req.grade.ToString(), "hour"), out hours) || req.wuJiangs.Count == 0
			|| req.wuJiangs.Any(n => me.wuJiangs.All(w => w.name != n)))
			return Fill(new StartExploreResp { resp = ExploreOf(me) });
		me.exploreGrade = req.grade;
		me.exploreEnd = Now + hours * hourMs;
		int seconds = hours * 3600, scale = req.grade + me.exploreLevel;
		foreach (string name in req.wuJiangs)
		{
			var item = new ExploreItem { wuJiang = name };
			item.results.Add(new EventResult { eventId = -1, city = exploreCities[0], comboWuJiang = name, rewardName = "", seconds = 0 });
			for (int i = 1; i < exploreCities.Length; i++)
				item.results.Add(new EventResult { eventId = i, index = 1, city = exploreCities[i], comboWuJiang = "", seconds = seconds * i / exploreCities.Length,
					rewardName = i % 2 == 1 ? exploreUIManager.Silver_Key : exploreUIManager.WuJiangExp_Key, rewardCount = 100 * scale });
			item.results.Add(new EventResult { eventId = 1, index = 2, city = exploreCities[exploreCities.Length - 1], comboWuJiang = "", seconds = seconds,
				rewardName = "soul_" + name, rewardCount = scale });
			me.exploreItems.Add(item);
		}
		return new StartExploreResp { success = true, resp = ExploreOf(me) };
	}

	[Cmd("GetExploreReward")]
	ExploreRewardResp ExploreReward(ServerAccept req)
	{
		Player me = Me;
		if (me.exploreItems.Count == 0 || me.exploreEnd > Now)
			return Rejected<ExploreRewardResp>("ExploreNotDone");
		var resp = new ExploreRewardResp { success = true };
		foreach (ExploreItem item in me.exploreItems)
			foreach (EventResult r in item.results.Where(r => r.eventId != -1))
			{
				WuJiangBase wj = me.wuJiangs.First(w => w.name == item.wuJiang);
				if (r.rewardName == exploreUIManager.WuJiangExp_Key)
					GeneralExp(me, wj, r.rewardCount);
				else
					Give(me, new RewardItem { itemName = r.rewardName == exploreUIManager.Silver_Key ? "silver" : r.rewardName, count = r.rewardCount });
				RewardItem sum = resp.rewardItems.FirstOrDefault(x => x.itemName == r.rewardName);
				if (sum == null)
					resp.rewardItems.Add(sum = new RewardItem { itemName = r.rewardName });
				sum.count += r.rewardCount;
			}
		me.exploreItems.Clear();
		resp.resp = ExploreOf(me);
		resp.playerInfo = me.info;
		resp.infos.AddRange(me.wuJiangs);
		resp.packageItems.AddRange(me.items);
		return resp;
	}

	// A visit: six rewards, free when the hour since the last free one is up, else for gold.
	[Cmd("ExploreVisit")]
	ExploreVisitResp ExploreVisit(ServerAccept req)
	{
		Player me = Me;
		bool free = me.exploreNextFreeVisit <= Now;
		if (!free && me.info.gold < exploreVisitGold)
			return Rejected<ExploreVisitResp>("NoGold");
		if (free)
			me.exploreNextFreeVisit = Now + hourMs;
		else
			me.info.gold -= exploreVisitGold;
		var resp = Fill(new ExploreVisitResp { success = true, playerInfo = me.info });
		string[] names = { "silver", "silver", "item_xiaohao_jingyan_3", sweepToken, "soul_" + me.formation.wuJiangs[0], "silver" };
		for (int i = 0; i < names.Length; i++)
		{
			var reward = new RewardItem { itemName = names[i], count = names[i] == "silver" ? 500 * (i + 1) : 1 };
			Give(me, reward);
			resp.rewardItems.Add(reward);
		}
		resp.infos.AddRange(me.wuJiangs);
		resp.packageItems.AddRange(me.items);
		resp.resp = ExploreOf(me);
		return resp;
	}

	// The level: a chapter the player has opened (levelId = chapter - 1), changed only while no one is out.
	[Cmd("ChangeExploreLevelId")]
	ChangeExploreLevelIdResp ChangeExploreLevel(ChangeExploreLevelIdReq req)
	{
		Player me = Me;
		if (me.exploreItems.Count == 0 && req.levelId >= 0 && req.levelId < chapters && !ChapterIndex(me, req.levelId + 1).locked)
			me.exploreLevel = req.levelId;
		List<string> generals = ExploreGenerals(me.exploreLevel);
		var resp = new ChangeExploreLevelIdResp { levelId = me.exploreLevel, weeklyWuJiang = generals[3] };
		resp.dailyWuJiangs.AddRange(generals.Take(3));
		return resp;
	}
}
