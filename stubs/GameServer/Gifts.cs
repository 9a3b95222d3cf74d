// Stand-in for the game's server: the player's clock and day, login, level, online, VIP and first-pay gifts, the
// month and lifetime cards and their gifts, the growth fund and the day's gift pack (nothing is paid here, so
// cards and fund stay unbought), goal tasks, gift codes, the rankings, friends' details, sparring and stamina gifts.
using System;
using System.Collections.Generic;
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

	// The player's clock: the real one moved by TimeShift, which a test may set, or by the GAMESERVER_CLOCK setting
	// (HH:mm, the time of day the stand-in starts at); by default it is not moved.
	public TimeSpan TimeShift = ClockSetting();

	static TimeSpan ClockSetting()
	{
		TimeSpan at;
		return TimeSpan.TryParse(Environment.GetEnvironmentVariable("GAMESERVER_CLOCK") ?? "", out at) ? DateTime.Today + at - DateTime.Now : TimeSpan.Zero;
	}

	DateTime PlayerNow { get { return DateTime.Now + TimeShift; } }

	sealed partial class Player
	{
		public DateTime day;
		public readonly HashSet<DateTime> loginDays = new HashSet<DateTime>();
		public DateTime onlineFrom;
		public int onlineGifts;
	}

	// Starts the player's day: the day's buys and online gifts begin again, and the day counts as a login day.
	void Today(Player me)
	{
		if (me.day == PlayerNow.Date)
			return;
		me.day = PlayerNow.Date;
		me.loginDays.Add(me.day);
		me.silverBuys = me.powerBuys = me.onlineGifts = 0;
		me.onlineFrom = PlayerNow;
	}

	// Silver, gold, stamina or bag items, as a reward names them.
	static void Grant(Player me, RewardItem item)
	{
		switch (item.itemName)
		{
			case "money_gold": case "item_gold": case "gold": me.info.gold += item.count; break;
			case "money_silver": case "silver": me.info.silver += item.count; break;
			default:
				PackageItemInfo owned = me.items.FirstOrDefault(i => i.itemId == item.itemName);
				if (owned == null)
					me.items.Add(owned = new PackageItemInfo { itemId = item.itemName, itemType = item.itemName == staminaPill ? 0 : 1, price = 10 });
				owned.count += item.count;
				break;
		}
	}

	bool Reward(Player me, string key, params RewardItem[] items)
	{
		if (!me.rewarded.Add(key))
			return false;
		foreach (RewardItem item in items)
			Grant(me, item);
		return true;
	}

	static RewardItem Gold(int count) { return new RewardItem { itemName = "money_gold", count = count }; }
	static RewardItem Silver(int count) { return new RewardItem { itemName = "money_silver", count = count }; }

	// Fills the main sync's buying offers, gifts and cards with the player's state.
	void ShopAndGiftsSync(Player me, MainPBRespExt resp)
	{
		Today(me);
		resp.buySilver = SilverOffer(me, true);
		resp.buyPower = PowerOffer(me, true);
		for (int vip = 0; vip <= maxVipLevel; vip++)
		{
			BuyCount counts = resp.sysInfo.buyCountList.FirstOrDefault(b => b.vip == vip);
			if (counts == null)
				resp.sysInfo.buyCountList.Add(counts = new BuyCount { vip = vip });
			counts.silverCount = SilverBuys(vip);
			counts.pveCount = PowerBuys(vip);
		}
		resp.freePowerResp = FreePowerOf(me);
		resp.onlineGiftResp = OnlineGiftOf(me);
		resp.loginGiftResp = LoginGiftsOf(me);
		resp.levelGiftResp = LevelGiftsOf(me);
		PayState(me, resp);
	}

	// Login gifts: a gift for each of the first seven days the player logs in; reached days 1, taken 2.
	static readonly int[] loginGiftDays = { 1, 2, 3, 4, 5, 6, 7 };

	static LoginGiftItem LoginGift(Player me, int day)
	{
		var item = new LoginGiftItem { day = day, status = me.rewarded.Contains("login" + day) ? 2 : day <= me.loginDays.Count ? 1 : 0 };
		item.rewardItems.Add(Silver(1000 * day));
		item.rewardItems.Add(day == 1 ? new RewardItem { itemName = staminaPill, count = 2 } : Gold(10 * day));
		return item;
	}

	static LoginGiftResp LoginGiftsOf(Player me)
	{
		var resp = new LoginGiftResp();
		resp.items.AddRange(loginGiftDays.Select(d => LoginGift(me, d)));
		return resp;
	}

	[Cmd("RewardLoginGift")]
	RewardLoginGiftResp LoginGift(RewardLoginGiftReq req)
	{
		Player me = Me;
		LoginGiftItem item = LoginGift(me, req.day);
		if (!loginGiftDays.Contains(req.day) || item.status != 1 || !Reward(me, "login" + req.day, item.rewardItems.ToArray()))
			return Rejected<RewardLoginGiftResp>("GiftReceived");
		var resp = Fill(new RewardLoginGiftResp { success = true, item = LoginGift(me, req.day), playerInfo = me.info,
			allReceived = loginGiftDays.All(d => me.rewarded.Contains("login" + d)) });
		resp.packageItems.AddRange(me.items);
		return resp;
	}

	// Level gifts: gold at levels 1, 5, 10 and 20, to take once the player has reached the level.
	static readonly int[] levelGiftLevels = { 1, 5, 10, 20 };

	static LevelGiftItem LevelGift(Player me, int level)
	{
		var item = new LevelGiftItem { level = level, received = me.rewarded.Contains("level" + level) };
		item.rewardItems.Add(Gold(level < 5 ? 20 : 10 * level));
		return item;
	}

	static LevelGiftResp LevelGiftsOf(Player me)
	{
		var resp = new LevelGiftResp();
		resp.items.AddRange(levelGiftLevels.Select(l => LevelGift(me, l)));
		return resp;
	}

	[Cmd("RewardLevelGift")]
	RewardLevelGiftResp LevelGift(RewardLevelGiftReq req)
	{
		Player me = Me;
		if (!levelGiftLevels.Contains(req.Level) || req.Level > me.info.Level || !Reward(me, "level" + req.Level, LevelGift(me, req.Level).rewardItems.ToArray()))
			return Rejected<RewardLevelGiftResp>("GiftReceived");
		return Fill(new RewardLevelGiftResp { success = true, item = LevelGift(me, req.Level), playerInfo = me.info,
			allReceived = levelGiftLevels.All(l => me.rewarded.Contains("level" + l)) });
	}

	// Online gifts: three a day, the first at once and each next one 10 and 30 minutes after the one before.
	static readonly int[] onlineGiftMinutes = { 0, 10, 30 };

	OnlineGiftResp OnlineGiftOf(Player me)
	{
		Today(me);
		var resp = new OnlineGiftResp { allRecieved = me.onlineGifts >= onlineGiftMinutes.Length };
		if (resp.allRecieved)
			return resp;
		DateTime ready = me.onlineFrom.AddMinutes(onlineGiftMinutes[me.onlineGifts]);
		resp.nextTime = Math.Max(0, (long)(ready - PlayerNow).TotalMilliseconds);
		resp.rewarItemList.Add(Silver(1000 * (me.onlineGifts + 1)));
		resp.rewarItemList.Add(Gold(5 * (me.onlineGifts + 1)));
		return resp;
	}

	[Cmd("GetOnlineGift")]
	GetOnlineGiftResp OnlineGift(ServerAccept req)
	{
		Player me = Me;
		OnlineGiftResp gift = OnlineGiftOf(me);
		if (gift.allRecieved || gift.nextTime > 0)
			return Rejected<GetOnlineGiftResp>("onlinegifttime");
		foreach (RewardItem item in gift.rewarItemList)
			Grant(me, item);
		me.onlineGifts++;
		me.onlineFrom = PlayerNow;
		var resp = Fill(new GetOnlineGiftResp { success = true, resp = OnlineGiftOf(me), playerInfo = me.info });
		resp.packageItems.AddRange(me.items);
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
			return Fill(new GiftCodeResp { status = req.code != "WELCOME" ? (int)EGiftCodeStatus.NotExist : (int)EGiftCodeStatus.ReceivedSameType, playerInfo = me.info });
		var resp = Fill(new GiftCodeResp { status = 0, playerInfo = me.info });
		resp.items.Add(new RewardItem { itemName = "item_gold", count = 100 });
		return resp;
	}

	// The rankings: the arena ladder, the WangZhe ranking, the formation's fight, else the level (players and robots).
	[Cmd("LoadLadder")]
	RankResp Ladder(RankReq req)
	{
		Player me = Me;
		int count = req.count > 0 ? req.count : 50;
		Func<Player, int> val = p => p.info.Level;
		List<Player> ranked;
		if (req.rankType == RankType.PVP)
			ranked = Ladder(me);
		else if (req.rankType == RankType.WangZhe)
			ranked = WangZheLadder();
		else if (req.rankType == RankType.Fight)
		{
			val = p => Rated(p).Where(w => p.formation.wuJiangs.Contains(w.name)).Sum(w => ShownFight(p, w.name, w.fight));
			ranked = Rivals(count).OrderByDescending(val).ToList();
		}
		else
			ranked = Rivals(count).OrderByDescending(p => p.info.Level).ThenByDescending(p => p.info.Exp).ToList();
		var resp = Fill(new RankResp { myRank = ranked.Contains(me) ? ranked.IndexOf(me) + 1 : -1, myVal = val(me) });
		for (int i = 0; i < ranked.Count && i < count; i++)
			resp.infos.Add(new RankPlayerInfo { playerBaseInfo = BaseInfoOf(ranked[i]), rank = i + 1, val = val(ranked[i]) });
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
		return RankedInfo(p, p.formation.wuJiangs);
	}

	// Sparring with a player of the zone: the formations of both fight (a PVP level), nothing is at stake.
	[Cmd("FriendBattle")]
	LevelInfo FriendBattle(SingleReq req)
	{
		Player me = Me, opp = Find(req.playerId);
		if (opp == null)
			Reject("NoPlayer");
		return PvpLevel(LevelBehaviour.Mode.PVP, 1, me, me.formation.wuJiangs, opp, opp.formation.wuJiangs);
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

	sealed partial class Player
	{
		public DateTime monthCardUntil;
		public bool lifeTimeCard, growthFund;
	}

	// The pay gifts and cards as the player holds them, in the main sync.
	void PayState(Player me, MainPBRespExt sync)
	{
		sync.vipGiftResp = VipGiftOf(me);
		sync.vipLevelGiftResp = VipLevelGiftsOf(me);
		sync.firstPayGift = FirstPayGiftOf(me);
		sync.monthCard = MonthCardOf(me);
		sync.lifeTimeCardResp = LifeTimeCardOf(me);
		sync.growthFundResps.Add(GrowthFundOf(me));
		int[] golds = { 60, 300, 980, 1980, 3280, 6480 };
		for (int i = 0; i < golds.Length; i++)
			sync.gifts.Add(new GiftItem { id = i + 1, itemId = "pay_gold", price = golds[i] / 10f, giftType = (int)GiftType.GT_COMMON,
				isCanBuy = true, isFirstPay = me.info.currentMoney == 0, count = golds[i], addCount = golds[i] / 10, firstAddCount = golds[i] });
		sync.gifts.Add(new GiftItem { id = 7, itemId = "monthcard", price = 25, giftType = (int)GiftType.GT_MONTH_CARD, isCanBuy = MonthCardOf(me).remainDays <= 0, count = 300 });
		sync.gifts.Add(new GiftItem { id = 8, itemId = "growthfund", price = 98, giftType = (int)GiftType.GT_GROWTH_FUND, isCanBuy = !me.growthFund, count = 980 });
		sync.gifts.Add(new GiftItem { id = 9, itemId = "lifetimecard", price = 98, giftType = (int)GiftType.GT_LIFE_TIME_CARD, isCanBuy = !me.lifeTimeCard, count = 980 });
		sync.showBuyGift = BuyGiftOf(me) != null;
	}

	// The result codes of a refused claim (the texts resultCode_N): taken already, VIP 0, nothing paid, no card held.
	const int taken = 1, noVip = 2, notPaid = 3, noCard = 4;

	// The VIP gift: once a day from VIP 1, more for a higher VIP level.
	string VipGiftKey { get { return "vip" + PlayerNow.ToString("yyyyMMdd"); } }

	VIPGiftResp VipGiftOf(Player me)
	{
		var resp = Fill(new VIPGiftResp { received = me.rewarded.Contains(VipGiftKey) });
		if (me.info.VipLevel > 0)
			resp.rewardItemList.AddRange(new[] { Gold(20 * me.info.VipLevel), Silver(10000 * me.info.VipLevel) });
		return resp;
	}

	[Cmd("RewardVIPGift")]
	RewardVIPGiftResp VipGift(ServerAccept req)
	{
		Player me = Me;
		VIPGiftResp gift = VipGiftOf(me);
		bool ok = me.info.VipLevel > 0 && Reward(me, VipGiftKey, gift.rewardItemList.ToArray());
		return Fill(new RewardVIPGiftResp { status = ok, vipGiftResp = VipGiftOf(me), playerInfo = me.info, resultCode = ok ? 0 : me.info.VipLevel > 0 ? taken : noVip });
	}

	// The VIP level gifts, bought with gold once the player reaches their level: 0 not reached, 1 for sale, 2 bought.
	static VIPLevelGiftItem VipLevelGift(Player me, int vip)
	{
		var item = Fill(new VIPLevelGiftItem { vipLevel = vip, oriPrice = 100 * vip, nowPrice = 50 * vip,
			status = me.rewarded.Contains("vipLevel" + vip) ? 2 : me.info.VipLevel >= vip ? 1 : 0 });
		item.rewardItems.Add(Silver(20000 * vip));
		item.rewardItems.Add(new RewardItem { itemName = "item_xiaohao_saodangling", count = 5 * vip });
		return item;
	}

	static VIPLevelGiftResp VipLevelGiftsOf(Player me)
	{
		var resp = Fill(new VIPLevelGiftResp());
		for (int vip = 1; vip <= maxVipLevel; vip++)
			resp.items.Add(VipLevelGift(me, vip));
		return resp;
	}

	[Cmd("RewardVIPLevelGift")]
	RewardVIPLevelGiftResp VipLevelGift(RewardVIPLevelGiftReq req)
	{
		Player me = Me;
		VIPLevelGiftItem item = VipLevelGift(me, req.vipLevel);
		if (req.vipLevel < 1 || req.vipLevel > maxVipLevel || item.status != 1 || me.info.gold < item.nowPrice)
			return Rejected<RewardVIPLevelGiftResp>("VIPGiftFail");
		me.info.gold -= item.nowPrice;
		Reward(me, "vipLevel" + req.vipLevel, item.rewardItems.ToArray());
		var resp = Fill(new RewardVIPLevelGiftResp { success = true, item = VipLevelGift(me, req.vipLevel), playerInfo = me.info });
		resp.packageItems.AddRange(me.items);
		return resp;
	}

	// The first-pay gift: 0 while nothing is paid, 1 to take, 2 taken.
	static FirstPayGiftResp FirstPayGiftOf(Player me)
	{
		var resp = new FirstPayGiftResp { ReceivedStatus = me.rewarded.Contains("firstPay") ? 2 : me.info.currentMoney > 0 ? 1 : 0 };
		resp.rewardItemList.AddRange(new[] { Gold(100), new RewardItem { itemName = staminaPill, count = 5 } });
		return resp;
	}

	[Cmd("GetFirstPayGift")]
	RewardFirstPayGiftResp FirstPayGift(RewardFirstPayGiftReq req)
	{
		Player me = Me;
		bool ok = me.info.currentMoney > 0 && Reward(me, "firstPay", FirstPayGiftOf(me).rewardItemList.ToArray());
		return Fill(new RewardFirstPayGiftResp { status = ok, firstPayGift = FirstPayGiftOf(me), playerInfo = me.info, resultCode = ok ? 0 : me.info.currentMoney > 0 ? taken : notPaid });
	}

	// The month card: -1 days left while none is held; a held card gives its gold once a day for 30 days. Its gift
	// (the cardgiftrewards rows) is 1 while no card is held, 2 to take, 0 taken.
	MonthCardResp MonthCardOf(Player me)
	{
		bool held = me.monthCardUntil != default(DateTime);
		var resp = new MonthCardResp { id = "monthcard", remainDays = held ? Math.Max(0, (me.monthCardUntil - PlayerNow.Date).Days) : -1,
			received = me.rewarded.Contains("monthcard" + PlayerNow.ToString("yyyyMMdd")),
			monthCardGiftStatus = !held ? 1 : me.rewarded.Contains("monthCardGift") ? 0 : 2 };
		resp.rewardItemList.Add(Gold(100));
		return resp;
	}

	[Cmd("InitMonthCard")]
	MonthCardResp MonthCard(ServerAccept req)
	{
		return MonthCardOf(Me);
	}

	[Cmd("GetMonthCard")]
	RewardMonthCardResp MonthCardReward(ServerAccept req)
	{
		Player me = Me;
		MonthCardResp card = MonthCardOf(me);
		bool ok = card.remainDays > 0 && Reward(me, "monthcard" + PlayerNow.ToString("yyyyMMdd"), card.rewardItemList.ToArray());
		return Fill(new RewardMonthCardResp { status = ok, monthCard = MonthCardOf(me), playerInfo = me.info, resultCode = ok ? 0 : card.remainDays > 0 ? taken : noCard });
	}

	[Cmd("GetMonthCardGift")]
	RewardMonthCardGiftResp MonthCardGift(ServerAccept req)
	{
		Player me = Me;
		bool ok = MonthCardOf(me).monthCardGiftStatus == 2 && Reward(me, "monthCardGift", CardGift("month"));
		return Fill(new RewardMonthCardGiftResp { success = ok, monthCardResp = MonthCardOf(me), playerInfo = me.info, resultCode = ok ? 0 : MonthCardOf(me).remainDays < 0 ? noCard : taken });
	}

	// A card's gift: the game's cardgiftrewards rows month0.. or lifetime0...
	static RewardItem[] CardGift(string card)
	{
		return Enumerable.Range(0, 6).Select(i => new RewardItem { itemName = TableValue("cardgiftrewards", card + i, "name"),
			count = int.TryParse(TableValue("cardgiftrewards", card + i, "count"), out int n) ? n : 0 }).Where(r => r.itemName != "").ToArray();
	}

	// The lifetime card: once bought, its gold once a day; its gift as the month card's.
	LifeTimeCardResp LifeTimeCardOf(Player me)
	{
		var resp = new LifeTimeCardResp { isbuy = me.lifeTimeCard, received = me.rewarded.Contains("lifetimecard" + PlayerNow.ToString("yyyyMMdd")),
			lifeTimeCardGiftStatus = !me.lifeTimeCard ? 1 : me.rewarded.Contains("lifeTimeCardGift") ? 0 : 2 };
		resp.rewardItemList.Add(Gold(80));
		return resp;
	}

	[Cmd("InitLifeTimeCard")]
	LifeTimeCardResp LifeTimeCard(ServerAccept req)
	{
		return LifeTimeCardOf(Me);
	}

	[Cmd("GetLifeTimeCard")]
	RewardLifeTimeCardResp LifeTimeCardReward(ServerAccept req)
	{
		Player me = Me;
		bool ok = me.lifeTimeCard && Reward(me, "lifetimecard" + PlayerNow.ToString("yyyyMMdd"), LifeTimeCardOf(me).rewardItemList.ToArray());
		return Fill(new RewardLifeTimeCardResp { status = ok, lifeTimeCard = LifeTimeCardOf(me), playerInfo = me.info, resultCode = ok ? 0 : me.lifeTimeCard ? taken : noCard });
	}

	[Cmd("GetLifeTimeCardGift")]
	RewardLifeTimeCardGiftResp LifeTimeCardGift(ServerAccept req)
	{
		Player me = Me;
		RewardItem[] gift = CardGift("lifetime");
		bool ok = LifeTimeCardOf(me).lifeTimeCardGiftStatus == 2 && Reward(me, "lifeTimeCardGift", gift);
		var resp = Fill(new RewardLifeTimeCardGiftResp { success = ok, lifeTimeCardResp = LifeTimeCardOf(me), playerInfo = me.info, resultCode = ok ? 0 : me.lifeTimeCard ? taken : noCard });
		if (ok)
			resp.rewardItemList.AddRange(gift);
		return resp;
	}

	// The growth fund: once bought, the gold of each of the game's growthfund levels the player reaches.
	GrowthFundResp GrowthFundOf(Player me)
	{
		var resp = new GrowthFundResp { id = "growthfund", isBought = me.growthFund };
		foreach (int level in new[] { 10, 20, 30 })
			resp.levelItems.Add(new GrowthFundLevelItem { level = level, gold = 10 * level,
				status = !me.growthFund ? 0 : me.rewarded.Contains("fund" + level) ? 2 : 1 });
		return resp;
	}

	[Cmd("RewardGrowthFund")]
	RewardGrowthFundResp GrowthFund(RewardGrowthFundReq req)
	{
		Player me = Me;
		GrowthFundLevelItem item = GrowthFundOf(me).levelItems.FirstOrDefault(i => i.level == req.level);
		bool ok = item != null && item.status == 1 && me.info.Level >= item.level && Reward(me, "fund" + item.level, Gold(item.gold));
		return Fill(new RewardGrowthFundResp { success = ok, resp = GrowthFundOf(me), playerInfo = me.info });
	}

	// The day's gift pack: bought through an order like gold, so it stays on offer while nothing is paid.
	BuyGiftShowItem BuyGiftOf(Player me)
	{
		if (me.rewarded.Contains("giftpack" + PlayerNow.ToString("yyyyMMdd")))
			return null;
		var item = new BuyGiftShowItem { id = 10, itemId = "giftpack", price = 6, point = 60 };
		item.items.AddRange(new[] { Gold(60), Silver(50000), new RewardItem { itemName = staminaPill, count = 3 } });
		return item;
	}

	[Cmd("checkBuyGift")]
	CheckBuyGiftResp CheckBuyGift(ServerAccept req)
	{
		BuyGiftShowItem item = BuyGiftOf(Me);
		return Fill(new CheckBuyGiftResp { hasShowItem = item != null, showItem = item });
	}

	[Cmd("DoBuyGift")]
	ServerAccept DoBuyGift(ServerAccept req)
	{
		if (BuyGiftOf(Me) == null)
			Reject("noTodayBuyGift");
		return Fill(new ServerAccept());
	}
}
