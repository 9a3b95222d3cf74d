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

	static PlayerWuJiangInfo WuJiangInfo(WuJiangBase wj)
	{
		return new PlayerWuJiangInfo { wuJiangName = wj.name, weaponHandType = wj.weaponHandType, weaponModelName = wj.weapon ?? "",
			weaponAssistName = wj.assistWeapon ?? "", star = wj.star, level = wj.level, breakLevel = wj.breakLevel, fight = Attr(wj, wj.star).fight };
	}

	// A player as a ranked list shows it, with the generals of the given formation and their fight.
	PlayerBaseInfo RankedInfo(Player p, IEnumerable<string> generals)
	{
		PlayerBaseInfo info = BaseInfoOf(p);
		info.wuJiangs.AddRange(p.wuJiangs.Where(w => generals.Contains(w.name)).Select(WuJiangInfo));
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

	// What each VIP level may buy: ladder and WangZhe fights.
	static BuyCount BuyCounts(int vip)
	{
		return new BuyCount { vip = vip, pvpCount = 1 + vip, wangZheCount = 1 + vip };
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

	void CheckPvpFight(Player me)
	{
		if (me.pvpLeave <= 0)
			Reject("pvpleavecountnotenough");
		if (me.pvpNextFight > Now)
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
