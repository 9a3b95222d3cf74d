// Stand-in for the game's server: cross-server PVP (HuangCheng): the player's score and counts, three teams, the
// best of the servers, an opponent drawn from the other server's players and robots, the fights of team against
// team, and the rank rewards.
using System;
using System.Collections.Generic;
using System.Linq;

public sealed partial class GameServer
{
	const int crossCount = 5, crossBuyMoney = 20, crossResetCDMoney = 10, crossRecover = 7200, crossScore = 1000, crossWinScore = 20;

	sealed partial class Player
	{
		public int crossScore = GameServer.crossScore, crossLeave = crossCount, crossBuys;
		public long crossNextFight, crossRecoverAt;
		public List<Formation> crossFormations;
		public Player crossOpp;
		public int crossMine, crossTheirs;
		public LevelInfo crossLevel;
		public readonly List<FightRecord> crossRecords = new List<FightRecord>();
	}

	// Below the full count, a fight comes back every two hours.
	static void CrossRecover(Player me)
	{
		while (me.crossLeave < crossCount && me.crossRecoverAt <= Now)
		{
			me.crossLeave++;
			me.crossRecoverAt += crossRecover * 1000L;
		}
	}

	// A player's three cross-server teams: its formation's first three generals, one to a team, at first; a team
	// without one stays empty until set.
	static List<Formation> CrossFormations(Player p)
	{
		if (p.crossFormations == null)
		{
			List<string> generals = p.formation.wuJiangs.Where(n => !string.IsNullOrEmpty(n)).ToList();
			p.crossFormations = Enumerable.Range(0, 3).Select(i => new Formation { name = (i + 1).ToString(), wuJiangs = generals.Skip(i).Take(1).ToList() }).ToList();
		}
		return p.crossFormations;
	}

	// The teams set in the teams window; a team left empty cannot fight.
	[Cmd("CrossPvpChangeFormation")]
	CrossPvpInfo CrossPvpChangeFormation(WangZheChangeFormationReq req)
	{
		Player me = Me;
		List<Formation> teams = Teams(me, req.formations, "CrossPvpFormation");
		if (teams.Any(f => f.wuJiangs.Count == 0))
			Reject("CrossPvpFormation");
		me.crossFormations = teams;
		return CrossInfo(me);
	}

	// The players and robots of a zone (the other server's when asked), as the request's zone would list them.
	List<Player> RivalsOf(string zone, int count)
	{
		string asked = requestZone;
		requestZone = zone;
		try { return Rivals(count); }
		finally { requestZone = asked; }
	}

	string OtherZone { get { return zoneNames.First(z => z != Zone); } }

	CrossPvpInfo CrossInfo(Player me)
	{
		CrossRecover(me);
		return new CrossPvpInfo { pvpInfo = new CrossPvpPlayerInfo { official = "", officialRank = "", score = me.crossScore }, leaveCount = me.crossLeave,
			totalCount = crossCount, nextFightTime = (int)Math.Max(0, (me.crossNextFight - Now) / 1000), nextRecoverTime = me.crossLeave < crossCount ? (int)((me.crossRecoverAt - Now) / 1000) : 0,
			canBuy = me.crossBuys < BuyCounts(me.info.VipLevel).pvpCount, buyMoney = crossBuyMoney, resetCDMoney = crossResetCDMoney };
	}

	[Cmd("initCrossPvp")]
	InitCrossPvpInfo InitCrossPvp(ServerAccept req)
	{
		Player me = Me;
		var resp = new InitCrossPvpInfo { crossPvpInfo = CrossInfo(me) };
		resp.formations.AddRange(CrossFormations(me));
		// The three best of both servers, shown by their first general.
		IEnumerable<Player> best = RivalsOf(Zone, 3).Concat(RivalsOf(OtherZone, 3)).OrderByDescending(p => p.crossScore).ThenByDescending(p => p.info.Level);
		resp.ranks.AddRange(best.Take(3).Select(p => new CrossRank { headTexture = p.wuJiangs.Select(w => w.name).FirstOrDefault(n => p.formation.wuJiangs.Contains(n)) ?? "" }));
		return resp;
	}

	// An opponent of the other server with three teams, near the player's score; status 1 when no fight is left, 2 during the cooldown.
	[Cmd("selectCrossPvpOpp")]
	SelectCrossPvpOppResp SelectCrossPvpOpp(ServerAccept req)
	{
		Player me = Me;
		var resp = new SelectCrossPvpOppResp { msg = "", playerId = "", nickName = "", headTexture = "" };
		CrossRecover(me);
		if (me.crossLeave <= 0)
			resp.status = 1;
		else if (me.crossNextFight > Now)
			resp.status = 2;
		else
		{
			Player opp = me.crossOpp = RivalsOf(OtherZone, ladderSize).Where(p => CrossFormations(p).All(f => f.wuJiangs.Count > 0)).OrderBy(p => Math.Abs(p.crossScore - me.crossScore)).ThenBy(p => p.info.Level).First();
			resp.playerId = opp.info.playerId;
			resp.zoneNum = Array.IndexOf(zoneNames, OtherZone) + 1;
			resp.nickName = opp.info.nickName;
			resp.headTexture = opp.info.headTexture ?? "";
			resp.formations.AddRange(CrossFormations(opp));
			resp.wuJiangs.AddRange(Rated(opp));
			resp.hideCount = 1;
		}
		return resp;
	}

	// A fight of the player's team against the opponent's team, each at its index.
	LevelInfo CrossLevel(Player me)
	{
		return me.crossLevel = PvpLevel(LevelBehaviour.Mode.PVP, me.crossRecords.Count * 5 + me.crossMine + me.crossTheirs + 1, me,
			CrossFormations(me)[me.crossMine].wuJiangs, me.crossOpp, CrossFormations(me.crossOpp)[me.crossTheirs].wuJiangs);
	}

	// The first fight, of the first teams, against the opponent last sought.
	[Cmd("CrossPvpBattle")]
	BattleResp CrossPvpBattle(ServerAccept req)
	{
		Player me = Me;
		CrossRecover(me);
		if (me.crossOpp == null || me.crossLeave <= 0 || me.crossNextFight > Now)
			Reject("NoCrossPvpFight");
		me.crossMine = me.crossTheirs = 0;
		return new BattleResp { levelInfo = CrossLevel(me) };
	}

	// The loser's next team comes on against the winner's generals still standing, with the health they lost.
	[Cmd("CrossPvpBattleEnd")]
	BattleResp CrossPvpBattleEnd(CrossPvpBattleEndReq req)
	{
		Player me = Me;
		if (me.crossLevel == null || (req.isWin ? me.crossTheirs : me.crossMine) >= 2)
			Reject("NoCrossPvpFight");
		LevelInfo last = me.crossLevel;
		List<CrossPvpBattleWuJiang> standing = req.isWin ? req.myWuJs : req.oppWuJs;
		List<WarriorData> winners = (req.isWin ? last.playerWarrior : last.enemyWarrior).Where(w => standing.Any(s => s.wuJ == w.warriorName)).ToList();
		winners.ForEach(w => w.fightData.hp -= standing.First(s => s.wuJ == w.warriorName).bloodloss);
		if (req.isWin)
			me.crossTheirs++;
		else
			me.crossMine++;
		LevelInfo next = CrossLevel(me);
		List<WarriorData> side = req.isWin ? next.playerWarrior : next.enemyWarrior;
		side.Clear();
		side.AddRange(winners);
		return new BattleResp { myFormationId = me.crossMine, oppFormationId = me.crossTheirs, levelInfo = next };
	}

	// The last fight decides: the winner takes score from the loser; a fight is spent and the cooldown starts.
	[Cmd("CrossPvpAllBattleEnd")]
	CrossPvpBattleEndResp CrossPvpAllBattleEnd(CrossPvpAllBattleEndReq req)
	{
		Player me = Me, opp = me.crossOpp;
		if (me.crossLevel == null)
			Reject("NoCrossPvpFight");
		me.crossLevel = null;
		int change = req.isWin ? crossWinScore : -crossWinScore;
		me.crossScore += change;
		opp.crossScore -= change;
		if (me.crossLeave == crossCount)
			me.crossRecoverAt = Now + crossRecover * 1000L;
		me.crossLeave--;
		me.crossNextFight = Now + pvpCooldown;
		string time = DateTime.Now.ToString("MM-dd HH:mm");
		me.crossRecords.Insert(0, new FightRecord { id = me.crossRecords.Count + 1, time = time, rankChange = change, win = req.isWin, myChanllenge = true,
			oppInfo = BaseInfoOf(opp) });
		opp.crossRecords.Insert(0, new FightRecord { id = opp.crossRecords.Count + 1, time = time, rankChange = -change, win = !req.isWin,
			oppInfo = BaseInfoOf(me) });
		return new CrossPvpBattleEndResp { scoreChange = change };
	}

	[Cmd("CrossPvpBuyCount")]
	CrossPvpBuyResp CrossPvpBuyCount(ServerAccept req)
	{
		Player me = Me;
		var resp = new CrossPvpBuyResp { msg = "", playerInfo = me.info };
		if (me.crossLeave > 0)
			resp.status = 1;
		else if (!CrossInfo(me).canBuy || me.info.gold < crossBuyMoney)
			resp.status = 2;
		else
		{
			me.info.gold -= crossBuyMoney;
			me.crossBuys++;
			me.crossLeave = crossCount;
		}
		resp.crossPvpInfo = CrossInfo(me);
		return resp;
	}

	[Cmd("CrossPvpResetCD")]
	CrossPvpBuyResp CrossPvpResetCD(ServerAccept req)
	{
		Player me = Me;
		var resp = new CrossPvpBuyResp { msg = "", playerInfo = me.info };
		if (me.crossNextFight <= Now)
			resp.status = 1;
		else if (me.info.gold < crossResetCDMoney)
			resp.status = 2;
		else
		{
			me.info.gold -= crossResetCDMoney;
			me.crossNextFight = 0;
		}
		resp.crossPvpInfo = CrossInfo(me);
		return resp;
	}

	[Cmd("CheckCrossPvpReward")]
	CrossPvpRewardResp CheckCrossPvpReward(ServerAccept req)
	{
		var resp = new CrossPvpRewardResp();
		resp.crossPvpRewardItems.AddRange(LadderRewards());
		return resp;
	}

	[Cmd("InitCrossPVPFightRecord")]
	PVPFightRecordResp CrossPvpFightRecord(PVPLadderReq req)
	{
		var resp = new PVPFightRecordResp();
		resp.records.AddRange(Me.crossRecords.Take(req.count));
		return resp;
	}
}
