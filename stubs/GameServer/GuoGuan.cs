// Stand-in for the game's server: GuoGuan, five gates beaten in order. The gates' defenders keep their wounds from
// fight to fight, the player's fallen generals stay down until a reset, each beaten gate drops its rewards, and the
// day's reward grows with the gates beaten.
using System;
using System.Collections.Generic;
using System.Linq;

public sealed partial class GameServer
{
	sealed partial class Player
	{
		public readonly GuoGuanInfo guoGuan = new GuoGuanInfo { minWuJiangLevel = 1 };
		public readonly Dictionary<string, GuoGuanEnemy> gateWounds = new Dictionary<string, GuoGuanEnemy>();
	}

	const int guoGuanGates = 5;
	static readonly string[] gateDefenders = { "guanyu", "zhangfei" };

	static List<RewardItem> GateDrops(int gate)
	{
		return new List<RewardItem> { new RewardItem { itemName = "money_silver", count = 300 * (gate + 1) }, new RewardItem { itemName = "item_xiaohao_jingyan_3", count = 1 + gate / 2 } };
	}

	static GuoGuanInfo GuoGuanOf(Player me)
	{
		GuoGuanInfo info = me.guoGuan;
		info.todayRewarded = me.info.guoGuanRewarded;
		info.guanQias.Clear();
		for (int gate = 0; gate < guoGuanGates; gate++)
		{
			var guanQia = new GuoGuanGuanQiaInfo { GuanQia = gate, drops = GateDrops(gate) };
			for (int i = 0; i <= gate && i < 5; i++)
			{
				string name = gateDefenders[i % gateDefenders.Length];
				GuoGuanEnemy wound;
				me.gateWounds.TryGetValue(gate + ":" + i, out wound);
				guanQia.enemies.Add(new GuoGuanEnemy { name = name, totalBlood = 300 + 400 * gate, bloodLoss = wound == null ? 0 : wound.bloodLoss,
					isDead = wound != null && wound.isDead, anger = wound == null ? 0 : wound.anger, maxAnger = 100, star = 1 + gate / 2 });
			}
			info.guanQias.Add(guanQia);
		}
		info.rewards.Clear();
		info.rewards.Add(new RewardItem { itemName = "item_gold", count = 10 * info.current });
		info.rewards.Add(new RewardItem { itemName = "money_silver", count = 500 * info.current });
		return info;
	}

	[Cmd("GuoGuanInfo")]
	GuoGuanInfo GuoGuanInfo(ServerAccept req)
	{
		return GuoGuanOf(Me);
	}

	// The current gate's fight: the chosen generals that still stand against its defenders as their wounds left them.
	[Cmd("GuoGuanBattle")]
	LevelInfo GuoGuanBattle(GuoGuanBattleReq req)
	{
		Player me = Me;
		GuoGuanInfo info = GuoGuanOf(me);
		if (info.current >= guoGuanGates)
			Reject("GuoGuanPassed");
		var enemies = info.guanQias[info.current].enemies.Where(e => !e.isDead).Select(e => Warrior(e.name, true, e.totalBlood - e.bloodLoss));
		return TrialLevel(me, LevelBehaviour.Mode.PVE_GUOGUAN, req.wuJiangs.Where(w => !info.isDead(w)).ToList(), enemies);
	}

	[Cmd("GuoGuanBattleEnd")]
	GuoGuanBattleEndResp GuoGuanBattleEnd(GuoGuanBattleEndReq req)
	{
		Player me = Me;
		GuoGuanInfo info = GuoGuanOf(me);
		if (info.current >= guoGuanGates)
			Reject("GuoGuanPassed");
		info.deadWuJs.AddRange(req.deadWuJs.Where(w => !info.isDead(w) && me.wuJiangs.Any(m => m.name == w)));
		var resp = new GuoGuanBattleEndResp { isWin = req.isWin, playerInfo = me.info };
		if (req.isWin)
		{
			foreach (RewardItem drop in GateDrops(info.current))
			{
				if (drop.itemName == "money_silver")
					me.info.silver += drop.count;
				else
					AddItem(me, drop.itemName, drop.count);
				resp.drops.Add(drop);
			}
			info.current++;
		}
		else
		{
			List<GuoGuanEnemy> defenders = info.guanQias[info.current].enemies;
			for (int i = 0; i < defenders.Count; i++)
			{
				GuoGuanEnemy left = req.enemies.FirstOrDefault(e => e.name == defenders[i].name);
				me.gateWounds[info.current + ":" + i] = left ?? new GuoGuanEnemy { name = defenders[i].name, isDead = true };
			}
		}
		resp.info = GuoGuanOf(me);
		resp.items.AddRange(me.items);
		return resp;
	}

	// The day's reward for the gates beaten: status 1 once taken, 2 before a gate is beaten.
	[Cmd("RewardGuoGuan")]
	RewardGuoGuanResp RewardGuoGuan(ServerAccept req)
	{
		Player me = Me;
		GuoGuanInfo info = GuoGuanOf(me);
		var resp = new RewardGuoGuanResp { status = me.info.guoGuanRewarded ? 1 : info.current == 0 ? 2 : 0, playerInfo = me.info };
		if (resp.status == 0)
		{
			me.info.gold += info.rewards[0].count;
			me.info.silver += info.rewards[1].count;
			me.info.guoGuanRewarded = info.todayRewarded = true;
			resp.drops.AddRange(info.rewards);
		}
		resp.items.AddRange(me.items);
		return resp;
	}

	// What the day's reward gives by the gates beaten (the "rank" is the gate reached).
	[Cmd("GuoGuanReward")]
	CheckRewardResp GuoGuanReward(ServerAccept req)
	{
		Player me = Me;
		var resp = new CheckRewardResp { myRank = me.guoGuan.current + 1 };
		for (int gate = 1; gate <= guoGuanGates; gate++)
			resp.records.Add(Fill(new RewardRecord { minRank = gate + 1, maxRank = gate + 1, silver = 500 * gate, gold = 10 * gate }));
		return resp;
	}

	[Cmd("ResetGuoGuanInfo")]
	GuoGuanInfo ResetGuoGuanInfo(ServerAccept req)
	{
		Player me = Me;
		me.guoGuan.current = 0;
		me.guoGuan.deadWuJs.Clear();
		me.gateWounds.Clear();
		return GuoGuanOf(me);
	}
}
