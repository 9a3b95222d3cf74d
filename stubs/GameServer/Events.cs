// Stand-in for the game's server: the events of the rewards screen (Jiangli) and the main screen. Each
// gift event has steps that what the player did reaches: gold topped up (the pay gifts), gold recruits,
// gold soul hunts, gold spent today, the fight of the five strongest generals; a reached step's gold is
// claimed once. CaiShen and JuBaoPen give back a draw of gold for the gold put in, once each.
using System;
using System.Collections.Generic;
using System.Linq;

public sealed partial class GameServer
{
	sealed partial class Player
	{
		public int goldRecruits, goldHunts;
		public readonly Dictionary<string, int> drawn = new Dictionary<string, int>();
	}

	// Every event runs three days from the stand-in's start.
	static readonly DateTime eventStart = DateTime.Now.Date;
	static readonly DateTime eventEnd = eventStart.AddDays(3);
	static long EventLeft { get { return Math.Max(0, (long)(eventEnd - DateTime.Now).TotalMilliseconds); } }

	// The gift events: activity id, what counts, the steps' needs; a step gives 20 gold times its number.
	enum Gauge { Paid, GoldRecruits, GoldHunts, GoldSpent }
	static readonly Dictionary<string, (int activity, Gauge gauge, int[] needs)> giftEvents = new Dictionary<string, (int, Gauge, int[])>
	{
		["GetPayGift"] = (1, Gauge.Paid, new[] { 10, 50 }),
		["GetLookForGift"] = (2, Gauge.GoldRecruits, new[] { 1, 5 }),
		["GetPayDayGift"] = (3, Gauge.Paid, new[] { 6, 30, 100 }),
		["GetDailyPayGift"] = (4, Gauge.Paid, new[] { 6, 60 }),
		["GetHuntSoulGift"] = (5, Gauge.GoldHunts, new[] { 1, 5 }),
		["GetSpendGoldGift"] = (6, Gauge.GoldSpent, new[] { 100, 500 }),
	};

	// The total step of the pay-day gift (its id past the daily steps).
	const int payDayTotalGift = 10;
	const int caiShenGold = 50, juBaoPenGold = 50;

	static int Have(Player me, Gauge gauge)
	{
		switch (gauge)
		{
			case Gauge.Paid: return me.info.currentMoney;
			case Gauge.GoldRecruits: return me.goldRecruits;
			case Gauge.GoldHunts: return me.goldHunts;
			default: return me.info.todaySpendGold;
		}
	}

	static HuoDongGift Step(Player me, string ev, int id, int need)
	{
		int have = Have(me, giftEvents[ev].gauge);
		var gift = new HuoDongGift { id = id, count = Math.Min(have, need), needCount = need,
			ReceivedStatus = me.rewarded.Contains(ev + id) ? 2 : have >= need ? 1 : 0 };
		gift.rewarItemList.Add(new RewardItem { itemName = "item_gold", count = 20 * Math.Min(id, 5) });
		return gift;
	}

	static List<HuoDongGift> Steps(Player me, string ev)
	{
		return giftEvents[ev].needs.Select((need, i) => Step(me, ev, i + 1, need)).ToList();
	}

	// An event's time fields, as the client reads them: started (start 0), the milliseconds left as its end.
	static T Timed<T>(T resp, string ev)
	{
		var type = typeof(T);
		type.GetField("timesup").SetValue(resp, EventLeft > 0);
		type.GetField("activityID")?.SetValue(resp, ev == null ? 0 : giftEvents[ev].activity);
		type.GetField("endTime").SetValue(resp, EventLeft);
		type.GetField("startTimeString").SetValue(resp, eventStart.ToString("MM-dd HH:mm"));
		type.GetField("endTimeString").SetValue(resp, eventEnd.ToString("MM-dd HH:mm"));
		return resp;
	}

	// The main sync's events (Main.cs).
	void EventsSync(Player me, MainPBRespExt resp)
	{
		resp.payGiftResp = Timed(new PayGiftResp { huoDongGifts = Steps(me, "GetPayGift") }, "GetPayGift");
		resp.lookForGiftResp = Timed(new LookForGiftResp { huoDongGifts = Steps(me, "GetLookForGift") }, "GetLookForGift");
		resp.payDayGiftResp = Timed(new PayDayGiftResp { huoDongGifts = Steps(me, "GetPayDayGift"),
			totalGift = Step(me, "GetPayDayGift", payDayTotalGift, 200) }, "GetPayDayGift");
		resp.dailyPayGiftResp = Timed(new DailyPayGiftResp { huoDongGifts = Steps(me, "GetDailyPayGift") }, "GetDailyPayGift");
		resp.huntSoulGiftResp = Timed(new HuntSoulGiftResp { huoDongGifts = Steps(me, "GetHuntSoulGift") }, "GetHuntSoulGift");
		resp.spendGoldGiftResp = Timed(new SpendGoldGiftResp { huoDongGifts = Steps(me, "GetSpendGoldGift") }, "GetSpendGoldGift");
		resp.caiShenResp = CaiShen(me);
		resp.fightRewardResp = FightRewards(me);
		resp.showGiftCode = true;
		MiniGamesSync(resp);
	}

	// The time sync's event times (Main.cs).
	static void EventTimes(LoadTimeResp resp)
	{
		resp.payGiftEndTime = resp.lookForGiftEndTime = resp.payDayGiftEndTime = resp.dailyPayGiftEndTime
			= resp.huntSoulGiftEndTime = resp.spendGoldGiftEndTime = EventLeft;
	}

	// Claiming a gift step: refused (with the step as it stands) unless reached and not yet taken.
	GetHuoDongGiftResp HuoDongGift(string ev, GetHuoDongGiftReq req)
	{
		Player me = Me;
		var (activity, _, needs) = giftEvents[ev];
		int need = req.giftID == payDayTotalGift && ev == "GetPayDayGift" ? 200 : req.giftID >= 1 && req.giftID <= needs.Length ? needs[req.giftID - 1] : -1;
		if (need < 0 || req.activityID != activity)
			Reject("NoGift");
		HuoDongGift gift = Step(me, ev, req.giftID, need);
		var resp = Fill(new GetHuoDongGiftResp { gift = gift, playerInfo = me.info });
		if (gift.ReceivedStatus != 1 || EventLeft == 0)
			return resp;
		me.rewarded.Add(ev + req.giftID);
		me.info.gold += gift.rewarItemList.Sum(r => r.count);
		gift.ReceivedStatus = 2;
		resp.success = true;
		return resp;
	}

	[Cmd("GetPayGift")]
	GetHuoDongGiftResp PayGiftStep(GetHuoDongGiftReq req) { return HuoDongGift("GetPayGift", req); }

	[Cmd("GetLookForGift")]
	GetHuoDongGiftResp LookForGiftStep(GetHuoDongGiftReq req) { return HuoDongGift("GetLookForGift", req); }

	[Cmd("GetPayDayGift")]
	GetHuoDongGiftResp PayDayGiftStep(GetHuoDongGiftReq req) { return HuoDongGift("GetPayDayGift", req); }

	[Cmd("GetDailyPayGift")]
	GetHuoDongGiftResp DailyPayGiftStep(GetHuoDongGiftReq req) { return HuoDongGift("GetDailyPayGift", req); }

	[Cmd("GetHuntSoulGift")]
	GetHuoDongGiftResp HuntSoulGiftStep(GetHuoDongGiftReq req) { return HuoDongGift("GetHuntSoulGift", req); }

	[Cmd("GetSpendGoldGift")]
	GetHuoDongGiftResp SpendGoldGiftStep(GetHuoDongGiftReq req) { return HuoDongGift("GetSpendGoldGift", req); }

	[Cmd("LoadLookForGift")]
	LookForGiftResp LoadLookForGift(ServerAccept req)
	{
		return Timed(new LookForGiftResp { huoDongGifts = Steps(Me, "GetLookForGift") }, "GetLookForGift");
	}

	[Cmd("LoadHuntSoulGift")]
	HuntSoulGiftResp LoadHuntSoulGift(ServerAccept req)
	{
		return Timed(new HuntSoulGiftResp { huoDongGifts = Steps(Me, "GetHuntSoulGift") }, "GetHuntSoulGift");
	}

	// What recruiting (DoLookFor) and hunting souls (DoHuntSoul) with gold count for their gifts (Jobs.cs).
	static void Recruited(Player me, LookForReq req, LookForRespExt resp)
	{
		Done(me, "huntsoul", req.count);
		if (!req.isSilverLookFor)
			me.goldRecruits += req.count;
		resp.totalGoldLookForCount = me.goldRecruits;
	}

	static void Hunted(Player me, HuntSoulReq req, HuntSoulResp resp)
	{
		if (!req.isSilverHuntSoul)
			me.goldHunts += req.count;
		resp.todayHuntSoulCount = me.goldHunts;
	}

	// The zone's other players' draws that the CaiShen and JuBaoPen panels list, and the player's own once drawn.
	List<(string name, int put, int got)> Draws(Player me, string ev)
	{
		var draws = Rivals(3).Where(p => p != me).Take(2).Select((p, i) => (p.info.nickName, 50, 60 + 20 * i)).ToList();
		if (me.rewarded.Contains(ev))
			draws.Insert(0, (me.info.nickName, 50, me.drawn[ev]));
		return draws;
	}

	CaiShenResp CaiShen(Player me)
	{
		var resp = Timed(Fill(new CaiShenResp { needGold = caiShenGold, allRecieved = me.rewarded.Contains("caishen") }), null);
		foreach (var d in Draws(me, "caishen"))
			resp.rewardItemList.items.Add(new CaiShenRewardItem { playerName = d.name, useGold = d.put, rewardGold = d.got });
		return resp;
	}

	JuBaoPenResp JuBaoPen(Player me)
	{
		var resp = Timed(Fill(new JuBaoPenResp { needGold = juBaoPenGold, allRecieved = me.rewarded.Contains("jubaopen") }), null);
		foreach (var d in Draws(me, "jubaopen"))
			resp.rewardItemList.items.Add(new JuBaoPenRewardItem { playerName = d.name, useGold = d.put, rewardGold = d.got });
		return resp;
	}

	// A draw of 1 to 3 times the gold put in, once.
	bool Draw(Player me, string ev, int put, out int got)
	{
		got = 0;
		if (me.rewarded.Contains(ev) || me.info.gold < put || EventLeft == 0)
			return false;
		got = put * random.Next(1, 4);
		me.info.gold += got - put;
		me.info.todaySpendGold += put;
		me.rewarded.Add(ev);
		me.drawn[ev] = got;
		return true;
	}

	[Cmd("RefreshCaiShen")]
	CaiShenResp RefreshCaiShen(ServerAccept req) { return CaiShen(Me); }

	[Cmd("RewardCaiShen")]
	RewardCaiShenResp RewardCaiShen(ServerAccept req)
	{
		Player me = Me;
		bool ok = Draw(me, "caishen", caiShenGold, out int got);
		return new RewardCaiShenResp { success = ok, rewardGold = got, resp = CaiShen(me), playerInfo = me.info };
	}

	[Cmd("RefreshJuBaoPen")]
	JuBaoPenResp RefreshJuBaoPen(ServerAccept req) { return JuBaoPen(Me); }

	[Cmd("RewardJuBaoPen")]
	RewardJuBaoPenResp RewardJuBaoPen(ServerAccept req)
	{
		Player me = Me;
		bool ok = Draw(me, "jubaopen", juBaoPenGold, out int got);
		return new RewardJuBaoPenResp { success = ok, rewardGold = got, resp = JuBaoPen(me), playerInfo = me.info };
	}

	// The fight rewards: steps of the five strongest generals' fight.
	static readonly int[] fightSteps = { 300, 1000, 3000 };

	static int TopFight(Player me)
	{
		return me.wuJiangs.Select(w => w.fight).OrderByDescending(f => f).Take(5).Sum();
	}

	static FightRewardItem FightStep(Player me, int need)
	{
		bool taken = me.rewarded.Contains("fight" + need);
		var item = new FightRewardItem { needFight = need, received = taken, totalCount = 1, leaveCount = taken ? 0 : 1 };
		item.rewardItemList.Add(new RewardItem { itemName = "item_gold", count = need / 10 });
		return item;
	}

	static FightRewardResp FightRewards(Player me)
	{
		var resp = new FightRewardResp { items = fightSteps.Select(n => FightStep(me, n)).ToList() };
		resp.allReceived = resp.items.All(i => i.received);
		return resp;
	}

	[Cmd("GetFightReward")]
	GetFightRewardResp FightReward(GetFightRewardReq req)
	{
		Player me = Me;
		var resp = Fill(new GetFightRewardResp { playerInfo = me.info });
		if (!fightSteps.Contains(req.fight))
			Reject("NoGift");
		resp.status = (int)(me.rewarded.Contains("fight" + req.fight) ? EFightRewardStatus.RECEIVED
			: TopFight(me) < req.fight ? EFightRewardStatus.FIGHT_NOTENOUGH : EFightRewardStatus.SUCCESS);
		if (resp.status == (int)EFightRewardStatus.SUCCESS)
		{
			me.rewarded.Add("fight" + req.fight);
			me.info.gold += req.fight / 10;
		}
		resp.item = FightStep(me, req.fight);
		resp.allReceived = FightRewards(me).allReceived;
		return resp;
	}
}
