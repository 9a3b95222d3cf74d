// Stand-in for the game's server: the bosses. MoWang, the demon king, is one boss of the zone whose health every
// player's damage takes down; XianRen is six stages of a boss fought by level; the limit boss is a boss of the zone
// for a limited time. Each is fought a few times a day (counts go down), inside its daily windows, with the damage
// ranked.
using System;
using System.Collections.Generic;
using System.Linq;

public sealed partial class GameServer
{
	const int moWangCount = 3, buffMoney = 60, buffLower = 5, buffHigher = 20;
	const long bossHealth = 1000000;
	readonly Dictionary<string, long> bossLeft = new Dictionary<string, long>();

	sealed partial class Player
	{
		public int moWangUsed;
		public int moWangHurt;
		public double moWangAttack, moWangLife;
		public Formation moWangFormation;
	}

	// A boss's daily windows (hours from midnight, local time): the one open now or the next, in milliseconds from now.
	static void Window(int[][] hours, out int open, out long start, out long end)
	{
		TimeSpan now = DateTime.Now.TimeOfDay;
		open = Array.FindIndex(hours, h => now.TotalHours >= h[0] && now.TotalHours < h[1]);
		int[] w = hours[open < 0 ? 0 : open];
		start = Math.Max(0, (long)(TimeSpan.FromHours(w[0]) - now).TotalMilliseconds);
		end = (long)(TimeSpan.FromHours(w[1]) - now).TotalMilliseconds;
	}

	static string Clock(int hour)
	{
		return hour.ToString("00") + ":00";
	}

	static Formation BossFormation(Player me, ref Formation formation)
	{
		if (formation == null)
			formation = Fill(new Formation { wuJiangs = me.formation.wuJiangs.ToList() });
		return formation;
	}

	static readonly int[][] moWangHours = { new[] { 0, 12 }, new[] { 12, 24 } };

	MoWangResp MoWang(Player me)
	{
		int open;
		long start, end;
		Window(moWangHours, out open, out start, out end);
		var resp = Fill(new MoWangResp { timesup = open >= 0, startTime = start, endTime = end, checkOutTime = end, isunlocked = true,
			leaveCount = moWangCount - me.moWangUsed, totalCount = moWangCount, formation = BossFormation(me, ref me.moWangFormation),
			attackLowerLimit = buffLower, attackHigherLimit = buffHigher, attackMoney = buffMoney, lifeLowerLimit = buffLower,
			lifeHigherLimit = buffHigher, lifeMoney = buffMoney, buffValueAttack = me.moWangAttack, buffValueLife = me.moWangLife,
			startTimeStr = Clock(moWangHours[0][0]), endTimeStr = Clock(moWangHours[0][1]),
			secondStartTimeStr = Clock(moWangHours[1][0]), secondEndTimeStr = Clock(moWangHours[1][1]) });
		resp.myRank = me.moWangHurt > 0 ? ZonePlayers.Count(p => p.moWangHurt > me.moWangHurt) + 1 : 0;
		return resp;
	}

	// The health a boss of the zone has left: its full health until hurt.
	long BossLeft(string boss)
	{
		long left;
		return bossLeft.TryGetValue(Zone + "/" + boss, out left) ? left : bossHealth;
	}

	// Takes the damage from the boss (no more than it has left); the damage taken.
	int HurtBoss(string boss, int hurt)
	{
		long taken = Math.Min(Math.Max(0, hurt), BossLeft(boss));
		bossLeft[Zone + "/" + boss] = BossLeft(boss) - taken;
		return (int)taken;
	}

	[Cmd("LoadMoWangResp")]
	MoWangResp LoadMoWang(MoWangReq req)
	{
		return MoWang(Me);
	}

	// The fight: the chosen generals (their attack and health raised by the bought buffs) against the boss at the health left.
	[Cmd("startMoWang")]
	LevelInfo StartMoWang(StartMoWangReq req)
	{
		Player me = Me;
		MoWangResp state = MoWang(me);
		string boss = TableValue("boss", "1", "bossname");
		if (!state.timesup || state.leaveCount <= 0 || BossLeft(boss) <= 0)
			Reject("MoWangClosed");
		me.moWangFormation.wuJiangs = req.wuJiangs.ToList();
		return BossLevel(me, req.wuJiangs, LevelBehaviour.Mode.PVE_WORLDBOSS, boss, BossLeft(boss), me.moWangAttack, me.moWangLife);
	}

	LevelInfo BossLevel(Player me, List<string> wuJiangs, LevelBehaviour.Mode mode, string boss, long health, double attack, double life)
	{
		var info = new LevelInfo { mode = (int)mode, randomSeed = Environment.TickCount };
		info.map.roadLength = 10;
		foreach (var w in me.wuJiangs.Where(w => wuJiangs.Contains(w.name)))
		{
			WarriorData unit = Warrior(w.name, true, (long)((1000 * w.level + 500 * w.star) * (1 + life / 100)));
			unit.fightData.reqAttack = (int)(100 * w.level * (1 + attack / 100));
			info.playerWarrior.Add(unit);
		}
		WarriorData enemy = Warrior(boss, false, health);
		enemy.specialDataFlag = 64;
		info.enemyWarrior.Add(enemy);
		return info;
	}

	// The damage done: the boss loses it, the player's count goes down and the damage adds to the player's total.
	[Cmd("MoWangBattleEnd")]
	MoWangBattleEndResp MoWangBattleEnd(MoWangBattleEndReq req)
	{
		Player me = Me;
		if (MoWang(me).leaveCount <= 0)
			return new MoWangBattleEndResp { success = false, totalHurt = me.moWangHurt, moWangResp = MoWang(me) };
		me.moWangUsed++;
		me.moWangHurt += HurtBoss(TableValue("boss", "1", "bossname"), req.hurt);
		me.moWangAttack = me.moWangLife = 0;
		return new MoWangBattleEndResp { success = true, totalHurt = me.moWangHurt, moWangResp = MoWang(me) };
	}

	// A buff for the next fight, bought with gold: attack (1) or health (2), a value between the limits.
	[Cmd("MoWangBuff")]
	MoWangBuffResp MoWangBuff(MoWangBuffReq req)
	{
		Player me = Me;
		if (me.info.gold < buffMoney || (req.buffType != AppConst.BUFF_MO_HURT && req.buffType != AppConst.BUFF_MO_HP))
			return Fill(new MoWangBuffResp { success = false, moWangResp = MoWang(me), playerInfo = me.info });
		me.info.gold -= buffMoney;
		double value = random.Next(buffLower * 10, buffHigher * 10 + 1) / 10.0;
		if (req.buffType == AppConst.BUFF_MO_HURT)
			me.moWangAttack = value;
		else
			me.moWangLife = value;
		return new MoWangBuffResp { success = true, moWangResp = MoWang(me), playerInfo = me.info };
	}

	[Cmd("GetMoWangRank")]
	SingleRankResp MoWangRank(SingleRankReq req)
	{
		return HurtRank(req.count, p => p.moWangHurt);
	}

	// The zone's players who have hurt the boss, most damage first.
	SingleRankResp HurtRank(int count, Func<Player, int> hurt)
	{
		var resp = new SingleRankResp();
		var ranked = ZonePlayers.Where(p => hurt(p) > 0).OrderByDescending(hurt).Take(count > 0 ? count : 30).ToList();
		for (int i = 0; i < ranked.Count; i++)
			resp.players.Add(new RankPlayerInfo { playerBaseInfo = BaseInfoOf(ranked[i]), rank = i + 1, val = hurt(ranked[i]) });
		return resp;
	}

	const int xianRenCount = 5, xianRenStages = 6;
	static readonly int[][] xianRenHours = { new[] { 0, 24 } };
	static readonly string[] xianRenDrops = { "item_xiaohao_jingyan_3", "item_tongyongcailiao1" };

	sealed partial class Player
	{
		public int xianRenUsed, xianRenPassed, xianRenHurt, xianRenStage;
		public Formation xianRenFormation;
	}

	// A stage's boss: stronger and paying more the further the stage; each stage opens when the one before is won and the
	// player's level reaches five a stage.
	static long XianRenHealth(int stage)
	{
		return 800 + 800 * stage;
	}

	XianRenResp XianRen(Player me)
	{
		int open;
		long start, end;
		Window(xianRenHours, out open, out start, out end);
		var resp = Fill(new XianRenResp { timesup = open >= 0, startTime = start, endTime = end, checkOutTime = end, isunlocked = true,
			leaveCount = xianRenCount - me.xianRenUsed, totalCount = xianRenCount, formation = BossFormation(me, ref me.xianRenFormation),
			startTimeStr = Clock(xianRenHours[0][0]), endTimeStr = Clock(xianRenHours[0][1]), unlockLevelId = me.xianRenPassed,
			currentLevelId = Math.Min(me.xianRenPassed, xianRenStages - 1) });
		resp.myRank = me.xianRenHurt > 0 ? ZonePlayers.Count(p => p.xianRenHurt > me.xianRenHurt) + 1 : 0;
		for (int i = 0; i < xianRenStages; i++)
			resp.xiaoguans.Add(new XianRenXiaoGuan { xiaoguanId = i, isLocked = i > me.xianRenPassed, unlockLevel = 5 * i, dropItems = xianRenDrops.ToList() });
		return resp;
	}

	[Cmd("LoadXianRenResp")]
	XianRenResp LoadXianRen(XianRenReq req)
	{
		return XianRen(Me);
	}

	[Cmd("startXianRen")]
	LevelInfo StartXianRen(StartXianRenReq req)
	{
		Player me = Me;
		XianRenResp state = XianRen(me);
		if (!state.timesup || state.leaveCount <= 0 || req.levelId < 0 || req.levelId > me.xianRenPassed || req.levelId >= xianRenStages)
			Reject("XianRenClosed");
		me.xianRenFormation.wuJiangs = req.wuJiangs.ToList();
		me.xianRenStage = req.levelId;
		LevelInfo info = BossLevel(me, req.wuJiangs, LevelBehaviour.Mode.PVE, TableValue("boss", "0", "bossname"), XianRenHealth(req.levelId), 0, 0);
		info.enemyWarrior[0].specialDataFlag = 0;
		return info;
	}

	// The fight's end: a win clears the stage (the next one opens) and counts the boss's health as damage.
	[Cmd("XianRenBattleEnd")]
	XianRenBattleEndResp XianRenBattleEnd(XianRenBattleEndReq req)
	{
		Player me = Me;
		if (XianRen(me).leaveCount <= 0)
			return XianRenRefused(me);
		int stage = me.xianRenStage;
		int hurt = req.isWin ? (int)XianRenHealth(stage) : (int)Math.Min(Math.Max(0, req.hurt), XianRenHealth(stage));
		if (req.isWin)
			me.xianRenPassed = Math.Max(me.xianRenPassed, stage + 1);
		me.xianRenHurt += hurt;
		return XianRenReward(me, stage, req.isWin);
	}

	// A cleared stage swept: its reward without the fight.
	[Cmd("XianRenSaoDang")]
	XianRenBattleEndResp XianRenSaoDang(XianRenSaoDangReq req)
	{
		Player me = Me;
		if (XianRen(me).leaveCount <= 0 || req.levelId < 0 || req.levelId >= me.xianRenPassed)
			return XianRenRefused(me);
		return XianRenReward(me, req.levelId, true);
	}

	// A refusal that leaves the player and the screens as they are.
	XianRenBattleEndResp XianRenRefused(Player me)
	{
		return new XianRenBattleEndResp { success = false, totalHurt = me.xianRenHurt, xianRenResp = XianRen(me), playerInfo = me.info };
	}

	XianRenBattleEndResp XianRenReward(Player me, int stage, bool win)
	{
		me.xianRenUsed++;
		var resp = new XianRenBattleEndResp { success = true, totalHurt = me.xianRenHurt };
		if (win)
		{
			resp.addSilver = 500 * (stage + 1);
			me.info.silver += resp.addSilver;
			foreach (string drop in xianRenDrops)
			{
				AddItem(me, drop, stage + 1);
				resp.items.Add(new BattleDropItem { name = drop, count = stage + 1 });
			}
		}
		resp.xianRenResp = XianRen(me);
		resp.playerInfo = me.info;
		resp.packageItems.AddRange(me.items);
		return resp;
	}

	[Cmd("GetXianRenRank")]
	SingleRankResp XianRenRank(SingleRankReq req)
	{
		return HurtRank(req.count, p => p.xianRenHurt);
	}

	const int limitBossCount = 3;
	const string limitBoss = "guanyu";
	static readonly int[][] limitBossHours = { new[] { 0, 12 }, new[] { 12, 24 } };

	sealed partial class Player
	{
		public int limitBossUsed, limitBossHurt;
		public Formation limitBossFormation;
	}

	// The limit boss of the day: its windows (milliseconds from now to their start and end), up to ten generals a fight.
	LimitBossResp LimitBoss(Player me)
	{
		var resp = Fill(new LimitBossResp { startTime = 0, endTime = (long)(TimeSpan.FromDays(1) - DateTime.Now.TimeOfDay).TotalMilliseconds,
			bossName = limitBoss, leaveCount = limitBossCount - me.limitBossUsed, totalCount = limitBossCount,
			formation = BossFormation(me, ref me.limitBossFormation), startTimeStr = Clock(0), endTimeStr = Clock(24), maxWuJiangCount = 10 });
		resp.myRank = me.limitBossHurt > 0 ? ZonePlayers.Count(p => p.limitBossHurt > me.limitBossHurt) + 1 : 0;
		TimeSpan now = DateTime.Now.TimeOfDay;
		for (int i = 0; i < limitBossHours.Length; i++)
			resp.times.Add(new LimitBossTime { id = i, startTime = (long)(TimeSpan.FromHours(limitBossHours[i][0]) - now).TotalMilliseconds,
				endTime = (long)(TimeSpan.FromHours(limitBossHours[i][1]) - now).TotalMilliseconds,
				startTimeStr = Clock(limitBossHours[i][0]), endTimeStr = Clock(limitBossHours[i][1]) });
		return resp;
	}

	[Cmd("LoadLimitBossResp")]
	LimitBossResp LoadLimitBoss(ServerAccept req)
	{
		return LimitBoss(Me);
	}

	[Cmd("startLimitBoss")]
	LevelInfo StartLimitBoss(StartLimitBossReq req)
	{
		Player me = Me;
		LimitBossResp state = LimitBoss(me);
		if (!state.TimesUp || state.leaveCount <= 0 || BossLeft(limitBoss) <= 0)
			Reject("LimitBossClosed");
		me.limitBossFormation.wuJiangs = req.wuJiangs.ToList();
		return BossLevel(me, req.wuJiangs, LevelBehaviour.Mode.PVE_LIMIT_WORLDBOSS, limitBoss, BossLeft(limitBoss), 0, 0);
	}

	// The damage done: the boss loses it, the count goes down, and a tenth of it comes back as silver with an exp pill.
	[Cmd("LimitBossBattleEnd")]
	LimitBossBattleEndResp LimitBossBattleEnd(LimitBossBattleEndReq req)
	{
		Player me = Me;
		var resp = new LimitBossBattleEndResp { success = LimitBoss(me).leaveCount > 0, playerInfo = me.info };
		if (resp.success)
		{
			int hurt = HurtBoss(limitBoss, req.hurt);
			me.limitBossUsed++;
			me.limitBossHurt += hurt;
			me.info.silver += hurt / 10;
			AddItem(me, "item_xiaohao_jingyan_3", 1);
			resp.rewardItems.Add(new RewardItem { itemName = "money_silver", count = hurt / 10 });
			resp.rewardItems.Add(new RewardItem { itemName = "item_xiaohao_jingyan_3", count = 1 });
			resp.packageItems.AddRange(me.items);
		}
		resp.totalHurt = me.limitBossHurt;
		resp.limitBossResp = LimitBoss(me);
		return resp;
	}

	[Cmd("GetLimitBossRank")]
	SingleRankResp LimitBossRank(SingleRankReq req)
	{
		return HurtRank(req.count, p => p.limitBossHurt);
	}
}
