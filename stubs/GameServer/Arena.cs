// Stand-in for the game's server: the PVP ladder (each zone's ranking of its players and robots, daily fights
// with a cooldown, bought fights, the defence formation, fight records) and the WangZhe arena.
using System;
using System.Collections.Generic;
using System.Linq;
using ProtoTest;

public sealed partial class GameServer
{
	const int ladderSize = 20, pvpCount = 3, pvpBuyMoney = 20, pvpResetCDMoney = 10, pvpCooldown = 10 * 60 * 1000;

	readonly Dictionary<string, List<Player>> ladders = new Dictionary<string, List<Player>>();

	sealed partial class Player
	{
		public int pvpLeave = pvpCount, pvpBuys, pvpBest;
		public long pvpNextFight;
		public readonly List<string> pvpFormation = new List<string>();
		public readonly List<FightRecord> pvpRecords = new List<FightRecord>();
	}

	// The zone's ladder: its players above its robots, each newcomer below the players already on it.
	List<Player> Ladder(Player me)
	{
		List<Player> ladder;
		if (!ladders.TryGetValue(Zone, out ladder))
			ladders[Zone] = ladder = Rivals(ladderSize).Where(p => p != me).ToList();
		if (!ladder.Contains(me))
		{
			int firstRobot = ladder.FindIndex(p => p.robot);
			ladder.Insert(firstRobot < 0 ? ladder.Count : firstRobot, me);
			me.pvpBest = ladder.IndexOf(me) + 1;
		}
		return ladder;
	}

	// The generals a player defends the ladder with (none until set); a robot defends with its formation.
	static List<string> Defence(Player p)
	{
		return p.robot ? p.formation.wuJiangs : p.pvpFormation;
	}

	static PlayerWuJiangInfo WuJiangInfo(Player p, WuJiangBase wj)
	{
		return new PlayerWuJiangInfo { wuJiangName = wj.name, weaponHandType = wj.weaponHandType, weaponModelName = wj.weapon ?? "",
			weaponAssistName = wj.assistWeapon ?? "", star = wj.star, level = wj.level, breakLevel = wj.breakLevel, fight = ShownFight(p, wj.name, Attr(wj, wj.star).fight) };
	}

	// A player as a ranked list shows it, with the generals of the given formation and their fight.
	PlayerBaseInfo RankedInfo(Player p, IEnumerable<string> generals)
	{
		PlayerBaseInfo info = BaseInfoOf(p);
		info.wuJiangs.AddRange(p.wuJiangs.Where(w => generals.Contains(w.name)).Select(w => WuJiangInfo(p, w)));
		info.fight = info.wuJiangs.Sum(w => w.fight);
		return info;
	}

	PVPInfo PvpInfo(Player me)
	{
		var info = new PVPInfo { rank = Ladder(me).IndexOf(me) + 1, leaveCount = me.pvpLeave, totalCount = pvpCount, buyCount = me.pvpBuys,
			buyMoney = pvpBuyMoney, nextFightTime = Math.Max(0, me.pvpNextFight - Now), resetCDMoney = pvpResetCDMoney };
		info.formation.wuJiangs.AddRange(Defence(me));
		return info;
	}

	[Cmd("GetPVPInfo")]
	PVPInfo GetPvpInfo(PVPReq req)
	{
		return PvpInfo(Me);
	}

	[Cmd("InitPVPLadder")]
	PVPLadderResp InitLadder(PVPLadderReq req)
	{
		var resp = new PVPLadderResp();
		resp.first20.AddRange(Ladder(Me).Take(req.count).Select((p, i) => new RankPlayerInfo { playerBaseInfo = BaseInfoOf(p), rank = i + 1 }));
		return resp;
	}

	// The players just above (the nearest below for the top ones), with their defence.
	[Cmd("CheckOpponent")]
	PVPOppResp CheckOpponent(PVPOppReq req)
	{
		Player me = Me;
		List<Player> ladder = Ladder(me);
		int mine = ladder.IndexOf(me), first = Math.Max(0, Math.Min(mine - req.count, ladder.Count - 1 - req.count));
		var resp = new PVPOppResp();
		for (int i = first; i < ladder.Count && resp.opponents.Count < req.count; i++)
			if (i != mine)
				resp.opponents.Add(new RankPlayerInfo { playerBaseInfo = RankedInfo(ladder[i], Defence(ladder[i])), rank = i + 1 });
		return resp;
	}

	[Cmd("PVPChangeFormation")]
	Formation PvpChangeFormation(ChangeFormationReq req)
	{
		Player me = Me;
		if (req.wuJiangs.Count(n => !string.IsNullOrEmpty(n)) == 0 || req.wuJiangs.Any(n => !string.IsNullOrEmpty(n) && !me.wuJiangs.Any(w => w.name == n && w.isWuJiang)))
			Reject("NoWuJiang");
		me.pvpFormation.Clear();
		me.pvpFormation.AddRange(req.wuJiangs.Where(n => !string.IsNullOrEmpty(n)));
		return PvpInfo(me).formation;
	}

	[Cmd("BuyPvpCount")]
	BuyPvpCountResp BuyPvpCount(BuyPvpCountReq req)
	{
		Player me = Me;
		if (me.pvpLeave > 0 || me.pvpBuys >= BuyCounts(me.info.VipLevel).pvpCount || me.info.gold < pvpBuyMoney)
			return Rejected<BuyPvpCountResp>("NoCount");
		me.info.gold -= pvpBuyMoney;
		me.pvpBuys++;
		me.pvpLeave = pvpCount;
		return new BuyPvpCountResp { success = true, info = PvpInfo(me), playerInfo = me.info };
	}

	[Cmd("PVPResetCD")]
	PVPResetCDResp PvpResetCD(ServerAccept req)
	{
		Player me = Me;
		if (me.pvpNextFight <= Now || me.info.gold < pvpResetCDMoney)
			return Rejected<PVPResetCDResp>("NoCD");
		me.info.gold -= pvpResetCDMoney;
		me.pvpNextFight = 0;
		return new PVPResetCDResp { success = true, info = PvpInfo(me), playerInfo = me.info };
	}

	// The ladder's daily rewards by rank.
	static IEnumerable<RewardRecord> LadderRewards()
	{
		int[][] tiers = { new[] { 1, 1, 500 }, new[] { 2, 2, 400 }, new[] { 3, 3, 300 }, new[] { 4, 10, 200 }, new[] { 11, 50, 100 } };
		return tiers.Select(t => new RewardRecord { minRank = t[0], maxRank = t[1], gold = t[2] / 10, silver = t[2] * 100 });
	}

	// What each VIP level may buy: ladder and WangZhe fights, book tech researches, a stage's and a biography stage's tries.
	static BuyCount BuyCounts(int vip)
	{
		return new BuyCount { vip = vip, pvpCount = 1 + vip, wangZheCount = 1 + vip, bookTechCount = bookTechCount, pveGuanQiaCount = 1 + vip,
			liezhuanGuanQiaCount = 1 + vip };
	}

	Player Opponent(string id)
	{
		Player opp = Rival(id);
		if (opp == null)
			Reject("NoPlayer");
		return opp;
	}

	// Units of a fight: the named generals of a player, their health growing with level and star.
	static IEnumerable<WarriorData> Warriors(Player p, IEnumerable<string> generals)
	{
		return p.wuJiangs.Where(w => generals.Contains(w.name)).Select(w => Warrior(w.name, true, 1000 * w.level + 500 * w.star));
	}

	static LevelInfo PvpLevel(LevelBehaviour.Mode mode, int seed, Player me, IEnumerable<string> mine, Player opp, IEnumerable<string> theirs)
	{
		var info = new LevelInfo { mode = (int)mode, randomSeed = seed };
		info.map.roadLength = 10;
		info.playerWarrior.AddRange(Warriors(me, mine));
		info.enemyWarrior.AddRange(Warriors(opp, theirs));
		return info;
	}

	// The client counts a cooldown down by whole seconds of its own clock, so it may let a fight go up to a second before
	// the cooldown's end.
	static bool CoolingDown(long nextFight)
	{
		return nextFight - Now > 1000;
	}

	void CheckPvpFight(Player me)
	{
		if (me.pvpLeave <= 0)
			Reject("pvpleavecountnotenough");
		if (CoolingDown(me.pvpNextFight))
			Reject("PVPCD");
	}

	// A ladder fight: the sent generals against the opponent's defence.
	[Cmd("PVPBattle")]
	LevelInfo PvpBattle(StartPVPReq req)
	{
		Player me = Me;
		CheckPvpFight(me);
		Player opp = Opponent(req.oppId);
		return PvpLevel(LevelBehaviour.Mode.PVP, me.pvpRecords.Count + 1, me, req.wuJiangs, opp, Defence(opp));
	}

	// A won fight against a player ranked above swaps the two (and revenges its defences lost to that opponent); a new best rank brings a mail with gold.
	[Cmd("PVPBattleEnd")]
	PVPBattleEndResp PvpBattleEnd(PVPBattleEndReq req)
	{
		Player me = Me;
		CheckPvpFight(me);
		Player opp = Opponent(req.opponentId);
		List<Player> ladder = Ladder(me);
		int oldRank = ladder.IndexOf(me) + 1, oppRank = ladder.IndexOf(opp) + 1;
		me.pvpLeave--;
		me.pvpNextFight = Now + pvpCooldown;
		var resp = new PVPBattleEndResp { oldRank = oldRank, newRank = oldRank };
		if (req.isWin && oppRank > 0 && oppRank < oldRank)
		{
			ladder[oppRank - 1] = me;
			ladder[oldRank - 1] = opp;
			resp.newRank = oppRank;
		}
		if (resp.newRank < me.pvpBest)
		{
			resp.rewardGold = 5 * (me.pvpBest - resp.newRank);
			me.pvpBest = resp.newRank;
			resp.rankMail = Fill(new PlayerMailDetail { id = me.mails.Max(m => m.id) + 1, mailType = (int)EmailType.Reward, isPersonal = true,
				status = PlayerMailDetail.Status_New, title = "Arena", abs = "Arena", content = "Best rank " + resp.newRank, sender = "GM" });
			resp.rankMail.attachements.Add(new Attachement { ItemId = "item_gold", ItemNum = resp.rewardGold });
			me.mails.Add(resp.rankMail);
		}
		if (req.isWin)
			foreach (FightRecord lost in me.pvpRecords.Where(r => !r.myChanllenge && !r.win && r.oppInfo.playerID == opp.info.playerId))
				lost.revenged = true;
		string time = DateTime.Now.ToString("MM-dd HH:mm");
		me.pvpRecords.Insert(0, new FightRecord { id = me.pvpRecords.Count + 1, time = time, rankChange = oldRank - resp.newRank, win = req.isWin,
			myChanllenge = true, oppInfo = BaseInfoOf(opp), hurtRecords = { req.hurtRecord } });
		opp.pvpRecords.Insert(0, new FightRecord { id = opp.pvpRecords.Count + 1, time = time, rankChange = oldRank - resp.newRank, win = !req.isWin,
			oppInfo = BaseInfoOf(me), hurtRecords = { req.hurtRecord } });
		var end = Fill(new BattleEndResp { isWin = req.isWin, playerOldLevel = me.info.Level, playerNewLevel = me.info.Level });
		resp.battleEnd = Fill(new BattleEndRespExt { resp = end, playerInfo = me.info, formation = me.formation });
		resp.pvpInfo = PvpInfo(me);
		return resp;
	}

	[Cmd("InitPVPFightRecord")]
	PVPFightRecordResp PvpFightRecord(PVPLadderReq req)
	{
		var resp = new PVPFightRecordResp();
		resp.records.AddRange(Me.pvpRecords.Take(req.count));
		return resp;
	}

	// A ranked player's generals: the ladder's defence, or the main formation for the other lists.
	[Cmd("RankPlayerDetail")]
	RankPlayerDetailResp RankPlayerDetail(RankPlayerDetailReq req)
	{
		Player p = Opponent(req.playerId);
		var resp = new RankPlayerDetailResp { armyName = "" };
		resp.wuJiangs.AddRange(RankedInfo(p, req.rankType == RankType.PVP ? Defence(p) : p.formation.wuJiangs).wuJiangs);
		return resp;
	}
}

public sealed partial class GameServer
{
	const int wangZheCount = 3, wangZheBuyMoney = 20, wangZheResetCDMoney = 10;

	// The cooldown after a WangZhe fight, in milliseconds; a test may shorten it.
	public long WangZheCooldown = 10 * 60 * 1000;

	readonly Dictionary<string, List<Player>> wangZheLadders = new Dictionary<string, List<Player>>();

	sealed partial class Player
	{
		public int wzLeave = wangZheCount, wzBuys;
		public long wzNextFight;
		public List<Formation> wzFormations;
		public readonly List<FightRecord> wzRecords = new List<FightRecord>();
	}

	// The zone's WangZhe ranking: its robots at first; a player enters it by beating someone on it.
	List<Player> WangZheLadder()
	{
		List<Player> ladder;
		if (!wangZheLadders.TryGetValue(Zone, out ladder))
			wangZheLadders[Zone] = ladder = Rivals(ladderSize).Where(p => p.robot).ToList();
		return ladder;
	}

	int WangZheRankOf(Player p)
	{
		return WangZheLadder().IndexOf(p) + 1;
	}

	// A player's three teams, named 1 to 3: empty until set; a robot fields one of its generals in each.
	static List<Formation> WangZheFormations(Player p)
	{
		if (p.wzFormations == null)
		{
			p.wzFormations = new List<Formation>();
			for (int i = 0; i < 3; i++)
			{
				var f = new Formation { name = (i + 1).ToString() };
				if (p.robot)
					f.wuJiangs.Add(p.formation.wuJiangs[i]);
				p.wzFormations.Add(f);
			}
		}
		return p.wzFormations;
	}

	// Three teams of the player's own generals, none in two of them, in the order of their names.
	static List<Formation> Teams(Player me, List<Formation> formations, string refusal)
	{
		var names = formations.SelectMany(f => f.wuJiangs).Where(n => !string.IsNullOrEmpty(n)).ToList();
		if (formations.Count != 3 || names.Distinct().Count() != names.Count || names.Any(n => !me.wuJiangs.Any(w => w.name == n && w.isWuJiang)))
			Reject(refusal);
		return formations.OrderBy(f => f.name).Select(f => new Formation { name = f.name, wuJiangs = f.wuJiangs.Where(n => !string.IsNullOrEmpty(n)).ToList() }).ToList();
	}

	static void SetWangZheFormations(Player me, List<Formation> formations)
	{
		me.wzFormations = Teams(me, formations, "WangZheFormation");
	}

	static List<WuJiangBase> Rated(Player p)
	{
		foreach (WuJiangBase wj in p.wuJiangs)
			wj.fight = Attr(wj, wj.star).fight;
		return p.wuJiangs;
	}

	WangZheInfo WangZheInfoOf(Player me)
	{
		return new WangZheInfo { leaveCount = me.wzLeave, totalCount = wangZheCount, rank = WangZheRankOf(me), buyCount = me.wzBuys, buyMoney = wangZheBuyMoney,
			nextFightTime = Math.Max(0, me.wzNextFight - Now), resetCDMoney = wangZheResetCDMoney };
	}

	WangZhePB WangZhePb(Player me)
	{
		var pb = new WangZhePB { info = WangZheInfoOf(me) };
		pb.formations.AddRange(WangZheFormations(me));
		pb.records.AddRange(LadderRewards());
		return pb;
	}

	WangZheOpp WangZheOppOf(Player p)
	{
		var opp = new WangZheOpp { playerId = p.info.playerId, nickName = p.info.nickName, rank = WangZheRankOf(p), level = p.info.Level,
			headTexture = p.info.headTexture ?? "", vipLevel = p.info.VipLevel, armyName = "" };
		opp.formations.AddRange(WangZheFormations(p));
		opp.wuJiangs.AddRange(Rated(p));
		return opp;
	}

	[Cmd("LoadWangZheRank")]
	WangZheRank LoadWangZheRank(ServerAccept req)
	{
		return new WangZheRank { rank = WangZheRankOf(Me) };
	}

	[Cmd("WangZheChangeFormation")]
	WangZheChangeFormationResp WangZheChangeFormation(WangZheChangeFormationReq req)
	{
		SetWangZheFormations(Me, req.formations);
		return new WangZheChangeFormationResp { success = true };
	}

	// Three opponents: the players just above, or the lowest ranked while unranked.
	[Cmd("SelectWangZheOpp")]
	SelectWangZheOppResp SelectWangZheOpp(WangZheSelectOppReq req)
	{
		Player me = Me;
		if (req.changeFormation)
			SetWangZheFormations(me, req.formations);
		List<Player> ladder = WangZheLadder();
		int mine = WangZheRankOf(me) - 1, first = Math.Max(0, (mine < 0 ? ladder.Count : mine) - 3);
		var resp = new SelectWangZheOppResp();
		resp.opps.AddRange(ladder.Skip(first).Where(p => p != me).Take(3).Select(WangZheOppOf));
		return resp;
	}

	void CheckWangZheFight(Player me)
	{
		if (me.wzLeave <= 0)
			Reject("wangzheleavecountnotenough");
		if (CoolingDown(me.wzNextFight))
			Reject("WangZheCD");
	}

	// The three fights: each of the player's teams against the opponent's team of the same name.
	[Cmd("WangZheBattle")]
	WangZheBattleResp WangZheBattle(WangZheBattleReq req)
	{
		Player me = Me;
		CheckWangZheFight(me);
		if (req.changeFormation)
			SetWangZheFormations(me, req.formations);
		Player opp = Opponent(req.oppId);
		List<Formation> mine = WangZheFormations(me).OrderBy(f => f.name).ToList(), theirs = WangZheFormations(opp).OrderBy(f => f.name).ToList();
		if (mine.Any(f => f.wuJiangs.Count == 0))
			Reject("unBatlleEnough");
		var resp = new WangZheBattleResp { levelInfos = new List<LevelInfo>() };
		for (int i = 0; i < 3; i++)
			resp.levelInfos.Add(PvpLevel(LevelBehaviour.Mode.PVP, me.wzRecords.Count * 3 + i + 1, me, mine[i].wuJiangs, opp, theirs[i].wuJiangs));
		return resp;
	}

	// Two fights won take the opponent's place: a swap, or for the unranked a place pushing the rest down.
	[Cmd("WangZheBattleEnd")]
	WangZheBattleEndResp WangZheBattleEnd(WangZheBattleEndReq req)
	{
		Player me = Me;
		CheckWangZheFight(me);
		Player opp = Opponent(req.oppId);
		List<Player> ladder = WangZheLadder();
		int oldRank = WangZheRankOf(me), oppRank = WangZheRankOf(opp);
		bool win = req.winCount > req.loseCount;
		me.wzLeave--;
		me.wzNextFight = Now + WangZheCooldown;
		if (win && oppRank > 0 && (oldRank == 0 || oppRank < oldRank))
		{
			if (oldRank == 0)
				ladder.Insert(oppRank - 1, me);
			else
			{
				ladder[oppRank - 1] = me;
				ladder[oldRank - 1] = opp;
			}
			foreach (FightRecord lost in me.wzRecords.Where(r => !r.myChanllenge && !r.win && r.oppInfo.playerID == opp.info.playerId))
				lost.revenged = true;
		}
		int change = oldRank == 0 ? 0 : oldRank - WangZheRankOf(me);
		string time = DateTime.Now.ToString("MM-dd HH:mm");
		me.wzRecords.Insert(0, new FightRecord { id = me.wzRecords.Count + 1, time = time, rankChange = change, win = win, myChanllenge = true,
			oppInfo = BaseInfoOf(opp), hurtRecords = req.hurtRecords });
		opp.wzRecords.Insert(0, new FightRecord { id = opp.wzRecords.Count + 1, time = time, rankChange = WangZheRankOf(opp) - oppRank, win = !win,
			oppInfo = BaseInfoOf(me), hurtRecords = req.hurtRecords });
		return new WangZheBattleEndResp { isWin = win, wangZheInfo = WangZheInfoOf(me) };
	}

	[Cmd("BuyWangZheCount")]
	BuyWangZheResp BuyWangZheCount(ServerAccept req)
	{
		Player me = Me;
		if (me.wzLeave > 0 || me.wzBuys >= BuyCounts(me.info.VipLevel).wangZheCount || me.info.gold < wangZheBuyMoney)
			return Rejected<BuyWangZheResp>("NoCount");
		me.info.gold -= wangZheBuyMoney;
		me.wzBuys++;
		me.wzLeave = wangZheCount;
		return new BuyWangZheResp { success = true, wangZheInfo = WangZheInfoOf(me), playerInfo = me.info };
	}

	[Cmd("WangZheResetCD")]
	WangZheResetCDResp WangZheResetCD(ServerAccept req)
	{
		Player me = Me;
		if (me.wzNextFight <= Now || me.info.gold < wangZheResetCDMoney)
			return Rejected<WangZheResetCDResp>("NoCD");
		me.info.gold -= wangZheResetCDMoney;
		me.wzNextFight = 0;
		return new WangZheResetCDResp { success = true, wangZheInfo = WangZheInfoOf(me), playerInfo = me.info };
	}

	[Cmd("WangZheRankPlayerDetail")]
	WangZheRankPlayerInfo WangZheRankPlayerDetail(RankPlayerDetailReq req)
	{
		Player p = Opponent(req.playerId);
		var info = new WangZheRankPlayerInfo { playerId = p.info.playerId, nickName = p.info.nickName, rank = WangZheRankOf(p),
			headTexture = p.info.headTexture ?? "", level = p.info.Level };
		info.formations.AddRange(WangZheFormations(p));
		info.wuJiangs.AddRange(Rated(p));
		info.val = info.formations.SelectMany(f => f.wuJiangs).Sum(n => p.wuJiangs.Where(w => w.name == n).Sum(w => w.fight));
		return info;
	}

	[Cmd("InitWangZheFightRecord")]
	PVPFightRecordResp WangZheFightRecord(PVPLadderReq req)
	{
		var resp = new PVPFightRecordResp();
		resp.records.AddRange(Me.wzRecords.Take(req.count));
		return resp;
	}
}
