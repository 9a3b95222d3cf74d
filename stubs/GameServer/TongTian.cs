// Stand-in for the game's server: the TongTian tower. Each floor is guarded by a rival of the zone (real players,
// then robots) fielding its generals; a climb takes one of the day's tries (by VIP), fallen generals on either side
// stay down for the climb, a won floor drops fight souls, and a tower once passed is swept for a try.
using System;
using System.Collections.Generic;
using System.Linq;

public sealed partial class GameServer
{
	sealed partial class Player
	{
		public readonly TongTianInfo tongTian = new TongTianInfo { currentFloor = 1, minWuJiangLevel = 1 };
		public readonly HashSet<string> tongTianFallen = new HashSet<string>();
	}

	const int tongTianFloors = 5;

	static int TongTianLeft(Player me)
	{
		return 1 + me.info.VipLevel / 5 - me.tongTian.todayCount;
	}

	static string FloorSoul(int floor)
	{
		return "fightsoul_" + (1 + floor % 5) + "_" + Math.Min(5, floor);
	}

	// The floors, their guards taken from the zone's rivals (the player left out), their fallen generals marked.
	List<TongTianFloorItem> TongTianFloors(Player me)
	{
		List<Player> guards = Rivals(tongTianFloors + 1).Where(p => p != me).Take(tongTianFloors).ToList();
		var floors = new List<TongTianFloorItem>();
		for (int f = 1; f <= guards.Count; f++)
		{
			Player guard = guards[guards.Count - f];
			var floor = new TongTianFloorItem { floorId = f, guarderName = guard.info.playerId, guarderNickName = guard.info.nickName,
				headTexture = guard.info.headTexture, fight = 300 * f * f, dropItems = { FloorSoul(f) } };
			foreach (WuJiangBase w in guard.wuJiangs.Where(w => guard.formation.wuJiangs.Contains(w.name) && CanField(w.name)))
				floor.wuJiangs.Add(new TongTianGuardWuJiang { wuJiangName = w.name, star = w.star, level = w.level, breakLevel = w.breakLevel,
					isDead = f == me.tongTian.currentFloor && me.tongTianFallen.Contains("floor:" + w.name) });
			floors.Add(floor);
		}
		return floors;
	}

	// A general the battle has its job's actions for (its job's state table names them).
	static bool CanField(string wuJiang)
	{
		return TableValue(TableValue("actor", wuJiang, "job") + "_state", "actionFullName", "idle") != "";
	}

	TongTianInitResp TongTianOf(Player me)
	{
		if (me.tongTian.formation.wuJiangs.Count == 0)
			me.tongTian.formation.wuJiangs.AddRange(me.formation.wuJiangs);
		me.tongTian.totalCount = tongTianFloors;
		var resp = new TongTianInitResp { info = me.tongTian };
		resp.floorItems.AddRange(TongTianFloors(me));
		return resp;
	}

	// The floor's fight: the player's living generals against the floor guard's living ones, a floor harder each step up.
	[Cmd("TongTianBattle")]
	LevelInfo TongTianBattle(TongTianBattleReq req)
	{
		Player me = Me;
		TongTianInfo climb = me.tongTian;
		if (!climb.isStarted)
		{
			if (TongTianLeft(me) <= 0)
				Reject("NoLeaveCount");
			climb.todayCount++;
			climb.isStarted = true;
			climb.isGameOver = false;
			climb.currentFloor = 1;
			climb.wuJiangs.Clear();
			me.tongTianFallen.Clear();
		}
		else if (climb.isGameOver)
			Reject("TongTianOver");
		climb.formation.wuJiangs.Clear();
		climb.formation.wuJiangs.AddRange(req.wuJiangs.Where(w => !climb.isDead(w)));
		TongTianFloorItem floor = TongTianFloors(me).First(f => f.floorId == climb.currentFloor);
		long hp = 300 * climb.currentFloor * climb.currentFloor;
		var enemies = floor.wuJiangs.Where(w => !w.isDead).Select(w => Warrior(w.wuJiangName, true, hp));
		return TrialLevel(me, LevelBehaviour.Mode.PVP_TONGTIAN, climb.formation.wuJiangs, enemies);
	}

	[Cmd("TongTianBattleEnd")]
	TongTianBattleEndRespEx TongTianBattleEnd(TongTianBattleEndReq req)
	{
		Player me = Me;
		TongTianInfo climb = me.tongTian;
		if (!climb.isStarted || climb.isGameOver)
			Reject("TongTianOver");
		foreach (var w in req.wuJiangs.Where(w => w.isDead && !climb.isDead(w.name)))
			climb.wuJiangs.Add(new TongTianWuJiangItem { name = w.name, isDead = true });
		foreach (var e in req.enemies.Where(e => e.isDead))
			me.tongTianFallen.Add("floor:" + e.name);
		var end = new TongTianBattleEndResp { isWin = req.isWin };
		if (req.isWin)
		{
			string soul = FloorSoul(climb.currentFloor);
			end.rewardItems.Add(new BattleDropItem { name = soul, count = 1 });
			AddFightSoul(me, soul);
			me.tongTianFallen.Clear();
			if (climb.currentFloor < tongTianFloors)
				climb.currentFloor++;
			else
				climb.passed = end.isGameOver = true;
		}
		else if (me.wuJiangs.Where(w => w.isWuJiang).All(w => climb.isDead(w.name)))
			end.isGameOver = true;
		climb.isGameOver = end.isGameOver;
		climb.formation.wuJiangs.RemoveAll(w => climb.isDead(w));
		var resp = new TongTianBattleEndRespEx { resp = end, playerInfo = me.info, info = climb, floors = TongTianFloors(me) };
		resp.fightSoulItems.AddRange(me.fightSouls);
		return resp;
	}

	static void AddFightSoul(Player me, string soul)
	{
		string[] parts = soul.Split('_');
		me.fightSouls.Add(new FightSoulItem { id = me.fightSouls.Count + 1, type = int.Parse(parts[1]), star = int.Parse(parts[2]), level = 1, count = 1 });
	}

	[Cmd("TongTianSaoDang")]
	TongTianSaoDangResp TongTianSaoDang(TongTianSaoDangReq req)
	{
		Player me = Me;
		TongTianInfo climb = me.tongTian;
		if (TongTianLeft(me) <= 0 || !climb.passed || climb.isStarted)
			return Rejected<TongTianSaoDangResp>("SaoDangNotAllowed");
		climb.todayCount++;
		var resp = new TongTianSaoDangResp { success = true, info = climb, playerInfo = me.info };
		for (int f = 1; f <= tongTianFloors; f++)
		{
			resp.rewardItems.Add(new BattleDropItem { name = FloorSoul(f), count = 1 });
			AddFightSoul(me, FloorSoul(f));
		}
		resp.fightSoulItems.AddRange(me.fightSouls);
		return resp;
	}

	// Ends the climb going (or over): the next fight starts a new one from the first floor.
	[Cmd("ResetTongTian")]
	TongTianResetResp ResetTongTian(ServerAccept req)
	{
		Player me = Me;
		TongTianInfo climb = me.tongTian;
		if (TongTianLeft(me) <= 0 || !climb.isStarted)
			return Rejected<TongTianResetResp>("ResetNotAllowed");
		climb.isStarted = climb.isGameOver = false;
		climb.currentFloor = 1;
		climb.wuJiangs.Clear();
		climb.formation.wuJiangs.Clear();
		climb.formation.wuJiangs.AddRange(me.formation.wuJiangs);
		me.tongTianFallen.Clear();
		return new TongTianResetResp { success = true, info = climb, playerInfo = me.info };
	}
}
