// Stand-in for the game's server: the legion war. An officer registers the legion; it is matched at once against
// another registered legion of the zone, or else a robot legion made of the zone's robots. Members make teams and
// send them to the three lanes (preparing); once a team stands in a lane the fight is open: each team attacks an
// enemy team of its lane, and the winner's score and kills grow.
using System;
using System.Collections.Generic;
using System.Linq;

public sealed partial class GameServer
{
	sealed class WarTeam
	{
		public int pos;
		public string name, owner;
		public readonly List<LegionWarTeamWuJiang> wuJiangs = new List<LegionWarTeamWuJiang>();

		public bool AllDead { get { return wuJiangs.All(w => w.isDead); } }
	}

	sealed partial class LegionRec
	{
		public bool warRegistered;
		public int warScore, warWins;
		public LegionRec enemy;
		public readonly List<WarTeam> warTeams = new List<WarTeam>();
		public readonly Dictionary<string, int> warKills = new Dictionary<string, int>();
		public readonly List<LegionWarFightRecord> warRecords = new List<LegionWarFightRecord>();
	}

	const int warTeamSize = 5;

	// A team's generals as the war shows them, always five (the empty places count as dead).
	static WarTeam NewTeam(Player owner, int pos, string name, IEnumerable<string> generals)
	{
		var team = new WarTeam { pos = pos, name = name, owner = owner.info.playerId };
		foreach (WuJiangBase w in generals.Select(n => owner.wuJiangs.FirstOrDefault(x => x.name == n)).Where(w => w != null).Take(warTeamSize))
			team.wuJiangs.Add(new LegionWarTeamWuJiang { name = w.name, fight = 100 * w.level + 50 * w.star, star = w.star, breakLevel = w.breakLevel, level = w.level,
				life = 1000 * w.level + 500 * w.star, totalLife = 1000 * w.level + 500 * w.star });
		while (team.wuJiangs.Count < warTeamSize)
			team.wuJiangs.Add(new LegionWarTeamWuJiang { name = "", isDead = true, totalLife = 1 });
		return team;
	}

	// The enemy: another registered legion of the zone without one, else three of the zone's robots, one team a lane
	// (all five of the robot's generals, as the war's screens show five places).
	LegionRec Enemy(LegionRec legion)
	{
		if (legion.enemy != null)
			return legion.enemy;
		legion.enemy = Legions.FirstOrDefault(l => l != legion && l.warRegistered && l.enemy == null && l.warTeams.Any(t => t.pos > 0));
		if (legion.enemy != null)
		{
			legion.enemy.enemy = legion;
			return legion.enemy;
		}
		List<Player> robots = Rivals(ZonePlayers.Count() + 3).Where(p => p.robot).Take(3).ToList();
		var robotLegion = new LegionRec { zone = Zone, id = -legion.id, name = robots[0].info.nickName + "'s legion", flag = "ui_skill_sunjian0", warRegistered = true, enemy = legion };
		for (int i = 0; i < robots.Count; i++)
		{
			robotLegion.members.Add(robots[i].info.playerId);
			robotLegion.warTeams.Add(NewTeam(robots[i], i + 1, "team1", robots[i].wuJiangs.Select(w => w.name)));
		}
		return legion.enemy = robotLegion;
	}

	static int WarStep(LegionRec legion)
	{
		return !legion.warRegistered ? LegionWarStep.Register : legion.warTeams.Any(t => t.pos > 0) ? LegionWarStep.Fight : LegionWarStep.Prepare;
	}

	static LegionWarLegionDetail WarDetail(LegionRec l)
	{
		var detail = new LegionWarLegionDetail { zone = l.zone, legionName = l.name, level = l.level, icon = l.flag, score = l.warScore };
		for (int pos = 1; pos <= 3; pos++)
		{
			List<WarTeam> lane = l.warTeams.Where(t => t.pos == pos).ToList();
			detail.posDetails.Add(new LegionWarPosDetail { pos = pos, totalAttackCount = lane.Count, totalDefenseCount = lane.Count, leaveAttackCount = lane.Count(t => !t.AllDead),
				leaveDefenseCount = lane.Count(t => !t.AllDead), aliveAttackWuJiangCount = lane.Sum(t => t.wuJiangs.Count(w => !w.isDead)), aliveDefenseWuJiangCount = lane.Sum(t => t.wuJiangs.Count(w => !w.isDead)) });
		}
		return detail;
	}

	LegionWarAllFormation AllFormation(LegionRec legion, Player me)
	{
		var all = Fill(new LegionWarAllFormation());
		foreach (WarTeam t in legion.warTeams.Where(t => t.owner == me.info.playerId))
		{
			var f = new LegionWarFormation { pos = t.pos, formation = Fill(new Formation { name = t.name }) };
			f.formation.wuJiangs.AddRange(t.wuJiangs.Where(w => w.name != "").Select(w => w.name));
			all.myformations.Add(f);
		}
		if (all.myformations.Count == 0)
			all.myformations.Add(new LegionWarFormation { pos = -1, formation = Fill(new Formation { name = "" }) });
		foreach (WarTeam t in legion.warTeams.Where(t => t.pos > 0))
		{
			var m = new LegionWarMemberFormation { nickName = Rival(t.owner).info.nickName, pos = t.pos };
			m.wuJiangs.AddRange(t.wuJiangs.Where(w => w.name != "").Select(w => new LegionWarWuJiangBase { name = w.name, star = w.star, breakLevel = w.breakLevel, level = w.level }));
			all.memberFormations.Add(m);
		}
		return all;
	}

	LegionRec WarLegion(Player me, int legionId)
	{
		string duty;
		LegionRec legion = MyLegion(me, legionId, out duty);
		if (legion == null)
			Reject("NotInLegion");
		return legion;
	}

	[Cmd("InitLegionWar")]
	InitLegionWarResp InitLegionWar(LegionWarReq req)
	{
		Player me = Me;
		LegionRec legion = WarLegion(me, req.legionId);
		int step = WarStep(legion);
		LegionRec enemy = legion.warRegistered ? Enemy(legion) : null;
		var resp = new InitLegionWarResp { allFormation = AllFormation(legion, me), myLegionDetail = WarDetail(legion), enemyLegionDetail = enemy == null ? null : WarDetail(enemy),
			step = step, registered = legion.warRegistered, winCount = legion.warWins, matched = enemy != null,
			canFight = step == LegionWarStep.Fight && legion.warTeams.Any(t => t.pos > 0 && !t.AllDead) && enemy.warTeams.Any(t => !t.AllDead) };
		var schedule = Fill(new LegionWarScheduleResp { leaveTime = (long)(DateTime.Today.AddDays(1) - DateTime.Now).TotalMilliseconds });
		string today = DateTime.Today.ToString("yyyy-MM-dd");
		schedule.schedules.Add(new LegionWarSchedule { round = 1, step = step, startTimeStr = today, zone = enemy == null ? "" : enemy.zone, legionName = enemy == null ? "" : enemy.name });
		for (int s = LegionWarStep.Register; s <= LegionWarStep.Fight; s++)
			schedule.stepTimes.Add(new LegionWarStepTime { step = s, startTimeStr = today });
		resp.schedule = schedule;
		return resp;
	}

	// Status 0 registered, 1 not an officer, 3 registered before.
	[Cmd("LegionWarRegister")]
	LegionWarRegisterResp LegionWarRegister(LegionWarReq req)
	{
		string duty;
		LegionRec legion = MyLegion(Me, req.legionId, out duty);
		if (legion == null || !Officer(duty))
			return new LegionWarRegisterResp { status = LegionWarRegisterStatus.NoAuthority };
		if (legion.warRegistered)
			return new LegionWarRegisterResp { status = LegionWarRegisterStatus.Registered };
		legion.warRegistered = true;
		Log(legion, "The legion registered for the legion war");
		return new LegionWarRegisterResp { status = LegionWarRegisterStatus.Success };
	}

	// The player's teams are replaced by the sent ones (a lane 1 to 3, or 0 for none), while the legion prepares.
	[Cmd("LegionWarChangeFormation")]
	LegionWarChangeFormationResp LegionWarChangeFormation(LegionWarChangeFormationReq req)
	{
		Player me = Me;
		LegionRec legion = WarLegion(me, req.legionId);
		if (legion.warRegistered && legion.warTeams.Any(t => t.pos > 0) && legion.warTeams.Where(t => t.owner == me.info.playerId).Any(t => t.pos > 0))
			return new LegionWarChangeFormationResp { status = LegionWarChangeFormationStatus.WrongDate, allFormation = AllFormation(legion, me), myLegionDetail = WarDetail(legion) };
		legion.warTeams.RemoveAll(t => t.owner == me.info.playerId);
		int n = 0;
		foreach (LegionWarFormation f in req.formations.Where(f => f.pos >= 0 && f.formation != null && f.formation.wuJiangs.Any(w => !string.IsNullOrEmpty(w))))
			legion.warTeams.Add(NewTeam(me, Math.Min(3, f.pos), "team" + ++n, f.formation.wuJiangs));
		return new LegionWarChangeFormationResp { status = LegionWarChangeFormationStatus.Success, allFormation = AllFormation(legion, me), myLegionDetail = WarDetail(legion) };
	}

	LegionWarTeam TeamOf(WarTeam t)
	{
		Player owner = Rival(t.owner);
		var team = new LegionWarTeam { pos = t.pos, formationName = t.name, playerId = t.owner, nickName = owner.info.nickName, headTexture = owner.info.headTexture,
			attackPlayerId = "", attackNickName = "", showWuJiang = true };
		team.wuJiangs.AddRange(t.wuJiangs);
		return team;
	}

	LegionWarAllTeam AllTeam(LegionRec legion, Player me)
	{
		var all = Fill(new LegionWarAllTeam());
		all.myTeams.AddRange(legion.warTeams.Where(t => t.pos > 0 && t.owner == me.info.playerId).Select(TeamOf));
		if (legion.enemy != null)
			all.enemyTeams.AddRange(legion.enemy.warTeams.Where(t => t.pos > 0).Select(TeamOf));
		return all;
	}

	[Cmd("LegionWarGetBattleTeam")]
	LegionWarAllTeam LegionWarGetBattleTeam(LegionWarReq req)
	{
		Player me = Me;
		LegionRec legion = WarLegion(me, req.legionId);
		if (legion.warRegistered)
			Enemy(legion);
		return AllTeam(legion, me);
	}

	[Cmd("RefreshLegionDetail")]
	RefreshLegionDetailResp RefreshLegionDetail(LegionWarReq req)
	{
		Player me = Me;
		LegionRec legion = WarLegion(me, req.legionId);
		if (!legion.warRegistered)
			return new RefreshLegionDetailResp();
		return new RefreshLegionDetailResp { myLegionDetail = WarDetail(legion), enemyLegionDetail = WarDetail(Enemy(legion)), allTeam = AllTeam(legion, me) };
	}

	// The fight of one of the player's teams against an enemy team of the same lane.
	[Cmd("StartLegionWar")]
	StartLegionWarResp StartLegionWar(StartLegionWarReq req)
	{
		Player me = Me;
		LegionRec legion = WarLegion(me, req.legionId);
		if (WarStep(legion) != LegionWarStep.Fight)
			return new StartLegionWarResp { status = StartLegionWarStatus.WrongDate };
		WarTeam mine = legion.warTeams.FirstOrDefault(t => t.owner == me.info.playerId && t.name == req.myFormationName && t.pos > 0);
		WarTeam enemy = Enemy(legion).warTeams.FirstOrDefault(t => t.owner == req.enemyPlayerId && t.name == req.enemyFormationName);
		if (mine == null || enemy == null)
			return new StartLegionWarResp { status = StartLegionWarStatus.NoMatchLegion, allTeam = AllTeam(legion, me) };
		if (mine.AllDead || enemy.AllDead)
			return new StartLegionWarResp { status = StartLegionWarStatus.AllDead, allTeam = AllTeam(legion, me) };
		var info = new LevelInfo { mode = (int)LevelBehaviour.Mode.PVP, randomSeed = enemy.pos };
		info.map.roadLength = 10;
		foreach (var w in mine.wuJiangs.Where(w => !w.isDead))
			info.playerWarrior.Add(Warrior(w.name, true, w.life));
		foreach (var w in enemy.wuJiangs.Where(w => !w.isDead))
			info.enemyWarrior.Add(Warrior(w.name, true, w.life));
		return new StartLegionWarResp { status = StartLegionWarStatus.Success, levelInfo = info, allTeam = AllTeam(legion, me) };
	}

	// Wounds and deaths of both teams as the fight left them.
	static void Wound(WarTeam team, List<LegionWarBattleWuJiang> result)
	{
		foreach (LegionWarTeamWuJiang w in team.wuJiangs.Where(w => !w.isDead))
		{
			LegionWarBattleWuJiang r = result.FirstOrDefault(x => x.name == w.name);
			if (r == null)
				continue;
			w.isDead = r.isDead;
			w.life = r.isDead ? 0 : Math.Max(1, w.life - r.bloodLoss);
		}
	}

	static LegionWarFightPlayer FightPlayer(Player p, WarTeam team)
	{
		var fp = new LegionWarFightPlayer { nickName = p.info.nickName, level = p.info.Level, headTexture = p.info.headTexture };
		fp.wuJiangs.AddRange(team.wuJiangs.Select(w => new LegionWarTeamWuJiang { name = w.name, fight = w.fight, star = w.star, breakLevel = w.breakLevel, level = w.level,
			isDead = w.isDead, life = w.life, totalLife = w.totalLife }));
		return fp;
	}

	[Cmd("LegionWarBattleEnd")]
	LegionWarBattleEndResp LegionWarBattleEnd(LegionWarBattleEndReq req)
	{
		Player me = Me;
		StartLegionWarReq start = req.startReq;
		LegionRec legion = WarLegion(me, start.legionId);
		if (WarStep(legion) != LegionWarStep.Fight)
			return new LegionWarBattleEndResp { status = LegionWarBattleEndStatus.WrongDate };
		WarTeam mine = legion.warTeams.FirstOrDefault(t => t.owner == me.info.playerId && t.name == start.myFormationName);
		WarTeam enemy = Enemy(legion).warTeams.FirstOrDefault(t => t.owner == start.enemyPlayerId && t.name == start.enemyFormationName);
		if (mine == null || enemy == null)
			return new LegionWarBattleEndResp { status = LegionWarBattleEndStatus.NoMatchLegion };
		if (mine.AllDead || enemy.AllDead)
			return new LegionWarBattleEndResp { status = LegionWarBattleEndStatus.AlreadyDead };
		Wound(mine, req.wuJiangs);
		Wound(enemy, req.enemies);
		if (req.isWin)
			foreach (LegionWarTeamWuJiang w in enemy.wuJiangs)
				w.isDead = true;
		else
			foreach (LegionWarTeamWuJiang w in mine.wuJiangs)
				w.isDead = true;
		(req.isWin ? legion : legion.enemy).warScore += 10;
		int kills;
		legion.warKills.TryGetValue(me.info.playerId, out kills);
		legion.warKills[me.info.playerId] = kills + (req.isWin ? 1 : 0);
		if (!legion.enemy.warTeams.Any(t => t.pos > 0 && !t.AllDead))
			legion.warWins++;
		legion.warRecords.Insert(0, new LegionWarFightRecord { isWin = req.isWin, player = FightPlayer(me, mine), enemy = FightPlayer(Rival(enemy.owner), enemy) });
		var resp = new LegionWarBattleEndResp { status = LegionWarBattleEndStatus.Success, isWin = req.isWin };
		resp.wuJiangs.AddRange(mine.wuJiangs);
		resp.enemies.AddRange(enemy.wuJiangs);
		return resp;
	}

	[Cmd("LegionWarRank")]
	LegionWarRankResp LegionWarRank(LegionWarChangeFormationReq req)
	{
		LoggedIn();
		var resp = Fill(new LegionWarRankResp());
		List<LegionRec> ranked = Legions.Where(l => l.warRegistered).OrderByDescending(l => l.warWins).ThenByDescending(l => l.warScore).ToList();
		for (int i = 0; i < ranked.Count; i++)
			resp.items.Add(new LegionWarRankItem { zone = ranked[i].zone, legionId = ranked[i].id, legionName = ranked[i].name, icon = ranked[i].flag, winCount = ranked[i].warWins, rank = i + 1 });
		return resp;
	}

	[Cmd("LegionWarFightRecord")]
	LegionWarFightRecordResp LegionWarFightRecord(LegionWarReq req)
	{
		LegionRec legion = WarLegion(Me, req.legionId);
		var resp = Fill(new LegionWarFightRecordResp());
		resp.records.AddRange(legion.warRecords);
		return resp;
	}

	// Each fighter of both sides: kills, generals alive, and the silver the war is to bring (by kills).
	[Cmd("LegionWarReward")]
	LegionWarRewardResp LegionWarReward(LegionWarReq req)
	{
		LegionRec legion = WarLegion(Me, req.legionId);
		var resp = Fill(new LegionWarRewardResp());
		foreach (LegionRec side in new[] { legion, legion.enemy }.Where(l => l != null))
			foreach (string id in side.warTeams.Where(t => t.pos > 0).Select(t => t.owner).Distinct())
			{
				Player p = Rival(id);
				int kills;
				side.warKills.TryGetValue(id, out kills);
				resp.items.Add(new LegionWarRewardItem { isOurTeam = side == legion, playerId = id, nickName = p.info.nickName, headTexture = p.info.headTexture, killCount = kills,
					aliveCount = side.warTeams.Where(t => t.owner == id).Sum(t => t.wuJiangs.Count(w => !w.isDead)), expectedRewards = 1000 + 500 * kills });
			}
		return resp;
	}
}
