// Stand-in for the game's server: the trials of the activities screen. HengSao (two chapters of stages fought for
// kills, a try a chapter, ranked by the best kills of a stage) and QunXiong (chapters of stages won for stars,
// swept once won with three stars); the battles they open, and what the main sync tells of them.
using System;
using System.Collections.Generic;
using System.Linq;

public sealed partial class GameServer
{
	sealed partial class Player
	{
		public readonly Dictionary<int, int> hengSaoTries = new Dictionary<int, int>();
		public readonly Dictionary<string, int> hengSaoKills = new Dictionary<string, int>();
		public readonly Dictionary<int, int> qunXiongTries = new Dictionary<int, int>();
		public readonly Dictionary<int, int> qunXiongStars = new Dictionary<int, int>();
	}

	const int trialStages = 3, hengSaoTries = 1, qunXiongTries = 3, qunXiongPower = 6;
	static readonly int[] hengSaoChapterLevel = { 1, 10 };
	static readonly int[] qunXiongChapterLevel = { 1, 5, 10, 15 };

	// A trial's battle: the player's chosen generals (less those the wounds list as dead, each with its wounds taken
	// off its health) against the given enemies.
	static LevelInfo TrialLevel(Player me, LevelBehaviour.Mode mode, List<string> wuJiangs, IEnumerable<WarriorData> enemies, Func<string, int> wounds = null)
	{
		var info = new LevelInfo { mode = (int)mode, randomSeed = wuJiangs.Count + me.info.Level };
		info.map.roadLength = 10;
		foreach (var w in me.wuJiangs.Where(w => w.isWuJiang && wuJiangs.Contains(w.name)))
		{
			long hp = 1000 * w.level + 500 * w.star - (wounds == null ? 0 : wounds(w.name));
			if (hp > 0)
				info.playerWarrior.Add(Warrior(w.name, true, hp));
		}
		info.enemyWarrior.AddRange(enemies);
		if (info.playerWarrior.Count == 0)
			Reject("NoWuJiang");
		return info;
	}

	static IEnumerable<WarriorData> Enemies(int count, long hp)
	{
		return Enumerable.Range(0, count).Select(i => Warrior("guanyu", false, hp));
	}

	static void AddItem(Player me, string itemId, int count)
	{
		PackageItemInfo owned = me.items.FirstOrDefault(i => i.itemId == itemId);
		if (owned == null)
			me.items.Add(owned = new PackageItemInfo { itemId = itemId, itemType = 1, price = 1 });
		owned.count += count;
	}

	// The generals a result shows: those of the list the player has, at their level and star.
	static IEnumerable<BattleEndWuJiang> ResultWuJiangs(Player me, IEnumerable<string> names)
	{
		return me.wuJiangs.Where(w => names.Contains(w.name))
			.Select(w => Fill(new BattleEndWuJiang { name = w.name, oldLevel = w.level, newLevel = w.level, star = w.star, breakLevel = w.breakLevel }));
	}
}

// HengSao
public sealed partial class GameServer
{
	static string HengSaoKey(int chapter, int stage)
	{
		return chapter + "_" + stage;
	}

	static HengSaoDaGuanAll HengSaoChapter(Player me, int chapter)
	{
		int used;
		me.hengSaoTries.TryGetValue(chapter, out used);
		var all = new HengSaoDaGuanAll();
		all.info = new HengSaoDaGuanInfo { id = chapter, islocked = me.info.Level < hengSaoChapterLevel[chapter - 1], leaveCount = hengSaoTries - used,
			totalCount = hengSaoTries, formation = me.formation };
		for (int n = 1; n <= trialStages; n++)
			all.xiaoguans.Add(new HengSaoXiaoGuanInfo { daguanId = chapter, id = n, unlockLevel = hengSaoChapterLevel[chapter - 1] + (n - 1) * 2,
				fight = 100 * (chapter * 3 + n), dropItems = { "item_xiaohao_jingyan_3", "item_tongyongcailiao1" } });
		return all;
	}

	static HengSaoInitPB HengSaoOf(Player me)
	{
		return new HengSaoInitPB { changbanpo = HengSaoChapter(me, 1), qixingguan = HengSaoChapter(me, 2) };
	}

	static HengSaoXiaoGuanInfo HengSaoStage(Player me, int chapter, int stage)
	{
		HengSaoDaGuanAll all = chapter == 1 || chapter == 2 ? HengSaoChapter(me, chapter) : null;
		HengSaoXiaoGuanInfo xiaoGuan = all == null ? null : all.xiaoguans.FirstOrDefault(x => x.id == stage);
		if (xiaoGuan == null || all.info.islocked || me.info.Level < xiaoGuan.unlockLevel)
			Reject("XiaoGuanLocked");
		if (all.info.leaveCount <= 0)
			Reject("NoLeaveCount");
		return xiaoGuan;
	}

	static int HengSaoEnemyCount(int chapter, int stage)
	{
		return 2 + chapter + stage;
	}

	// A stage sends waves of light enemies: the more the generals cut down, the better.
	[Cmd("startHengSao")]
	LevelInfo StartHengSao(StartHengSaoReq req)
	{
		Player me = Me;
		HengSaoStage(me, req.daGuanId, req.xiaoGuanId);
		return TrialLevel(me, LevelBehaviour.Mode.PVE, req.wuJiangs, Enemies(HengSaoEnemyCount(req.daGuanId, req.xiaoGuanId), 150 * req.daGuanId));
	}

	[Cmd("HengSaoBattleEnd")]
	HengSaoBattleEndResp HengSaoBattleEnd(HengSaoEndPB req)
	{
		Player me = Me;
		HengSaoXiaoGuanInfo xiaoGuan = HengSaoStage(me, req.daguanID, req.xiaoguanID);
		int kills = Math.Max(0, Math.Min(req.killCount, HengSaoEnemyCount(req.daguanID, req.xiaoguanID)));
		me.hengSaoTries[req.daguanID] = me.hengSaoTries.TryGetValue(req.daguanID, out int used) ? used + 1 : 1;
		string key = HengSaoKey(req.daguanID, req.xiaoguanID);
		me.hengSaoKills[key] = Math.Max(kills, me.hengSaoKills.TryGetValue(key, out int best) ? best : 0);

		var end = new HengSaoBattleEnd { killCount = kills, rank = HengSaoRanking(key).IndexOf(me) + 1 };
		end.items.Add(new BattleDropItem { name = "money_silver", count = 50 * kills });
		me.info.silver += 50 * kills;
		foreach (string item in xiaoGuan.dropItems.Take(kills > 0 ? 1 : 0))
		{
			AddItem(me, item, 1);
			end.items.Add(new BattleDropItem { name = item, count = 1 });
		}
		me.fighters = req.killItems.Select(k => k.wuJiang).ToList();
		end.wuJiangs.AddRange(BattleGenerals(me, 0, req.killItems));
		HengSaoDaGuanAll all = HengSaoChapter(me, req.daguanID);
		var resp = new HengSaoBattleEndResp { playerInfo = me.info, daGuanInfo = all.info, xiaoGuanInfo = xiaoGuan, battleEnd = end };
		resp.packageItems.AddRange(me.items);
		return resp;
	}

	// The zone's players (and robots) by their best kills of the stage.
	List<Player> HengSaoRanking(string key)
	{
		Func<Player, int> kills = p => p.hengSaoKills.TryGetValue(key, out int k) ? k : 0;
		return ZonePlayers.Where(p => kills(p) > 0).OrderByDescending(kills).ToList();
	}

	[Cmd("GetHengSaoRank")]
	SingleRankResp GetHengSaoRank(HengSaoRankReq req)
	{
		LoggedIn();
		string key = HengSaoKey(req.daguanId, req.xiaoguanId);
		var resp = new SingleRankResp();
		List<Player> ranking = HengSaoRanking(key);
		for (int i = 0; i < ranking.Count && i < req.count; i++)
			resp.players.Add(new RankPlayerInfo { playerBaseInfo = BaseInfoOf(ranking[i]), rank = i + 1, val = ranking[i].hengSaoKills[key] });
		return resp;
	}
}

// QunXiong
public sealed partial class GameServer
{
	static QunXiongDaGuanAll QunXiongChapter(Player me, int chapter)
	{
		int used;
		me.qunXiongTries.TryGetValue(chapter, out used);
		var all = new QunXiongDaGuanAll();
		all.info = new QunXiongDaGuanInfo { id = chapter, islocked = me.info.Level < qunXiongChapterLevel[chapter - 1], power = qunXiongPower,
			leaveCount = qunXiongTries - used, totalCount = qunXiongTries, formation = me.formation };
		for (int n = 1; n <= trialStages; n++)
		{
			int star;
			me.qunXiongStars.TryGetValue(chapter * 100 + n, out star);
			all.xiaoguans.Add(new QunXiongXiaoGuanInfo { daguanId = chapter, id = n, unlockLevel = qunXiongChapterLevel[chapter - 1] + (n - 1) * 2,
				star = star, fight = 100 * (chapter * 3 + n), dropItems = { "item_xiaohao_saodangling", "item_tongyongcailiao1" } });
		}
		return all;
	}

	static QunXiongInitPB QunXiongOf(Player me)
	{
		var pb = new QunXiongInitPB();
		for (int c = 1; c <= qunXiongChapterLevel.Length; c++)
			pb.daGuans.Add(QunXiongChapter(me, c));
		return pb;
	}

	static QunXiongDaGuanAll QunXiongStage(Player me, int chapter, int stage, int count)
	{
		QunXiongDaGuanAll all = chapter >= 1 && chapter <= qunXiongChapterLevel.Length ? QunXiongChapter(me, chapter) : null;
		QunXiongXiaoGuanInfo xiaoGuan = all == null ? null : all.xiaoguans.FirstOrDefault(x => x.id == stage);
		if (xiaoGuan == null || all.info.islocked || me.info.Level < xiaoGuan.unlockLevel)
			Reject("XiaoGuanLocked");
		if (all.info.leaveCount < count)
			Reject("NoLeaveCount");
		if (me.info.power < qunXiongPower * count)
			Reject("NoPower");
		return all;
	}

	[Cmd("startQunXiong")]
	LevelInfo StartQunXiong(StartQunXiongReq req)
	{
		Player me = Me;
		QunXiongStage(me, req.daGuanId, req.xiaoGuanId, 1);
		return TrialLevel(me, LevelBehaviour.Mode.PVE, req.wuJiangs, Enemies(1 + req.xiaoGuanId, 200 * req.daGuanId + 50 * req.xiaoGuanId));
	}

	[Cmd("QunXiongBattleEnd")]
	QunXiongBattleEndResp QunXiongBattleEnd(QunXiongEndPB req)
	{
		Player me = Me;
		QunXiongStage(me, req.daguanID, req.xiaoguanID, 1);
		// Three stars when every general sent comes back, two when at least half do.
		int sent = Math.Max(1, req.killItems.Count), star = req.activePlayerCount >= sent ? 3 : req.activePlayerCount * 2 >= sent ? 2 : 1;
		me.fighters = req.killItems.Select(k => k.wuJiang).ToList();
		return QunXiongResult(me, req.daguanID, req.xiaoguanID, req.isWin, req.isWin ? star : 0, 1, req.killItems);
	}

	// Sweeps of a stage won with three stars: each takes a try, its stamina and a sweep token; too few tokens sweep
	// nothing (none swept, the player as it is).
	[Cmd("QunXiongSaoDang")]
	QunXiongBattleEndResp QunXiongSaoDang(QunXiongSaoDangReq req)
	{
		Player me = Me;
		int star;
		me.qunXiongStars.TryGetValue(req.daguanID * 100 + req.xiaoguanID, out star);
		if (star < 3)
			Reject("SaoDangNotAllowed");
		int count = Math.Min(req.count, QunXiongChapter(me, req.daguanID).info.leaveCount);
		QunXiongStage(me, req.daguanID, req.xiaoguanID, Math.Max(1, count));
		PackageItemInfo tokens = me.items.FirstOrDefault(i => i.itemId == "item_xiaohao_saodangling");
		if (tokens == null || tokens.count < count)
			return QunXiongResult(me, req.daguanID, req.xiaoguanID, false, star, 0, new List<KillWuJiangItem>());
		tokens.count -= count;
		me.fighters = me.formation.wuJiangs.ToList();
		return QunXiongResult(me, req.daguanID, req.xiaoguanID, true, star, count, new List<KillWuJiangItem>());
	}

	// A won fight (or count sweeps) of a stage: its stamina, a try, silver, experience and its drops.
	QunXiongBattleEndResp QunXiongResult(Player me, int chapter, int stage, bool win, int star, int count, List<KillWuJiangItem> kills)
	{
		QunXiongXiaoGuanInfo before = QunXiongChapter(me, chapter).xiaoguans.First(x => x.id == stage);
		var end = Fill(new BattleEndResp { isWin = win, star = star, count = count, needPower = qunXiongPower, playerOldLevel = me.info.Level,
			oldPlayerExpRate = (float)me.info.Exp / me.info.NextExp });
		if (win)
		{
			me.info.power -= qunXiongPower * count;
			me.qunXiongTries[chapter] = (me.qunXiongTries.TryGetValue(chapter, out int used) ? used : 0) + count;
			if (star > before.star)
				me.qunXiongStars[chapter * 100 + stage] = star;
			end.moneyAdd = 100 * stage * count;
			end.playerExpAdd = 100 * count;
			me.info.silver += end.moneyAdd;
			AddExp(me, end.playerExpAdd);
			foreach (string item in before.dropItems)
			{
				AddItem(me, item, count);
				end.items.Add(new BattleDropItem { name = item, count = count });
			}
			end.wuJiangs.AddRange(BattleGenerals(me, 0, kills));
		}
		end.playerNewLevel = me.info.Level;
		end.newPlayerExpRate = (float)me.info.Exp / me.info.NextExp;
		QunXiongDaGuanAll all = QunXiongChapter(me, chapter);
		end.leaveCount = all.info.leaveCount;
		var ext = Fill(new BattleEndRespExt { resp = end, playerInfo = me.info, formation = me.formation });
		ext.infos.AddRange(me.wuJiangs);
		ext.packageItems.AddRange(me.items);
		return new QunXiongBattleEndResp { battleEndResp = ext, daGuanInfo = all.info, xiaoGuanInfo = all.xiaoguans.First(x => x.id == stage) };
	}
}

// AlwaysAttack: a run through the stages in order with the generals' wounds carried from fight to fight; starting a
// run takes one of the day's tries (by VIP), a run ends when the last stage is won or every general has fallen, and
// once passed the stages can be swept for a try.
public sealed partial class GameServer
{
	sealed partial class Player
	{
		public readonly AlwaysAttackInfo alwaysAttack = new AlwaysAttackInfo { minWuJiangLevel = 1 };
		public readonly Dictionary<string, AlwaysAttackWuJiang> wounds = new Dictionary<string, AlwaysAttackWuJiang>();
	}

	const int alwaysAttackStages = 5;

	static AlwaysAttackDaGuanItem AlwaysAttackStage(int id)
	{
		var stage = new AlwaysAttackDaGuanItem { id = id, silver = 200 * (id + 1) };
		stage.rewards.Add(new BattleDropItem { name = "item_xiaohao_jingyan_3", count = 1 });
		stage.rewards.Add(new BattleDropItem { name = id % 2 == 0 ? "item_tongyongcailiao1" : "box_1", count = 1 + id / 2 });
		return stage;
	}

	static int AlwaysAttackLeft(Player me)
	{
		return 3 + me.info.VipLevel / 3 - me.alwaysAttack.todayCount;
	}

	static void AlwaysAttackSync(Player me, MainPBRespExt resp)
	{
		me.alwaysAttack.totalCount = alwaysAttackStages;
		resp.alwaysAttackInfo = me.alwaysAttack;
		for (int i = 0; i < alwaysAttackStages; i++)
			resp.alwaysAttackDaGuans.Add(AlwaysAttackStage(i));
		resp.alwaysAttackWuJiangs.AddRange(me.wounds.Values);
	}

	// The stage fight of the run (a new run when none is going): the chosen generals, wounded as they came out of the last fight.
	[Cmd("AlwaysAttackBattle")]
	LevelInfo AlwaysAttackBattle(AlwaysAttackBattleReq req)
	{
		Player me = Me;
		AlwaysAttackInfo run = me.alwaysAttack;
		if (run.status == 0)
		{
			if (AlwaysAttackLeft(me) <= 0)
				Reject("NoLeaveCount");
			run.todayCount++;
			run.status = 1;
			run.currentDaGuan = 0;
			me.wounds.Clear();
		}
		else if (run.status != 1)
			Reject("AlwaysAttackOver");
		run.wuJiangs = req.wuJiangs.Where(w => !me.wounds.ContainsKey(w) || !me.wounds[w].isDead).ToList();
		return TrialLevel(me, LevelBehaviour.Mode.PVE_ALLWAYSATTACK, run.wuJiangs, Enemies(2 + run.currentDaGuan, 250 + 150 * run.currentDaGuan),
			w => me.wounds.ContainsKey(w) ? me.wounds[w].bloodLoss : 0);
	}

	[Cmd("AlwaysAttackBattleEnd")]
	AlwaysAttackBattleEndRespEx AlwaysAttackBattleEnd(AlwaysAttackBattleEndReq req)
	{
		Player me = Me;
		AlwaysAttackInfo run = me.alwaysAttack;
		if (run.status != 1)
			Reject("AlwaysAttackOver");
		var end = new AlwaysAttackBattleEndResp { isWin = req.isWin };
		foreach (var w in req.wuJiangs.Where(w => me.wuJiangs.Any(m => m.name == w.name)))
		{
			AlwaysAttackWuJiang wound;
			if (!me.wounds.TryGetValue(w.name, out wound))
				me.wounds[w.name] = wound = new AlwaysAttackWuJiang { name = w.name };
			wound.isDead = w.isDead;
			wound.bloodLoss += Math.Max(0, w.bloodLoss);
			wound.killNum = req.killItems.Where(k => k.wuJiang == w.name).Sum(k => k.killCount);
			end.wuJiangs.Add(wound);
		}
		if (req.isWin)
		{
			AlwaysAttackDaGuanItem stage = AlwaysAttackStage(run.currentDaGuan);
			end.silver = stage.silver;
			me.info.silver += stage.silver;
			foreach (var drop in stage.rewards)
			{
				AddItem(me, drop.name, drop.count);
				end.rewardItems.Add(drop);
			}
			if (run.currentDaGuan + 1 < alwaysAttackStages)
				run.currentDaGuan++;
			else
				run.passed = end.isGameOver = true;
		}
		else if (me.wuJiangs.Where(w => w.isWuJiang).All(w => me.wounds.ContainsKey(w.name) && me.wounds[w.name].isDead))
			end.isGameOver = true;
		if (end.isGameOver)
		{
			run.status = 2;
			run.wuJiangs.Clear();
			me.wounds.Clear();
		}
		var resp = new AlwaysAttackBattleEndRespEx { resp = end, alwaysAttackInfo = run, playerInfo = me.info, infos = me.wuJiangs.ToList(), packageItems = me.items.ToList() };
		return resp;
	}

	// Sweeps every stage of a passed run at once, for one of the day's tries.
	[Cmd("AlwaysAttackSaoDang")]
	AlwaysAttackSaoDangResp AlwaysAttackSaoDang(AlwaysAttackSaoDangReq req)
	{
		Player me = Me;
		AlwaysAttackInfo run = me.alwaysAttack;
		if (AlwaysAttackLeft(me) <= 0 || run.status != 0 || !run.passed)
			return Rejected<AlwaysAttackSaoDangResp>("SaoDangNotAllowed");
		run.todayCount++;
		var resp = Fill(new AlwaysAttackSaoDangResp { success = true, info = run, playerInfo = me.info });
		for (int i = 0; i < alwaysAttackStages; i++)
		{
			AlwaysAttackDaGuanItem stage = AlwaysAttackStage(i);
			resp.silver += stage.silver;
			foreach (var drop in stage.rewards)
			{
				AddItem(me, drop.name, drop.count);
				BattleDropItem got = resp.rewardItems.FirstOrDefault(r => r.name == drop.name);
				if (got == null)
					resp.rewardItems.Add(got = new BattleDropItem { name = drop.name });
				got.count += drop.count;
			}
		}
		me.info.silver += resp.silver;
		resp.wuJiangs.AddRange(ResultWuJiangs(me, me.formation.wuJiangs));
		resp.infos.AddRange(me.wuJiangs);
		resp.packageItems.AddRange(me.items);
		return resp;
	}

	// Ends the run going (or over) so the next fight starts a new one from the first stage.
	[Cmd("AlwaysAttackRestart")]
	AlwaysAttackRestartResp AlwaysAttackRestart(ServerAccept req)
	{
		Player me = Me;
		AlwaysAttackInfo run = me.alwaysAttack;
		if (AlwaysAttackLeft(me) <= 0 || run.status == 0)
			return Rejected<AlwaysAttackRestartResp>("RestartNotAllowed");
		run.status = 0;
		run.currentDaGuan = 0;
		run.wuJiangs.Clear();
		me.wounds.Clear();
		return new AlwaysAttackRestartResp { success = true, info = run, playerInfo = me.info };
	}
}
