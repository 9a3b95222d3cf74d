// Stand-in for the game's server: the biographies (LieZhuan), three stages for each general the player owns, each
// opening when the one before is passed; fought as the campaign's stages are, swept with sweep tokens once they have
// three stars, and their tries bought back with gold.
using System;
using System.Collections.Generic;
using System.Linq;

public sealed partial class GameServer
{
	const int lieZhuanStages = 3, lieZhuanTries = 3, lieZhuanPower = 12, lieZhuanBuyGold = 30, lieZhuanBuyRefused = 301;

	sealed partial class Player
	{
		public readonly Dictionary<string, int> lieZhuanStars = new Dictionary<string, int>();
		public readonly Dictionary<string, int> lieZhuanFights = new Dictionary<string, int>();
		public readonly Dictionary<string, int> lieZhuanBuys = new Dictionary<string, int>();
	}

	static LieZhuanXiaoGuan LieZhuanStage(Player me, string wuJiang, int id)
	{
		string key = wuJiang + "_" + id;
		int star = Count(me.lieZhuanStars, key);
		var x = new LieZhuanXiaoGuan { wuJiang = wuJiang, xiaoguanId = id, isPassed = star > 0, star = star, leaveCount = lieZhuanTries - Count(me.lieZhuanFights, key),
			totalCount = lieZhuanTries, unlockLevel = 1, power = lieZhuanPower, silver = 200 * id, exp = 30, buyMoney = lieZhuanBuyGold,
			buyCount = Count(me.lieZhuanBuys, key) };
		x.dropItems.Add("soul_" + wuJiang);
		return x;
	}

	static LieZhuanItem LieZhuanOf(Player me, string wuJiang)
	{
		var item = new LieZhuanItem { wuJiang = wuJiang };
		for (int id = 1; id <= lieZhuanStages; id++)
			item.xiaoGuans.Add(LieZhuanStage(me, wuJiang, id));
		return item;
	}

	// The biographies' part of the main sync: one for each general.
	static void LieZhuanSync(Player me, MainPBRespExt resp)
	{
		resp.lieZhuans.AddRange(me.wuJiangs.Select(w => LieZhuanOf(me, w.name)));
	}

	// The stage asked for, open (the one before it passed) and of a general the player owns.
	LieZhuanXiaoGuan OpenLieZhuanStage(Player me, string wuJiang, int id)
	{
		OwnedWuJiang(me, wuJiang);
		if (id < 1 || id > lieZhuanStages || (id > 1 && !LieZhuanStage(me, wuJiang, id - 1).isPassed))
			Reject("LieZhuanLocked");
		return LieZhuanStage(me, wuJiang, id);
	}

	[Cmd("LieZhuanDetail")]
	LieZhuanItem LieZhuanDetail(LieZhuanReq req)
	{
		Player me = Me;
		OwnedWuJiang(me, req.wuJiangName);
		return LieZhuanOf(me, req.wuJiangName);
	}

	// The battle of a stage: as many enemies as the stage's number and one more, the general's own army.
	[Cmd("LieZhuanBattle")]
	LevelInfo LieZhuanBattle(StartLieZhuanReq req)
	{
		Player me = Me;
		LieZhuanXiaoGuan stage = OpenLieZhuanStage(me, req.wuJiangName, req.xiaoguanId);
		if (me.info.power < stage.power || stage.leaveCount <= 0)
			Reject("NoPower");
		return Battle(me, req.wuJiangs, (int)LevelBehaviour.Mode.PVE_LIEZHUAN, 1000 + req.xiaoguanId, 1 + req.xiaoguanId, 200 + 50 * req.xiaoguanId);
	}

	[Cmd("LieZhuanBattleEnd")]
	LieZhuanBattleResp LieZhuanBattleEnd(LieZhuanEndReq req)
	{
		Player me = Me;
		LieZhuanXiaoGuan stage = OpenLieZhuanStage(me, req.wuJiangName, req.xiaoguanId);
		if (me.info.power < stage.power || stage.leaveCount <= 0)
			Reject("NoPower");
		int star = req.isWin ? Math.Max(1, 3 - me.fighters.Count + req.activeCount) : 0;
		return LieZhuanFight(me, stage, req.isWin, star, 1, req.killItems);
	}

	[Cmd("LieZhuanSaoDang")]
	LieZhuanBattleResp LieZhuanSweep(LieZhuanSaoDangReq req)
	{
		Player me = Me;
		LieZhuanXiaoGuan stage = OpenLieZhuanStage(me, req.wuJiangName, req.xiaoguanId);
		PackageItemInfo tokens = me.items.FirstOrDefault(i => i.itemId == sweepToken);
		if (stage.star < 3)
			Reject("SaoDangNotAllowed");
		if (req.count < 1 || req.count > stage.leaveCount || tokens == null || tokens.count < req.count || me.info.power < stage.power * req.count)
			Reject("NoPower");
		tokens.count -= req.count;
		me.fighters = me.formation.wuJiangs.Where(n => !string.IsNullOrEmpty(n)).ToList();
		return LieZhuanFight(me, stage, true, stage.star, req.count, new List<KillWuJiangItem>());
	}

	LieZhuanBattleResp LieZhuanFight(Player me, LieZhuanXiaoGuan before, bool win, int star, int count, List<KillWuJiangItem> kills)
	{
		string key = before.wuJiang + "_" + before.xiaoguanId;
		if (win)
		{
			me.lieZhuanFights[key] = Count(me.lieZhuanFights, key) + count;
			if (star > before.star)
				me.lieZhuanStars[key] = star;
		}
		var ext = BattleResult(me, win, star, count, before.power, before.silver, before.exp, "soul_" + before.wuJiang, before.leaveCount, kills);
		return new LieZhuanBattleResp { battleEndResp = ext, lieZhuan = LieZhuanOf(me, before.wuJiang) };
	}

	// Buying back a stage's tries: its gold, as often as the VIP level allows (else the resultCode the game shows).
	[Cmd("BuyLieZhuanCount")]
	BuyLieZhuanCountResp BuyLieZhuanCount(BuyLieZhuanCountReq req)
	{
		Player me = Me;
		LieZhuanXiaoGuan stage = OpenLieZhuanStage(me, req.wuJiangName, req.xiaoguanId);
		string key = req.wuJiangName + "_" + req.xiaoguanId;
		var resp = new BuyLieZhuanCountResp { xiaoguanId = req.xiaoguanId, xiaoGuan = stage, playerInfo = me.info };
		if (stage.buyCount >= 1 + me.info.VipLevel || me.info.gold < lieZhuanBuyGold)
		{
			resp.resultCode = lieZhuanBuyRefused;
			return resp;
		}
		me.info.gold -= lieZhuanBuyGold;
		me.lieZhuanBuys[key] = stage.buyCount + 1;
		me.lieZhuanFights.Remove(key);
		resp.success = true;
		resp.xiaoGuan = LieZhuanStage(me, req.wuJiangName, req.xiaoguanId);
		return resp;
	}
}
