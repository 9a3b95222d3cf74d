// Stand-in for the game's server: the escort (HuBao). A player sends generals to escort a convoy of silver or exp pills
// in one of four slots (the last two open with VIP levels); when its time is up (seconds here) the convoy's value is
// claimed. Searching costs silver and finds a convoy to rob: another player's of the zone, or a robot's that starts
// one (for its hours); a won rob takes a fifth of its value, costs a rob power, and the robbed player keeps a record of it.
using System;
using System.Collections.Generic;
using System.Linq;

public sealed partial class GameServer
{
	const int maxRobPower = 5, searchMoney = 500;
	static readonly TimeSpan robPowerTime = TimeSpan.FromMilliseconds(HttpWrapper.robrecovertime);
	static readonly int[] slotVipLevels = { 0, 0, 3, 6 };

	// The stand-in's escort rows: type (0 silver, 1 exp pills), grade, the hours shown, the value and gold it brings, and
	// the seconds a player's convoy really takes.
	sealed class HuSongRow
	{
		public int type, grade, hour, val, gold, seconds;
	}

	static readonly HuSongRow[] huSongRows = Enumerable.Range(0, 2).SelectMany(type => Enumerable.Range(0, 3).Select(grade => new HuSongRow
	{
		type = type, grade = grade, hour = 1 << grade, val = type == 0 ? 1000 * (grade + 1) : 5 * (grade + 1), gold = 5 * grade, seconds = grade == 0 ? 2 : 30 * grade
	})).ToArray();

	static HuSongRow HuSong(int type, int grade)
	{
		return huSongRows.FirstOrDefault(r => r.type == type && r.grade == grade);
	}

	sealed partial class Player
	{
		public HuBaoItem[] huBao;
		public DateTime[] huBaoEnd = new DateTime[4];
		public int robPower = maxRobPower;
		public DateTime robPowerAt = DateTime.UtcNow;
		public Formation huBaoFormation;
		public readonly List<RobRecord> robRecords = new List<RobRecord>();
		public int searches;
		public string searched;
	}

	// The player's four slots, a running convoy turned done once its time is up.
	static HuBaoItem[] Slots(Player me)
	{
		if (me.huBao == null)
			me.huBao = Enumerable.Range(0, 4).Select(pos => Fill(new HuBaoItem { pos = pos, vipLevel = slotVipLevels[pos] })).ToArray();
		foreach (HuBaoItem item in me.huBao.Where(i => i.status == (int)EHuBaoStatus.Started))
		{
			item.leaveTime = Math.Max(0, (long)(me.huBaoEnd[item.pos] - DateTime.UtcNow).TotalMilliseconds);
			if (item.leaveTime == 0)
				item.status = (int)EHuBaoStatus.Done;
		}
		return me.huBao;
	}

	// Rob power comes back one every recovery time since it was last spent.
	static void RecoverRobPower(Player me)
	{
		while (me.robPower < maxRobPower && DateTime.UtcNow - me.robPowerAt >= robPowerTime)
		{
			me.robPower++;
			me.robPowerAt += robPowerTime;
		}
		if (me.robPower >= maxRobPower)
			me.robPowerAt = DateTime.UtcNow;
	}

	HuBaoResp HuBao(Player me)
	{
		RecoverRobPower(me);
		var resp = new HuBaoResp { robPower = me.robPower, maxRobPower = maxRobPower, searchMoney = searchMoney,
			formation = BossFormation(me, ref me.huBaoFormation) };
		resp.items.AddRange(Slots(me));
		return resp;
	}

	InitHuBaoResp InitHuBao(Player me)
	{
		var resp = new InitHuBaoResp { resp = HuBao(me) };
		resp.items.AddRange(huSongRows.Select(r => new HuSongItem { type = r.type, grade = r.grade, hour = r.hour }));
		return resp;
	}

	[Cmd("LoadHuBaoResp")]
	HuBaoResp LoadHuBao(HuBaoReq req)
	{
		return HuBao(Me);
	}

	// A convoy starts in an open slot the player's VIP level reaches, guarded by generals not guarding another.
	[Cmd("StartHuSong")]
	EndHuSongResp StartHuSong(StartHuSongReq req)
	{
		Player me = Me;
		HuSongRow row = HuSong(req.type, req.grade);
		HuBaoItem slot = req.pos >= 0 && req.pos < 4 ? Slots(me)[req.pos] : null;
		var guards = req.wuJiangs.Where(n => !string.IsNullOrEmpty(n)).ToList();
		if (row == null || slot == null || slot.status != (int)EHuBaoStatus.NotStart || me.info.VipLevel < slot.vipLevel || guards.Count == 0
			|| me.huBao.Any(i => i.status != (int)EHuBaoStatus.NotStart && i.formation.wuJiangs.Intersect(guards).Any()))
			return new EndHuSongResp { success = false, item = slot };
		StartConvoy(me, slot, row, guards, row.seconds);
		return new EndHuSongResp { success = true, item = Slots(me)[slot.pos] };
	}

	static void StartConvoy(Player owner, HuBaoItem slot, HuSongRow row, List<string> guards, int seconds)
	{
		slot.status = (int)EHuBaoStatus.Started;
		slot.type = row.type;
		slot.grade = row.grade;
		slot.val = row.val;
		slot.gold = row.gold;
		slot.formation = Fill(new Formation { wuJiangs = guards });
		owner.huBaoEnd[slot.pos] = DateTime.UtcNow.AddSeconds(seconds);
	}

	// A done convoy's value (what robbers left of it) and gold; the slot opens again.
	[Cmd("GetHuBaoReward")]
	HuBaoRewardResp GetHuBaoReward(HuBaoRewardReq req)
	{
		Player me = Me;
		HuBaoItem slot = req.pos >= 0 && req.pos < 4 ? Slots(me)[req.pos] : null;
		if (slot == null || slot.status != (int)EHuBaoStatus.Done)
			return new HuBaoRewardResp { success = false, item = slot, playerInfo = me.info };
		var resp = new HuBaoRewardResp { success = true, rewardGold = slot.gold, rewardVal = slot.val, playerInfo = me.info };
		resp.packageItem = Gain(me, slot.type, slot.val, slot.gold);
		me.huBao[slot.pos] = Fill(new HuBaoItem { pos = slot.pos, vipLevel = slot.vipLevel });
		resp.item = me.huBao[slot.pos];
		return resp;
	}

	// Silver (type 0) or exp pills (type 1), and gold; the pills' bag entry when they are pills.
	static PackageItemInfo Gain(Player me, int type, int val, int gold)
	{
		me.info.gold += gold;
		if (type == 0)
		{
			me.info.silver += val;
			return null;
		}
		AddItem(me, "item_xiaohao_jingyan_3", val);
		return me.items.First(i => i.itemId == "item_xiaohao_jingyan_3");
	}

	// A convoy on the road to rob: the asked player's, or in turn the zone's players' convoys, then robots' (one starts
	// a convoy when it has none).
	[Cmd("HuBaoSearch")]
	HuBaoSearchResp HuBaoSearch(HuBaoSearchReq req)
	{
		Player me = Me;
		RecoverRobPower(me);
		if (me.info.silver < searchMoney || me.robPower <= 0)
			return new HuBaoSearchResp { success = false, searchMoney = searchMoney, playerInfo = me.info };
		List<Player> found = string.IsNullOrEmpty(req.playerId) ? Rivals(6).Where(p => p != me && (p.robot || Convoy(p) != null)).ToList()
			: new[] { Rival(req.playerId) }.Where(p => p != null && Convoy(p) != null).ToList();
		if (found.Count == 0)
			return new HuBaoSearchResp { success = false, searchMoney = searchMoney, playerInfo = me.info };
		me.info.silver -= searchMoney;
		Player target = found[me.searches++ % found.Count];
		HuBaoItem convoy = Convoy(target);
		if (convoy == null)
		{
			HuSongRow row = huSongRows[random.Next(huSongRows.Length)];
			StartConvoy(target, Slots(target)[0], row, target.formation.wuJiangs.ToList(), row.hour * 3600);
			convoy = Convoy(target);
		}
		me.searched = target.info.playerId;
		var opp = BaseInfoOf(target);
		foreach (WuJiangBase w in target.wuJiangs.Where(w => convoy.formation.wuJiangs.Contains(w.name)))
			opp.wuJiangs.Add(Fill(new PlayerWuJiangInfo { wuJiangName = w.name, star = w.star, level = w.level, fight = w.fight }));
		opp.fight = opp.wuJiangs.Sum(w => w.fight);
		return new HuBaoSearchResp { success = true, searchMoney = searchMoney, type = convoy.type, canRobVal = convoy.val / 5, oppInfo = opp,
			playerInfo = me.info };
	}

	// The player's convoy on the road, the richest first.
	static HuBaoItem Convoy(Player p)
	{
		return Slots(p).Where(i => i.status == (int)EHuBaoStatus.Started).OrderByDescending(i => i.val).FirstOrDefault();
	}

	// The rob: the generals sent against the convoy's guards.
	[Cmd("HuBaoBattle")]
	LevelInfo HuBaoBattle(HuBaoBattleReq req)
	{
		Player me = Me;
		Player target = Rival(req.playerId);
		RecoverRobPower(me);
		if (target == null || target.info.playerId != me.searched || Convoy(target) == null || me.robPower <= 0)
			Reject("NoConvoy");
		me.huBaoFormation.wuJiangs = req.wuJiangs.ToList();
		var info = new LevelInfo { mode = (int)LevelBehaviour.Mode.PVP, randomSeed = Environment.TickCount };
		info.map.roadLength = 10;
		foreach (var w in me.wuJiangs.Where(w => req.wuJiangs.Contains(w.name)))
			info.playerWarrior.Add(Warrior(w.name, true, 1000 * w.level + 500 * w.star));
		foreach (var w in target.wuJiangs.Where(w => Convoy(target).formation.wuJiangs.Contains(w.name)))
			info.enemyWarrior.Add(Warrior(w.name, true, 1000 * w.level + 500 * w.star));
		return info;
	}

	// The rob's end: a rob power spent; a win takes a fifth of the convoy's value and gold, and the robbed player (not a
	// robot) keeps a record either way.
	[Cmd("HuBaoBattleEnd")]
	HuBaoBattleEndResp HuBaoBattleEnd(HuBaoBattleEndReq req)
	{
		Player me = Me;
		Player target = Rival(req.playerId);
		HuBaoItem convoy = target == null || target.info.playerId != me.searched ? null : Convoy(target);
		RecoverRobPower(me);
		if (convoy == null || me.robPower <= 0)
			return new HuBaoBattleEndResp { isWin = false, resp = HuBao(me), playerInfo = me.info };
		me.robPower--;
		me.searched = null;
		var resp = new HuBaoBattleEndResp { isWin = req.isWin, type = convoy.type, playerInfo = me.info };
		if (req.isWin)
		{
			resp.val = convoy.val / 5;
			resp.gold = convoy.gold / 5;
			convoy.val -= resp.val;
			convoy.gold -= resp.gold;
			PackageItemInfo pills = Gain(me, convoy.type, resp.val, resp.gold);
			if (pills != null)
				resp.items.Add(pills);
			foreach (RobRecord revenged in me.robRecords.Where(r => r.playerId == target.info.playerId))
				revenged.revenged = true;
		}
		if (!target.robot)
			target.robRecords.Insert(0, new RobRecord { playerId = me.info.playerId, isWin = !req.isWin, time = DateTime.Now.ToString("MM-dd HH:mm"),
				nickName = me.info.nickName, level = me.info.Level, type = convoy.type, grade = convoy.grade, val = resp.val, gold = resp.gold });
		resp.resp = HuBao(me);
		return resp;
	}

	[Cmd("GetRobRecords")]
	RobRecordResp GetRobRecords(RobRecordReq req)
	{
		var resp = new RobRecordResp();
		resp.robRecords.AddRange(Me.robRecords.Take(req.count > 0 ? req.count : 10));
		return resp;
	}
}
