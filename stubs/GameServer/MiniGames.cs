// Stand-in for the game's server: the week's mini-games of the main screen. The roulette: a wheel of twelve prizes
// from its pool, spun free once a day or for gold, redrawn every four hours or for silver. The dice board: a throw
// for every 100 gold spent, fifteen squares whose prizes are taken on the way and drawn anew, a gift for each lap
// and for the first sixes. The limited general: draws from its pool, free once a day, the general itself among
// them. Every prize is drawn by its pool's odds; spins, steps and draws reach six milestone rewards and rank the
// player among the zone's players (CheckRankReward shows the ranks' rewards).
using System;
using System.Collections.Generic;
using System.Linq;

public sealed partial class GameServer
{
	sealed partial class Player
	{
		public int rouletteCount, limitWuJiangCount, diceSteps, diceCount, diceSixes, diceLaps;
		public List<RouletteItem> wheel;
		public DateTime wheelAt, rouletteFreeAt, limitFreeAt;
		public List<DiceItem> board;
	}

	// The prize pools: item, count, odds.
	static readonly (string item, int count, int odds)[] roulettePool =
	{
		("silver", 1000, 30), ("silver", 5000, 10), ("gold", 10, 15), ("gold", 50, 3), ("item_xiaohao_jingyan_1", 2, 20),
		("item_xiaohao_jingyan_3", 1, 8), ("item_xiaohao_saodangling", 3, 15), ("item_tongyongcailiao1", 2, 12),
		("soul_wujiang_guanyu", 2, 5), ("soul_wujiang_liubei", 2, 5), ("item_lookfor_1", 1, 4), ("book_hurt", 1, 3),
		("item_duanzao_1", 2, 10), ("item_xiaohao_zhanqian_1", 1, 6),
	};
	static readonly (string item, int count, int odds)[] dicePool =
	{
		("silver", 2000, 40), ("gold", 5, 20), ("item_xiaohao_jingyan_1", 1, 20), ("item_xiaohao_saodangling", 2, 15), ("soul_wujiang_liubei", 1, 5),
	};
	const string limitGeneral = "wujiang_guanyu";
	static readonly (string item, int count, int odds)[] limitPool =
	{
		("soul_" + limitGeneral, 1, 40), ("soul_" + limitGeneral, 5, 10), (limitGeneral, 1, 2), ("silver", 2000, 25),
		("item_xiaohao_jingyan_1", 2, 15), ("item_xiaohao_saodangling", 2, 8),
	};

	const int rouletteMoney = 20, rouletteTenMoney = 180, rouletteRefreshSilver = 2000, limitMoney = 30, limitTenMoney = 270;
	const int diceNeedGold = 100, diceSixRewards = 3, boardSize = 15;
	static readonly TimeSpan wheelLasts = TimeSpan.FromHours(4);
	static readonly int[] rouletteMilestones = { 1, 10, 30, 60, 100, 150 }, limitMilestones = { 10, 50, 100, 200, 300, 500 };

	T ByOdds<T>(IList<T> pool, Func<T, int> odds)
	{
		int roll = random.Next(pool.Sum(odds));
		return pool.First(p => (roll -= odds(p)) < 0);
	}

	// A prize won: a general joins the player (from its place among those to summon, keeping its soul stones),
	// one already had comes as ten of its soul stones; the rest as Give adds it.
	static RewardItem Won(Player me, string item, int count)
	{
		int at = me.wuJiangs.FindIndex(w => w.name == item);
		if (item.StartsWith("wujiang_") && (at < 0 || !me.wuJiangs[at].isWuJiang))
		{
			WuJiangBase wj = NewGeneral(item);
			if (at < 0)
				me.wuJiangs.Add(wj);
			else
			{
				wj.soulCount = me.wuJiangs[at].soulCount;
				me.wuJiangs[at] = wj;
			}
			return new RewardItem { itemName = item, count = wj.star };
		}
		var reward = item.StartsWith("wujiang_") ? new RewardItem { itemName = "soul_" + item, count = 10 } : new RewardItem { itemName = item, count = count };
		Give(me, reward);
		return reward;
	}

	// A milestone: reached 1, taken 2.
	static BoxRewardItem Milestone(Player me, string game, int[] needs, int have, int need)
	{
		int step = Array.IndexOf(needs, need) + 1;
		var box = new BoxRewardItem { needCount = need, count = have, status = me.rewarded.Contains(game + need) ? 2 : have >= need ? 1 : 0 };
		box.rewardItems.Add(new RewardItem { itemName = "gold", count = 10 * step });
		box.rewardItems.Add(new RewardItem { itemName = "silver", count = 2000 * step });
		if (step == 6)
			box.rewardItems.Add(new RewardItem { itemName = "soul_" + limitGeneral, count = 10 });
		return box;
	}

	// Takes a reached milestone's rewards once.
	static bool TakeMilestone(Player me, string game, int[] needs, int have, int need)
	{
		BoxRewardItem box = Milestone(me, game, needs, have, need);
		if (!needs.Contains(need) || box.status != 1 || EventLeft == 0)
			return false;
		me.rewarded.Add(game + need);
		box.rewardItems.ForEach(r => Give(me, r));
		return true;
	}

	// The zone's players by a game's points (a robot's are its level), those with none left out.
	SingleRankResp Ranking(Player me, Func<Player, int> points, out int myRank)
	{
		var ranked = Rivals(3).Select(p => (p, val: p.robot ? p.info.Level : points(p))).Where(r => r.val > 0).OrderByDescending(r => r.val).ToList();
		var resp = new SingleRankResp();
		for (int i = 0; i < ranked.Count; i++)
			resp.players.Add(new RankPlayerInfo { playerBaseInfo = BaseInfoOf(ranked[i].p), rank = i + 1, val = ranked[i].val });
		myRank = ranked.FindIndex(r => r.p == me) + 1;
		return resp;
	}

	static long MsTo(DateTime at)
	{
		return Math.Max(0, (long)(at - DateTime.Now).TotalMilliseconds);
	}

	static string Shown(DateTime at)
	{
		return at.ToString("MM-dd HH:mm");
	}

	// The roulette: a new wheel when none is drawn or its time is up.
	RouletteResp Roulette(Player me)
	{
		if (me.wheel == null || DateTime.Now >= me.wheelAt + wheelLasts)
			NewWheel(me);
		var resp = new RouletteResp { timesup = EventLeft > 0, leaveTime = EventLeft, startTimeString = Shown(eventStart), endTimeString = Shown(eventEnd),
			isFree = PlayerNow >= me.rouletteFreeAt, money = rouletteMoney, tenMoney = rouletteTenMoney, refreshMoney = rouletteRefreshSilver,
			autoRefreshTime = MsTo(me.wheelAt + wheelLasts), refreshTimeString = Shown(me.wheelAt + wheelLasts), rouletteCount = me.rouletteCount, items = me.wheel };
		resp.nextFreeTime = resp.isFree ? 0 : Math.Max(0, (long)(me.rouletteFreeAt - PlayerNow).TotalMilliseconds);
		resp.rewards = rouletteMilestones.Select(n => Milestone(me, "roulette", rouletteMilestones, me.rouletteCount, n)).ToList();
		resp.singleRankResp = Ranking(me, p => p.rouletteCount, out resp.myRank);
		return resp;
	}

	void NewWheel(Player me)
	{
		me.wheel = roulettePool.OrderBy(p => random.Next()).Take(12).Select((p, i) => new RouletteItem { id = i, itemName = p.item, count = p.count }).ToList();
		me.wheelAt = DateTime.Now;
	}

	[Cmd("InitRoulette")]
	RouletteResp InitRoulette(ServerAccept req)
	{
		return Roulette(Me);
	}

	// A new wheel: free when its time is up, else for silver.
	[Cmd("RefreshRoulette")]
	RouletteRefreshResp RefreshRoulette(ServerAccept req)
	{
		Player me = Me;
		bool due = me.wheel == null || DateTime.Now >= me.wheelAt + wheelLasts;
		var resp = new RouletteRefreshResp { success = due || me.info.silver >= rouletteRefreshSilver, playerInfo = me.info };
		if (resp.success && !due)
		{
			me.info.silver -= rouletteRefreshSilver;
			NewWheel(me);
		}
		resp.resp = Roulette(me);
		return resp;
	}

	// One spin (free once a day, else gold) or ten for gold; each lands on a slot of the wheel by its prize's odds.
	[Cmd("StartRoulette")]
	StartRouletteResp StartRoulette(StartRouletteReq req)
	{
		Player me = Me;
		Roulette(me);
		bool free = req.isOne && PlayerNow >= me.rouletteFreeAt;
		int cost = free ? 0 : req.isOne ? rouletteMoney : rouletteTenMoney;
		var resp = new StartRouletteResp { success = me.info.gold >= cost && EventLeft > 0, playerInfo = me.info };
		if (resp.success)
		{
			me.info.gold -= cost;
			me.info.todaySpendGold += cost;
			if (free)
				me.rouletteFreeAt = PlayerNow.Date.AddDays(1);
			for (int i = 0; i < (req.isOne ? 1 : 10); i++)
			{
				RouletteItem slot = ByOdds(me.wheel, w => roulettePool.First(p => p.item == w.itemName && p.count == w.count).odds);
				Won(me, slot.itemName, slot.count);
				resp.resultItems.Add(slot);
			}
			me.rouletteCount += req.isOne ? 1 : 10;
		}
		resp.resp = Roulette(me);
		resp.infos.AddRange(me.wuJiangs);
		resp.packageItems.AddRange(me.items);
		return resp;
	}

	[Cmd("RewardRoulette")]
	RewardRouletteResp RewardRoulette(RewardRouletteReq req)
	{
		Player me = Me;
		var resp = new RewardRouletteResp { success = TakeMilestone(me, "roulette", rouletteMilestones, me.rouletteCount, req.rouletteCount),
			playerInfo = me.info };
		resp.item = Milestone(me, "roulette", rouletteMilestones, me.rouletteCount, req.rouletteCount);
		resp.infos.AddRange(me.wuJiangs);
		resp.packageItems.AddRange(me.items);
		return resp;
	}

	// The dice board: square k (from 0) holds the prize whose id is k + 1 modulo 15; a taken prize is drawn anew
	// with its id a lap on, at the end of the list.
	DiceResp Dice(Player me)
	{
		if (me.board == null)
			me.board = Enumerable.Range(1, boardSize).Select(NewSquare).ToList();
		var resp = new DiceResp { timesup = EventLeft > 0, leaveTime = EventLeft, startTimeString = Shown(eventStart), endTimeString = Shown(eventEnd),
			laps = me.diceSteps / boardSize, pos = me.diceSteps % boardSize, sixCount = me.diceSixes, diceCount = me.diceCount, items = me.board,
			sixRewardMaxCount = diceSixRewards, useGold = me.info.todaySpendGold, unlockLevel = 1, diceNeedGold = diceNeedGold };
		resp.lapRewardItem = new BoxRewardItem { needCount = me.diceLaps + 1, count = resp.laps, status = resp.laps > me.diceLaps ? 1 : 0 };
		resp.lapRewardItem.rewardItems.Add(new RewardItem { itemName = "gold", count = 50 });
		resp.lapRewardItem.rewardItems.Add(new RewardItem { itemName = "silver", count = 10000 });
		resp.singleRankResp = Ranking(me, p => p.diceSteps, out resp.myRank);
		return resp;
	}

	DiceItem NewSquare(int id)
	{
		var prize = ByOdds(dicePool, p => p.odds);
		return new DiceItem { id = id, itemName = prize.item, count = prize.count };
	}

	[Cmd("InitDice")]
	DiceResp InitDice(ServerAccept req)
	{
		return Dice(Me);
	}

	// A throw, while gold spent leaves one: the die's steps, each square's prize taken on the way.
	[Cmd("StartDice")]
	StartDiceResp StartDice(ServerAccept req)
	{
		Player me = Me;
		DiceResp before = Dice(me);
		var resp = new StartDiceResp { success = before.useGold / diceNeedGold > me.diceCount && EventLeft > 0, playerInfo = me.info,
			sixRewardItems = new List<RewardItem>() };
		if (resp.success)
		{
			resp.steps = random.Next(1, 7);
			for (int k = 1; k <= resp.steps; k++)
			{
				DiceItem square = me.board.First(d => d.id % boardSize == (me.diceSteps + k) % boardSize);
				resp.resultItems.Add(square);
				Won(me, square.itemName, square.count);
				me.board.Remove(square);
				me.board.Add(NewSquare(square.id + boardSize));
			}
			me.diceSteps += resp.steps;
			me.diceCount++;
			if (resp.steps == 6 && ++me.diceSixes <= diceSixRewards)
			{
				resp.sixRewardItems.Add(new RewardItem { itemName = "gold", count = 20 });
				Give(me, resp.sixRewardItems[0]);
			}
		}
		resp.resp = Dice(me);
		resp.infos.AddRange(me.wuJiangs);
		resp.packageItems.AddRange(me.items);
		return resp;
	}

	// A lap gone round gives its gift once.
	[Cmd("RewardDiceLap")]
	RewardDiceResp RewardDiceLap(ServerAccept req)
	{
		Player me = Me;
		BoxRewardItem lap = Dice(me).lapRewardItem;
		var resp = new RewardDiceResp { success = lap.status == 1 && EventLeft > 0, playerInfo = me.info };
		if (resp.success)
		{
			me.diceLaps++;
			lap.rewardItems.ForEach(r => Give(me, r));
		}
		resp.item = Dice(me).lapRewardItem;
		resp.infos.AddRange(me.wuJiangs);
		resp.packageItems.AddRange(me.items);
		return resp;
	}

	// The limited general: ten points a draw.
	LimitWuJiangResp LimitWuJiang(Player me)
	{
		var resp = new LimitWuJiangResp { timesup = EventLeft > 0, leaveTime = EventLeft, startTimeString = Shown(eventStart), endTimeString = Shown(eventEnd),
			isFree = PlayerNow >= me.limitFreeAt, money = limitMoney, tenMoney = limitTenMoney, limitWuJiangCount = me.limitWuJiangCount, limitWuJiang = limitGeneral };
		resp.nextFreeTime = resp.isFree ? 0 : Math.Max(0, (long)(me.limitFreeAt - PlayerNow).TotalMilliseconds);
		resp.rewards = limitMilestones.Select(n => Milestone(me, "limitwujiang", limitMilestones, me.limitWuJiangCount, n)).ToList();
		resp.singleRankResp = Ranking(me, p => p.limitWuJiangCount, out resp.myRank);
		return resp;
	}

	[Cmd("InitLimitWuJiang")]
	LimitWuJiangResp InitLimitWuJiang(ServerAccept req)
	{
		return LimitWuJiang(Me);
	}

	// One draw (free once a day, else gold) or ten for gold.
	[Cmd("StartLimitWuJiang")]
	StartLimitWuJiangResp StartLimitWuJiang(StartLimitWuJiangReq req)
	{
		Player me = Me;
		bool free = req.isOne && PlayerNow >= me.limitFreeAt;
		int cost = free ? 0 : req.isOne ? limitMoney : limitTenMoney;
		var resp = new StartLimitWuJiangResp { success = me.info.gold >= cost && EventLeft > 0, playerInfo = me.info };
		if (resp.success)
		{
			me.info.gold -= cost;
			me.info.todaySpendGold += cost;
			if (free)
				me.limitFreeAt = PlayerNow.Date.AddDays(1);
			for (int i = 0; i < (req.isOne ? 1 : 10); i++)
			{
				var prize = ByOdds(limitPool, p => p.odds);
				resp.rewardItems.Add(Won(me, prize.item, prize.count));
			}
			me.limitWuJiangCount += req.isOne ? 10 : 100;
		}
		resp.resp = LimitWuJiang(me);
		resp.infos.AddRange(me.wuJiangs);
		resp.packageItems.AddRange(me.items);
		return resp;
	}

	[Cmd("RewardLimitWuJiang")]
	RewardLimitWuJiangResp RewardLimitWuJiang(RewardLimitWuJiangReq req)
	{
		Player me = Me;
		var resp = new RewardLimitWuJiangResp { playerInfo = me.info,
			success = TakeMilestone(me, "limitwujiang", limitMilestones, me.limitWuJiangCount, req.limitWuJiangCount) };
		resp.item = Milestone(me, "limitwujiang", limitMilestones, me.limitWuJiangCount, req.limitWuJiangCount);
		resp.infos.AddRange(me.wuJiangs);
		resp.packageItems.AddRange(me.items);
		return resp;
	}

	// The ranks' rewards of a mini-game (ERankRewardType: 1 roulette, 2 limited general, 3 dice) and the player's rank.
	[Cmd("CheckRankReward")]
	CheckRewardResp CheckRankReward(CheckRewardReq req)
	{
		Player me = Me;
		var resp = new CheckRewardResp();
		switch (req.rewardType)
		{
			case 1: Ranking(me, p => p.rouletteCount, out resp.myRank); break;
			case 2: Ranking(me, p => p.limitWuJiangCount, out resp.myRank); break;
			case 3: Ranking(me, p => p.diceSteps, out resp.myRank); break;
			default: Reject("NoRankReward"); break;
		}
		int[][] bands = { new[] { 1, 1, 500 }, new[] { 2, 3, 300 }, new[] { 4, 10, 100 } };
		foreach (int[] b in bands)
		{
			var record = new RewardRecord { minRank = b[0], maxRank = b[1], gold = b[2], silver = 100 * b[2] };
			record.items.Add(new RewardItem { itemName = "soul_" + limitGeneral, count = b[2] / 50 });
			resp.records.Add(record);
		}
		return resp;
	}

	// The main sync's week activities (EWeekActivities: the roulette, the limited general, the JuBaoPen and the dice
	// run) and the limited general that the main screen shows (type 0 opens its draws).
	static void MiniGamesSync(MainPBRespExt resp)
	{
		resp.weekActivities.Clear();
		var running = new[] { EWeekActivities.Roulette, EWeekActivities.LimitWuJiang, EWeekActivities.JuBaoPen, EWeekActivities.Dice };
		resp.weekActivities.AddRange(Enum.GetValues(typeof(EWeekActivities)).Cast<EWeekActivities>().Select(running.Contains));
		resp.showMainWuJiangName = limitGeneral;
		resp.showMainWuJiangType = 0;
	}
}
