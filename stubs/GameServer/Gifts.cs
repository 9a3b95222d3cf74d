// Stand-in for the game's server: login, level, online, VIP and first-pay gifts, the month card, goal
// tasks, gift codes, the level ladder, friends' details and stamina gifts.
using System;
using System.Linq;

public sealed partial class GameServer
{
	bool Reward(Player me, string key, int silver, int gold)
	{
		if (!me.rewarded.Add(key))
			return false;
		me.info.silver += silver;
		me.info.gold += gold;
		return true;
	}

	[Cmd("RewardLoginGift")]
	RewardLoginGiftResp LoginGift(RewardLoginGiftReq req)
	{
		Player me = Me;
		if (req.day < 1 || req.day > me.signCount + 1 || !Reward(me, "login" + req.day, 2000, 0))
			return Rejected<RewardLoginGiftResp>("GiftReceived");
		return Fill(new RewardLoginGiftResp { success = true, item = new LoginGiftItem { day = req.day, status = 2 }, playerInfo = me.info });
	}

	[Cmd("RewardLevelGift")]
	RewardLevelGiftResp LevelGift(RewardLevelGiftReq req)
	{
		Player me = Me;
		if (req.Level > me.info.Level || !Reward(me, "level" + req.Level, 0, 20))
			return Rejected<RewardLevelGiftResp>("GiftReceived");
		return Fill(new RewardLevelGiftResp { success = true, item = new LevelGiftItem { level = req.Level, received = true }, playerInfo = me.info });
	}

	[Cmd("GetOnlineGift")]
	GetOnlineGiftResp OnlineGift(ServerAccept req)
	{
		Player me = Me;
		if (!Reward(me, "online", 1000, 0))
			return Rejected<GetOnlineGiftResp>("GiftReceived");
		var resp = Fill(new GetOnlineGiftResp { success = true, playerInfo = me.info });
		resp.resp.allRecieved = true;
		return resp;
	}

	[Cmd("InitGoalTask")]
	GoalTaskResp GoalTasks(ServerAccept req)
	{
		Player me = Me;
		DateTime tomorrow = DateTime.Now.Date.AddDays(1);
		var resp = Fill(new GoalTaskResp { currentDay = 1, totalDay = 7, expireTime = tomorrow.AddDays(6).ToString("yyyy-MM-dd HH:mm"),
			todayExpireTime = (long)(tomorrow - DateTime.Now).TotalMilliseconds });
		resp.totalRewards.Add(new RewardItem { itemName = "item_gold", count = 200 });
		resp.tasks.Add(GoalTask(me, "goal_formation", me.formation.wuJiangs.Count, 2));
		resp.tasks.Add(GoalTask(me, "goal_level", me.info.Level, 5));
		resp.tasks.Add(GoalTask(me, "goal_wujiang", me.wuJiangs.Count(w => w.isWuJiang), 3));
		resp.total = resp.tasks.Count(t => t.status == 3);
		return resp;
	}

	GoalTaskItem GoalTask(Player me, string id, int current, int need)
	{
		int status = me.rewarded.Contains(id) ? 3 : current >= need ? 1 : 0;
		return Fill(new GoalTaskItem { day = 1, taskId = id, taskType = id, needCount = need, currentCount = current, status = status,
			reward = new RewardItem { itemName = "item_gold", count = 50 }, limitReward = new RewardItem { itemName = "money_silver", count = 1000 } });
	}

	[Cmd("RewardGoalTask")]
	RewardGoalTaskResp GoalTaskReward(RewardGoalTaskReq req)
	{
		Player me = Me;
		GoalTaskItem task = GoalTasks(null).tasks.FirstOrDefault(t => t.taskId == req.taskId);
		if (task == null || task.status != 1 || !Reward(me, task.taskId, 0, task.reward.count))
			return Rejected<RewardGoalTaskResp>("TaskNotDone");
		task.status = 3;
		return Fill(new RewardGoalTaskResp { success = true, playerInfo = me.info, item = task, total = me.rewarded.Count(k => k.StartsWith("goal_")) });
	}

	[Cmd("RewardGiftCode")]
	GiftCodeResp GiftCode(GiftCodeReq req)
	{
		Player me = Me;
		if (req.code != "WELCOME" || !Reward(me, "code", 0, 100))
			return Fill(new GiftCodeResp { status = 1, playerInfo = me.info });
		var resp = Fill(new GiftCodeResp { status = 0, playerInfo = me.info });
		resp.items.Add(new RewardItem { itemName = "item_gold", count = 100 });
		return resp;
	}

	[Cmd("LoadLadder")]
	RankResp Ladder(RankReq req)
	{
		Player me = Me;
		var ranked = ZonePlayers.OrderByDescending(p => p.info.Level).ThenByDescending(p => p.info.Exp).ToList();
		var resp = Fill(new RankResp { myRank = ranked.IndexOf(me) + 1, myVal = me.info.Level });
		for (int i = 0; i < ranked.Count && i < (req.count > 0 ? req.count : 50); i++)
			resp.infos.Add(new RankPlayerInfo { playerBaseInfo = BaseInfoOf(ranked[i]), rank = i + 1, val = ranked[i].info.Level });
		return resp;
	}

	PlayerBaseInfo BaseInfoOf(Player p)
	{
		return Fill(new PlayerBaseInfo { playerID = p.info.playerId, playerName = p.info.nickName, headTexture = p.info.headTexture, level = p.info.Level, vipLevel = p.info.VipLevel });
	}

	[Cmd("FriendDetail")]
	PlayerBaseInfo FriendDetail(SingleReq req)
	{
		Player p = Find(req.playerId);
		if (p == null)
			Reject("NoPlayer");
		return BaseInfoOf(p);
	}

	// Stamina between friends: SingleReward/RewardAll send one to friends, SingleGain/GainAll take those sent.
	[Cmd("SingleReward")]
	RewardResp SendPower(SingleReq req)
	{
		return new RewardResp { count = SendPower(Me, new[] { req.playerId }) };
	}

	[Cmd("RewardAll")]
	RewardResp SendPowerAll(ServerAccept req)
	{
		Player me = Me;
		return new RewardResp { count = SendPower(me, me.friends.ToArray()) };
	}

	int SendPower(Player me, string[] ids)
	{
		int n = 0;
		foreach (var p in ids.Where(me.friends.Contains).Select(Find).Where(p => p != null && !p.powerFrom.Contains(me.info.playerId)))
		{
			p.powerFrom.Add(me.info.playerId);
			n++;
		}
		return n;
	}

	[Cmd("SingleGain")]
	GainResp GainPower(SingleReq req)
	{
		Player me = Me;
		int n = me.powerFrom.Remove(req.playerId) ? 1 : 0;
		me.info.power += 2 * n;
		return new GainResp { count = n, playerInfo = me.info };
	}

	[Cmd("GainAll")]
	GainResp GainPowerAll(ServerAccept req)
	{
		Player me = Me;
		int n = me.powerFrom.Count;
		me.powerFrom.Clear();
		me.info.power += 2 * n;
		return new GainResp { count = n, playerInfo = me.info };
	}

	[Cmd("RewardVIPGift")]
	RewardVIPGiftResp VipGift(ServerAccept req)
	{
		Player me = Me;
		string today = "vip" + System.DateTime.UtcNow.ToString("yyyyMMdd");
		var resp = Fill(new RewardVIPGiftResp { status = me.info.VipLevel > 0 && Reward(me, today, 0, 20 * me.info.VipLevel), playerInfo = me.info });
		resp.vipGiftResp.received = me.rewarded.Contains(today);
		return resp;
	}

	[Cmd("GetFirstPayGift")]
	RewardFirstPayGiftResp FirstPayGift(RewardFirstPayGiftReq req)
	{
		Player me = Me;
		bool ok = me.info.currentMoney > 0 && Reward(me, "firstPay", 0, 100);
		var resp = Fill(new RewardFirstPayGiftResp { status = ok, playerInfo = me.info });
		resp.firstPayGift.ReceivedStatus = me.rewarded.Contains("firstPay") ? 2 : me.info.currentMoney > 0 ? 1 : 0;
		return resp;
	}

	// No month card is sold here: there is none to show or to take a day's reward from.
	[Cmd("InitMonthCard")]
	MonthCardResp MonthCard(ServerAccept req)
	{
		LoggedIn();
		return Fill(new MonthCardResp { remainDays = 0 });
	}

	[Cmd("GetMonthCard")]
	RewardMonthCardResp MonthCardReward(ServerAccept req)
	{
		return Fill(new RewardMonthCardResp { status = false, monthCard = MonthCard(req), playerInfo = Me.info });
	}
}
