// Stand-in for the game's server: the campaign (chapters of ten stages, stage ids 1..10 within a chapter; the
// player's stars are kept by chapter * 100 + stage), battle results, sweeps with sweep tokens, bought tries, the
// chapters' star chests, the pass rewards and the drop guide.
using System;
using System.Collections.Generic;
using System.Linq;

public sealed partial class GameServer
{
	const int chapters = 3, stagesPerChapter = 10, stagePower = 6, stageTries = 5, stageBuyGold = 20, sweepTokenPrice = 1;
	const string sweepToken = "item_xiaohao_saodangling";
	// The pass rewards, by the number of stages passed before them (CurrentLevelId), and what each gives.
	static readonly int[] passLevels = { 3, 9 };
	static readonly RewardItem[] passGifts = { new RewardItem { itemName = "gold", count = 50 }, new RewardItem { itemName = "silver", count = 5000 } };

	sealed partial class Player
	{
		public readonly Dictionary<int, int> stageFights = new Dictionary<int, int>();
		public readonly Dictionary<int, int> stageBuys = new Dictionary<int, int>();
		public readonly HashSet<int> chests = new HashSet<int>();
		public int passTaken;
		public List<string> fighters = new List<string>();
	}

	static bool StageExists(int chapter, int stage)
	{
		return chapter >= 1 && chapter <= chapters && stage >= 1 && stage <= stagesPerChapter;
	}

	// The first stage not passed yet as chapter * 100 + stage (the last one when all are).
	static int CurrentStage(Player me)
	{
		for (int c = 1; c <= chapters; c++)
			for (int n = 1; n <= stagesPerChapter; n++)
				if (!me.stars.ContainsKey(c * 100 + n))
					return c * 100 + n;
		return chapters * 100 + stagesPerChapter;
	}

	static int Passed(Player me)
	{
		int current = CurrentStage(me);
		return (current / 100 - 1) * stagesPerChapter + current % 100 - 1;
	}

	static int Count<TKey>(Dictionary<TKey, int> counts, TKey key)
	{
		int n;
		counts.TryGetValue(key, out n);
		return n;
	}

	// Odd stages drop Zhang Fei's soul stones, even ones Sun Jian's.
	static string StageDrop(int stage)
	{
		return stage % 2 == 1 ? "soul_wujiang_zhangfei" : "soul_wujiang_sunjian";
	}

	static XiaoGuan Stage(Player me, int chapter, int stage)
	{
		int key = chapter * 100 + stage, star = Count(me.stars, key);
		var x = Fill(new XiaoGuan { daguanID = chapter, id = stage, locked = key > CurrentStage(me), pass = star > 0, star = star,
			leaveCount = stageTries - Count(me.stageFights, key), totalCount = stageTries, power = stagePower, silver = 100 * stage, exp = 20 * chapter,
			level = chapter, gold = stageBuyGold, buyCount = Count(me.stageBuys, key) });
		x.dropItems.Add(StageDrop(stage));
		return x;
	}

	static DaGuanDetail Chapter(Player me, int chapter)
	{
		var detail = Fill(new DaGuanDetail());
		for (int n = 1; n <= stagesPerChapter; n++)
			detail.xiaoGuans.Add(Stage(me, chapter, n));
		detail.info = Fill(new DaGuanInfo { id = chapter, locked = detail.xiaoGuans[0].locked, pass = detail.xiaoGuans.All(x => x.pass),
			star = detail.xiaoGuans.Sum(x => x.star) });
		// The chests at 10, 20 and 30 stars: 0 not reached, 1 to open, 2 opened.
		for (int star = 10; star <= 30; star += 10)
			detail.info.boxStatusList.Add(me.chests.Contains(chapter * 100 + star) ? 2 : detail.info.star >= star ? 1 : 0);
		detail.info.boxStatus = detail.info.boxStatusList.FirstOrDefault(s => s != 2, 2);
		return detail;
	}

	static DaGuanIndex ChapterIndex(Player me, int chapter)
	{
		DaGuanInfo info = Chapter(me, chapter).info;
		return Fill(new DaGuanIndex { id = chapter, locked = info.locked, pass = info.pass, boxStatus = info.boxStatus, boxStatusList = info.boxStatusList });
	}

	// The campaign's part of the main sync: chests and pass rewards, tries to buy by VIP level, sweep token price.
	static void CampaignSync(Player me, MainPBRespExt resp)
	{
		for (int c = 1; c <= chapters; c++)
			for (int star = 10; star <= 30; star += 10)
				resp.sysInfo.daGuanRewards.Add(new DaGuanReward { id = c, star = star, rewardItems = ChestGifts(c, star) });
		for (int i = 0; i < passLevels.Length; i++)
			resp.sysInfo.passRewards.Add(new PassReward { levelId = passLevels[i], isSpecial = true, rewardItems = new List<RewardItem> { passGifts[i] } });
		resp.nextPassRewardLevelId = me.passTaken < passLevels.Length ? passLevels[me.passTaken] : int.MaxValue;
		resp.sysInfo.saodanglingPrice = sweepTokenPrice;
		resp.sysInfo.saodanglingMaxBuyCount = 50;
	}

	static List<RewardItem> ChestGifts(int chapter, int star)
	{
		return new List<RewardItem> { new RewardItem { itemName = "silver", count = 100 * star * chapter }, new RewardItem { itemName = sweepToken, count = star / 10 } };
	}

	// Gold and silver go to the player, soul stones to an owned general, the rest to the bag.
	static void Give(Player me, RewardItem reward)
	{
		WuJiangBase wj = me.wuJiangs.FirstOrDefault(w => "soul_" + w.name == reward.itemName);
		if (reward.itemName == "gold")
			me.info.gold += reward.count;
		else if (reward.itemName == "silver")
			me.info.silver += reward.count;
		else if (wj != null)
			wj.soulCount += reward.count;
		else
		{
			PackageItemInfo item = me.items.FirstOrDefault(i => i.itemId == reward.itemName);
			if (item == null)
				me.items.Add(item = new PackageItemInfo { itemId = reward.itemName, itemType = 1, price = 1 });
			item.count += reward.count;
		}
	}

	[Cmd("LoadPVEDaGuanDetail")]
	DaGuanDetail LoadChapter(DaGuanDetailReq req)
	{
		Player me = Me;
		int chapter = req.daguanID == 0 ? CurrentStage(me) / 100 : req.daguanID;
		if (chapter < 1 || chapter > chapters)
			Reject("NoDaGuan");
		return Chapter(me, chapter);
	}

	[Cmd("PVEBattleEnd")]
	PVEBattleResp BattleEnd(PVEBattleEndReq req)
	{
		Player me = Me;
		XiaoGuan stage = StageExists(req.daguanID, req.xiaoguanID) ? Stage(me, req.daguanID, req.xiaoguanID) : null;
		if (stage == null || stage.locked)
			Reject("XiaoGuanLocked");
		if (me.info.power < stagePower || stage.leaveCount <= 0)
			Reject("NoPower");
		// Three stars when every general sent comes back, one less for each one lost.
		int star = req.isWin ? Math.Max(1, 3 - me.fighters.Count + req.activePlayerCount) : 0;
		return Fight(me, stage, req.isWin, star, 1, req.killItems);
	}

	[Cmd("PVESaoDang")]
	PVEBattleResp Sweep(PVESaoDangReq req)
	{
		Player me = Me;
		XiaoGuan stage = StageExists(req.daguanID, req.xiaoguanID) ? Stage(me, req.daguanID, req.xiaoguanID) : null;
		PackageItemInfo tokens = me.items.FirstOrDefault(i => i.itemId == sweepToken);
		if (stage == null || stage.star < 3)
			Reject("SaoDangNotAllowed");
		if (req.count < 1 || req.count > stage.leaveCount || tokens == null || tokens.count < req.count || me.info.power < stagePower * req.count)
			Reject("NoPower");
		tokens.count -= req.count;
		me.fighters = me.formation.wuJiangs.Where(n => !string.IsNullOrEmpty(n)).ToList();
		return Fight(me, stage, true, stage.star, req.count, new List<KillWuJiangItem>());
	}

	PVEBattleResp Fight(Player me, XiaoGuan before, bool win, int star, int count, List<KillWuJiangItem> kills)
	{
		int key = before.daguanID * 100 + before.id;
		if (win)
		{
			me.stageFights[key] = Count(me.stageFights, key) + count;
			Done(me, "completeguanka", count);
			if (star > before.star)
				me.stars[key] = star;
		}
		var ext = BattleResult(me, win, star, count, stagePower, before.silver, before.exp, StageDrop(before.id), before.leaveCount, kills);
		int current = CurrentStage(me);
		var resp = new PVEBattleResp { battleEndResp = ext, currentDaGuan = Chapter(me, before.daguanID).info, currentXiaoGuan = Stage(me, before.daguanID, before.id),
			currentDaGuanIndex = current / 100, currentXiaoGuanIndex = current % 100 };
		if (current != key && current / 100 == before.daguanID)
			resp.nextXiaoGuan = Stage(me, current / 100, current % 100);
		if (current / 100 != before.daguanID && !before.pass && win)
			resp.newDaGuan = Chapter(me, current / 100);
		return resp;
	}

	// A won fight (or count sweeps) costs stamina and gives silver, exp to the player and the generals, one of the
	// drop each time and the kills of each general (their details with the fight of their new level); a lost one
	// changes nothing.
	BattleEndRespExt BattleResult(Player me, bool win, int star, int count, int power, int silver, int exp, string drop, int leaveCount,
		List<KillWuJiangItem> kills)
	{
		var end = Fill(new BattleEndResp { isWin = win, playerOldLevel = me.info.Level, oldPlayerExpRate = (float)me.info.Exp / me.info.NextExp,
			needPower = power, leaveCount = leaveCount - (win ? count : 0), count = count, star = star });
		if (win)
		{
			me.info.power -= power * count;
			me.info.silver += silver * count;
			AddExp(me, exp * count);
			end.playerExpAdd = exp * count;
			end.moneyAdd = silver * count;
			Give(me, new RewardItem { itemName = drop, count = count });
			end.items.Add(new BattleDropItem { name = drop, count = count });
			end.wuJiangs.AddRange(BattleGenerals(me, exp * count, kills));
		}
		end.playerNewLevel = me.info.Level;
		end.newPlayerExpRate = (float)me.info.Exp / me.info.NextExp;
		var ext = Fill(new BattleEndRespExt { resp = end, playerInfo = me.info, formation = me.formation });
		if (win)
			ext.wuJiangDetails.AddRange(me.wuJiangs.Where(w => me.fighters.Contains(w.name)).Select(w => Detail(me, w)));
		ext.infos.AddRange(me.wuJiangs);
		ext.packageItems.AddRange(me.items);
		return ext;
	}

	// The generals that fought: each gains the exp (levelling up as with potions) and its kills of the battle.
	List<BattleEndWuJiang> BattleGenerals(Player me, int exp, List<KillWuJiangItem> kills)
	{
		var list = new List<BattleEndWuJiang>();
		foreach (WuJiangBase wj in me.wuJiangs.Where(w => me.fighters.Contains(w.name)))
		{
			var w = new BattleEndWuJiang { name = wj.name, oldLevel = wj.level, expAdd = exp, star = wj.star, breakLevel = wj.breakLevel, killLevel = wj.killLevel,
				addNum = kills.Where(k => k.wuJiang == wj.name).Sum(k => k.killCount) };
			w.oldExpRate = (float)Count(me.wuJiangExp, wj.name) / NextLevelExp(wj.level);
			GeneralExp(me, wj, exp);
			w.newLevel = wj.level;
			w.newExpRate = (float)Count(me.wuJiangExp, wj.name) / NextLevelExp(wj.level);
			wj.killNum += w.addNum;
			w.killNum = wj.killNum;
			list.Add(w);
		}
		return list;
	}

	// A general's exp, levelling it up as the exp potions do.
	static void GeneralExp(Player me, WuJiangBase wj, int exp)
	{
		int had = Count(me.wuJiangExp, wj.name) + exp;
		while (had >= NextLevelExp(wj.level) && wj.level < maxWuJiangLevel)
			had -= NextLevelExp(wj.level++);
		me.wuJiangExp[wj.name] = had;
	}

	[Cmd("BuyPVECount")]
	BuyPVECountResp BuyTries(BuyPVECountReq req)
	{
		Player me = Me;
		int key = req.daguanID * 100 + req.xiaoguanID;
		if (!StageExists(req.daguanID, req.xiaoguanID) || Count(me.stageBuys, key) >= 1 + me.info.VipLevel || me.info.gold < stageBuyGold)
			return Rejected<BuyPVECountResp>("BuyCountFail");
		me.info.gold -= stageBuyGold;
		me.stageBuys[key] = Count(me.stageBuys, key) + 1;
		me.stageFights.Remove(key);
		return new BuyPVECountResp { daguanID = req.daguanID, xiaoguanID = req.xiaoguanID, success = true, xiaoGuan = Stage(me, req.daguanID, req.xiaoguanID), playerInfo = me.info };
	}

	[Cmd("GetDaguanReward")]
	GetDaguanRewardResp ChapterChest(GetDaguanRewardReq req)
	{
		Player me = Me;
		if (req.daguanID < 1 || req.daguanID > chapters || req.star % 10 != 0 || Chapter(me, req.daguanID).info.star < req.star
			|| !me.chests.Add(req.daguanID * 100 + req.star))
			return Rejected<GetDaguanRewardResp>("NoDaGuanReward");
		ChestGifts(req.daguanID, req.star).ForEach(r => Give(me, r));
		var resp = new GetDaguanRewardResp { success = true, daguan = Chapter(me, req.daguanID).info, playerInfo = me.info };
		resp.packageItems.AddRange(me.items);
		resp.infos.AddRange(me.wuJiangs);
		return resp;
	}

	[Cmd("GetPassReward")]
	GetPassRewardResp PassReward(GetPassRewardReq req)
	{
		Player me = Me;
		if (me.passTaken >= passLevels.Length || req.levelId != passLevels[me.passTaken] || Passed(me) <= req.levelId)
			return Rejected<GetPassRewardResp>("NoPassReward");
		Give(me, passGifts[me.passTaken++]);
		var resp = new GetPassRewardResp { success = true, playerInfo = me.info,
			nextPassRewardLevelId = me.passTaken < passLevels.Length ? passLevels[me.passTaken] : int.MaxValue };
		resp.packageItems.AddRange(me.items);
		resp.infos.AddRange(me.wuJiangs);
		return resp;
	}

	// Where an item drops: the stages that drop it, with the player's state there (EDropStatusType: 0 locked,
	// 2 open below three stars, 3 to sweep, 4 no tries left).
	[Cmd("DropGuide")]
	DropGuideResp DropGuide(DropGuideReq req)
	{
		Player me = Me;
		var resp = Fill(new DropGuideResp { itemName = req.itemName ?? "" });
		for (int c = 1; c <= chapters; c++)
			foreach (XiaoGuan x in Chapter(me, c).xiaoGuans.Where(x => x.dropItems.Contains(req.itemName)))
			{
				int status = x.locked ? 0 : x.leaveCount <= 0 ? 4 : x.star >= 3 ? 3 : 2;
				var source = new DropSourceItem { dropSource = new DropTableItem { itemName = req.itemName, type = (int)EDropType.pve, id1 = c.ToString(),
					id2 = x.id.ToString(), status = status } };
				source.dropItems.AddRange(x.dropItems);
				resp.dropSourceItems.Add(source);
			}
		return resp;
	}
}

public sealed partial class GameServer
{
	// A unit of the battle: its health grows with the general's level and star, or with the stage for the enemy.
	static WarriorData Warrior(string name, bool isWuJiang, long hp)
	{
		var w = new WarriorData { warriorName = name, isWujiang = isWuJiang, ayl = 0.5f, ayn = 3f, ayo = 30f, ayp = 1.5f };
		w.fightData.hp = hp;
		w.fightData.reqHit = 100;
		w.fightData.reqNoCrit = 850;
		return w;
	}

	// The generals the player sends (remembered for the battle's end) against enemies of the given strength.
	static LevelInfo Battle(Player me, List<string> sent, int mode, int seed, int enemies, long enemyHp)
	{
		var info = new LevelInfo { mode = mode, randomSeed = seed };
		info.map.roadLength = 10;
		me.fighters = me.wuJiangs.Where(w => sent.Contains(w.name)).Select(w => w.name).ToList();
		foreach (var w in me.wuJiangs.Where(w => sent.Contains(w.name)))
			info.playerWarrior.Add(Warrior(w.name, true, 1000 * w.level + 500 * w.star));
		for (int i = 0; i < enemies; i++)
			info.enemyWarrior.Add(Warrior("guanyu", false, enemyHp));
		return info;
	}

	// The battle of a stage: two enemies, one more every fourth stage, stronger further on.
	[Cmd("PVEBattle")]
	LevelInfo StartBattle(StartPVEPB req)
	{
		Player me = Me;
		if (!StageExists(req.daguanID, req.xiaoguanID) || req.daguanID * 100 + req.xiaoguanID > CurrentStage(me))
			Reject("XiaoGuanLocked");
		if (me.info.power < stagePower)
			Reject("NoPower");
		return Battle(me, req.wuJiangs, (int)LevelBehaviour.Mode.PVE, req.xiaoguanID, 2 + (req.xiaoguanID - 1) / 4, 150 * req.daguanID + 25 * req.xiaoguanID);
	}
}
