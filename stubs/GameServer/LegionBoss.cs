// Stand-in for the game's server: the legion boss. An officer summons a boss; the members fight it three times a
// day, their damage ranked; whoever deals the last blow earns contribution, and the boss rests an hour.
using System;
using System.Collections.Generic;
using System.Linq;

public sealed partial class GameServer
{
	sealed class BossRec
	{
		public string id;
		public bool active;
		public long life, restUntil;
		public string lastHit = "";
		public readonly Dictionary<string, int> hurts = new Dictionary<string, int>();
	}

	sealed partial class LegionRec
	{
		public readonly Dictionary<string, BossRec> bosses = new Dictionary<string, BossRec>();
	}

	sealed partial class Player
	{
		public readonly Dictionary<string, int> bossFights = new Dictionary<string, int>();
	}

	static readonly string[] bossIds = { "guanyu", "liubei" };
	const int bossFightsPerDay = 3;
	const long bossLife = 3000, bossRest = 3600 * 1000;

	static BossRec Boss(LegionRec legion, string id)
	{
		BossRec boss;
		if (!legion.bosses.TryGetValue(id, out boss))
			legion.bosses[id] = boss = new BossRec { id = id, life = bossLife };
		return boss;
	}

	static int FightsLeft(Player me, string bossId)
	{
		int used;
		me.bossFights.TryGetValue(DateTime.Now.ToString("yyyyMMdd") + bossId, out used);
		return bossFightsPerDay - used;
	}

	LegionBossItem BossItem(LegionRec legion, Player me, string id)
	{
		BossRec boss = Boss(legion, id);
		var item = Fill(new LegionBossItem { bossId = id, level = 1, isActive = boss.active, leaveTime = Math.Max(0, boss.restUntil - Now), totalLife = bossLife,
			leaveLife = boss.life, leaveCount = FightsLeft(me, id), totalCount = bossFightsPerDay, formation = me.formation });
		var ranked = boss.hurts.OrderByDescending(h => h.Value).ToList();
		for (int i = 0; i < ranked.Count; i++)
		{
			Player p = Find(ranked[i].Key);
			if (p != null)
				item.players.Add(new RankPlayerInfo { playerBaseInfo = BaseInfoOf(p), rank = i + 1, val = ranked[i].Value });
		}
		int mine = ranked.FindIndex(h => h.Key == me.info.playerId);
		item.myRank = mine + 1;
		item.myHurt = mine < 0 ? 0 : ranked[mine].Value;
		item.rewards.Add(new RewardItem { itemName = "silver", count = 1000 });
		item.rewards.Add(new RewardItem { itemName = "gold", count = 20 });
		return item;
	}

	[Cmd("InitLegionBoss")]
	LegionBoss InitLegionBoss(ServerAccept req)
	{
		Player me = Me;
		LegionRec legion = LegionOf(me);
		if (legion == null)
			Reject("NotInLegion");
		var resp = Fill(new LegionBoss());
		resp.bosses.AddRange(bossIds.Select(id => BossItem(legion, me, id)));
		resp.rankRewards.Add(new RewardRecord { minRank = 1, maxRank = 1, silver = 5000, gold = 50 });
		resp.rankRewards.Add(new RewardRecord { minRank = 2, maxRank = 10, silver = 2000, gold = 20 });
		return resp;
	}

	[Cmd("ReloadLegionBossItem")]
	LegionBossItem ReloadLegionBoss(ReloadLegionBossItemReq req)
	{
		string duty;
		Player me = Me;
		LegionRec legion = MyLegion(me, req.legionId, out duty);
		if (legion == null || !bossIds.Contains(req.bossId))
			Reject("NotInLegion");
		return BossItem(legion, me, req.bossId);
	}

	// Status 0 summoned, 1 already fighting, 2 still resting, 3 not in the legion, 5 not an officer.
	[Cmd("ActiveLegionBoss")]
	ActiveLegionBossResp ActiveLegionBoss(ActiveLegionBossReq req)
	{
		string duty;
		Player me = Me;
		LegionRec legion = MyLegion(me, req.legionId, out duty);
		if (legion == null || !bossIds.Contains(req.bossId))
			return Fill(new ActiveLegionBossResp { status = 3 });
		BossRec boss = Boss(legion, req.bossId);
		int status = !Officer(duty) ? 5 : boss.active ? 1 : boss.restUntil > Now ? 2 : 0;
		if (status == 0)
		{
			boss.active = true;
			boss.life = bossLife;
			boss.hurts.Clear();
			Log(legion, me.info.nickName + " summoned the legion boss");
		}
		return new ActiveLegionBossResp { status = status, legionBossItem = BossItem(legion, me, req.bossId) };
	}

	// The fight: the chosen generals against the boss with the life it has left.
	[Cmd("StartLegionBoss")]
	LevelInfo StartLegionBoss(StartLegionBossReq req)
	{
		string duty;
		Player me = Me;
		LegionRec legion = MyLegion(me, req.legionId, out duty);
		if (legion == null || !bossIds.Contains(req.bossId) || !Boss(legion, req.bossId).active)
			Reject("LegionBossNotActive");
		if (FightsLeft(me, req.bossId) <= 0)
			Reject("NoCount");
		var info = new LevelInfo { mode = (int)LevelBehaviour.Mode.PVE, randomSeed = req.bossId.Length };
		info.map.roadLength = 10;
		foreach (var w in me.wuJiangs.Where(w => req.wuJiangs.Contains(w.name)))
			info.playerWarrior.Add(Warrior(w.name, true, 1000 * w.level + 500 * w.star));
		info.enemyWarrior.Add(Warrior(req.bossId, true, Boss(legion, req.bossId).life));
		return info;
	}

	// Status 0 damage dealt, 1 the boss killed by this blow, 2 killed by another before, 3 not in the legion.
	[Cmd("LegionBossBattleEnd")]
	LegionBossBattleEndResp LegionBossBattleEnd(LegionBossBattleEndReq req)
	{
		string duty;
		Player me = Me;
		LegionRec legion = MyLegion(me, req.legionId, out duty);
		if (legion == null || !bossIds.Contains(req.bossId))
			return new LegionBossBattleEndResp { status = 3, playerInfo = me.info, lastAttackNickName = "" };
		BossRec boss = Boss(legion, req.bossId);
		if (!boss.active)
			return new LegionBossBattleEndResp { status = 2, playerInfo = me.info, lastAttackNickName = boss.lastHit };
		string day = DateTime.Now.ToString("yyyyMMdd") + req.bossId;
		me.bossFights[day] = bossFightsPerDay - FightsLeft(me, req.bossId) + 1;
		int hurt = (int)Math.Max(0, Math.Min(req.hurt, boss.life));
		int total;
		boss.hurts.TryGetValue(me.info.playerId, out total);
		boss.hurts[me.info.playerId] = total + hurt;
		boss.life -= hurt;
		var resp = new LegionBossBattleEndResp { totalHurt = hurt, silver = hurt / 2, playerInfo = me.info, lastAttackNickName = "" };
		me.info.silver += resp.silver;
		if (boss.life <= 0)
		{
			boss.active = false;
			boss.restUntil = Now + bossRest;
			boss.lastHit = me.info.nickName;
			resp.status = 1;
			resp.jt = 100;
			me.info.jt += resp.jt;
			Log(legion, me.info.nickName + " slew the legion boss");
		}
		return resp;
	}
}
