// Stand-in for the game's server: the campaign (chapters of five stages, stage id = chapter * 100 + n),
// battle results and sweeps.
using System;
using System.Linq;

public sealed partial class GameServer
{
	const int chapters = 3, stagesPerChapter = 5, stagePower = 6;

	static bool StageExists(int chapter, int stage)
	{
		return chapter >= 1 && chapter <= chapters && stage / 100 == chapter && stage % 100 >= 1 && stage % 100 <= stagesPerChapter;
	}

	// The first stage not passed yet (the last one when all are).
	static int CurrentStage(Player me)
	{
		for (int c = 1; c <= chapters; c++)
			for (int n = 1; n <= stagesPerChapter; n++)
				if (!me.stars.ContainsKey(c * 100 + n))
					return c * 100 + n;
		return chapters * 100 + stagesPerChapter;
	}

	static bool Unlocked(Player me, int stage)
	{
		return stage <= CurrentStage(me);
	}

	static XiaoGuan Stage(Player me, int stage)
	{
		int star;
		me.stars.TryGetValue(stage, out star);
		return Fill(new XiaoGuan { daguanID = stage / 100, id = stage, locked = !Unlocked(me, stage), pass = star > 0, star = star,
			leaveCount = 10, totalCount = 10, power = stagePower, silver = 100 * (stage % 100), exp = 20 * (stage / 100), level = stage / 100 });
	}

	static DaGuanDetail Chapter(Player me, int chapter)
	{
		var detail = Fill(new DaGuanDetail());
		for (int n = 1; n <= stagesPerChapter; n++)
			detail.xiaoGuans.Add(Stage(me, chapter * 100 + n));
		detail.info = Fill(new DaGuanInfo { id = chapter, locked = detail.xiaoGuans[0].locked, pass = detail.xiaoGuans.All(x => x.pass),
			star = detail.xiaoGuans.Sum(x => x.star) });
		return detail;
	}

	static DaGuanIndex ChapterIndex(Player me, int chapter)
	{
		DaGuanInfo info = Chapter(me, chapter).info;
		return Fill(new DaGuanIndex { id = chapter, locked = info.locked, pass = info.pass });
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
		if (!StageExists(req.daguanID, req.xiaoguanID) || !Unlocked(me, req.xiaoguanID))
			Reject("XiaoGuanLocked");
		if (me.info.power < stagePower)
			Reject("NoPower");
		return Fight(me, req.xiaoguanID, req.isWin, req.isWin ? Math.Max(1, Math.Min(3, req.activePlayerCount)) : 0, 1);
	}

	[Cmd("PVESaoDang")]
	PVEBattleResp Sweep(PVESaoDangReq req)
	{
		Player me = Me;
		int star = 0;
		if (!StageExists(req.daguanID, req.xiaoguanID) || !me.stars.TryGetValue(req.xiaoguanID, out star) || star < 3)
			Reject("SaoDangNotAllowed");
		if (req.count < 1 || me.info.power < stagePower * req.count)
			Reject("NoPower");
		return Fight(me, req.xiaoguanID, true, star, req.count);
	}

	PVEBattleResp Fight(Player me, int stage, bool win, int star, int count)
	{
		XiaoGuan before = Stage(me, stage);
		var end = Fill(new BattleEndResp { isWin = win, playerOldLevel = me.info.Level, oldPlayerExpRate = (float)me.info.Exp / me.info.NextExp,
			needPower = stagePower, leaveCount = before.leaveCount, count = count, star = star });
		if (win)
		{
			me.info.power -= stagePower * count;
			Done(me, "completeguanka", count);
			me.info.silver += before.silver * count;
			AddExp(me, before.exp * count);
			end.playerExpAdd = before.exp * count;
			end.moneyAdd = before.silver * count;
			if (star > before.star)
				me.stars[stage] = star;
			foreach (var name in me.formation.wuJiangs.Where(n => !string.IsNullOrEmpty(n)))
				end.wuJiangs.Add(Fill(new BattleEndWuJiang { name = name, oldLevel = 1, newLevel = 1, expAdd = before.exp * count }));
		}
		end.playerNewLevel = me.info.Level;
		end.newPlayerExpRate = (float)me.info.Exp / me.info.NextExp;

		var ext = Fill(new BattleEndRespExt { resp = end, playerInfo = me.info, formation = me.formation });
		ext.infos.AddRange(me.wuJiangs);
		ext.packageItems.AddRange(me.items);
		int current = CurrentStage(me);
		var resp = new PVEBattleResp { battleEndResp = ext, currentDaGuan = Chapter(me, stage / 100).info, currentXiaoGuan = Stage(me, stage),
			currentDaGuanIndex = current / 100, currentXiaoGuanIndex = current };
		if (current != stage && current / 100 == stage / 100)
			resp.nextXiaoGuan = Stage(me, current);
		if (current / 100 != stage / 100 && !before.pass && win)
			resp.newDaGuan = Chapter(me, current / 100);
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

	// The battle of a stage: the generals the player sends against one enemy more than the stage's number (at most five).
	[Cmd("PVEBattle")]
	LevelInfo StartBattle(StartPVEPB req)
	{
		Player me = Me;
		if (!StageExists(req.daguanID, req.xiaoguanID) || !Unlocked(me, req.xiaoguanID))
			Reject("XiaoGuanLocked");
		if (me.info.power < stagePower)
			Reject("NoPower");
		var info = new LevelInfo { mode = (int)LevelBehaviour.Mode.PVE, randomSeed = req.xiaoguanID };
		info.map.roadLength = 10;
		foreach (var w in me.wuJiangs.Where(w => req.wuJiangs.Contains(w.name)))
			info.playerWarrior.Add(Warrior(w.name, true, 1000 * w.level + 500 * w.star));
		for (int i = 0; i <= Math.Min(4, req.xiaoguanID % 100); i++)
			info.enemyWarrior.Add(Warrior("guanyu", false, 200 * req.daguanID + 50 * (req.xiaoguanID % 100)));
		return info;
	}
}
