// Stand-in for the game's server: formation, store, buying silver and stamina (counted a day on the player's clock by
// VIP level), free stamina, the bag items' use and sign rewards.
using System;
using System.Collections.Generic;
using System.Linq;

public sealed partial class GameServer
{
	static readonly string[] storeItems = { "item_xiaohao_saodangling", "item_xiaohao_jingyan_3", "item_tongyongcailiao1",
		"item_xiaohao_xiaolaba", "item_lookfor_1", "item_xiaohao_huanqian" };

	[Cmd("ChangeFormation")]
	Formation ChangeFormation(ChangeFormationReq req)
	{
		Player me = Me;
		if (req.wuJiangs.Any(n => !string.IsNullOrEmpty(n) && me.wuJiangs.All(w => w.name != n)))
			Reject("NoWuJiang");
		me.formation = Fill(new Formation { name = req.formationName ?? "" });
		me.formation.wuJiangs.AddRange(req.wuJiangs);
		return me.formation;
	}

	[Cmd("InitStore")]
	StoreResp InitStore(StoreReq req)
	{
		return StoreOf(Me, req.typeId);
	}

	[Cmd("RefreshStore")]
	StoreRefreshResp RefreshStore(StoreReq req)
	{
		Player me = Me;
		if (me.info.gold < 20)
			return Rejected<StoreRefreshResp>("NoGold");
		me.info.gold -= 20;
		me.bought.RemoveWhere(id => id / 100 == StoreNo(req.typeId));
		return new StoreRefreshResp { success = true, playerInfo = me.info, storeResp = StoreOf(me, req.typeId) };
	}

	[Cmd("buyStoreItem")]
	StoreBuyItemResp BuyStoreItem(StoreBuyItemReq req)
	{
		Player me = Me;
		StoreItem item = req.id / 100 < 1 || req.id / 100 > storeTypes.Length ? null
			: StoreOf(me, storeTypes[req.id / 100 - 1]).items.FirstOrDefault(i => i.id == req.id);
		if (item == null || item.isBought || Money(me, item.typeId) < item.price)
			return Rejected<StoreBuyItemResp>("BuyFail");
		Money(me, item.typeId) -= item.price;
		me.bought.Add(item.id);
		PackageItemInfo owned = me.items.FirstOrDefault(i => i.itemId == item.itemId);
		if (owned == null)
			me.items.Add(owned = new PackageItemInfo { itemId = item.itemId, itemType = 1, price = item.price * 10 });
		owned.count += item.count;
		item.isBought = true;
		return Fill(new StoreBuyItemResp { success = true, playerInfo = me.info, item = owned, storeItem = item });
	}

	static readonly string[] storeTypes = { "yuanbao", "jjc", "gcbz", "wz", "jt", "hb", "shenmi", "jg" };

	static int StoreNo(string typeId)
	{
		return Array.IndexOf(storeTypes, typeId) + 1;
	}

	static ref int Money(Player me, string typeId)
	{
		switch (typeId)
		{
			case "jjc": return ref me.info.honor;
			case "gcbz": return ref me.info.popularity;
			case "wz": return ref me.info.moneyWZ;
			case "jt": return ref me.info.jt;
			case "hb": return ref me.info.hb;
			case "jg": return ref me.info.jg;
			default: return ref me.info.gold;
		}
	}

	// Each store refreshes at 9, 12, 18 and 21 o'clock; time counts down the milliseconds to a refresh still due today.
	static IEnumerable<StoreRefreshItem> StoreRefreshTimes()
	{
		DateTime now = DateTime.Now;
		foreach (string type in storeTypes)
			foreach (int hour in new[] { 9, 12, 18, 21 })
				yield return new StoreRefreshItem { typeId = type, time = (long)(now.Date.AddHours(hour) - now).TotalMilliseconds, timeStr = hour + ":00" };
	}

	StoreResp StoreOf(Player me, string typeId)
	{
		int no = StoreNo(typeId);
		var resp = Fill(new StoreResp { refreshTypeId = typeId, refreshMoney = 20 });
		for (int i = 1; i <= storeItems.Length; i++)
		{
			int id = no * 100 + i;
			// levelId -1: open from the start (the store locks an item until more stages are passed than its levelId).
			resp.items.Add(new StoreItem { id = id, typeId = typeId, itemId = storeItems[i - 1], price = 10 * i, count = 1, disCount = 10, isBought = me.bought.Contains(id),
				levelId = -1 });
		}
		return resp;
	}

	// Buying silver: 10 gold for 10000 silver, ten at once for 95; VIP 0 may buy 10 a day, each VIP level 5 more.
	static int SilverBuys(int vip) { return 10 + 5 * vip; }

	static BuySilver SilverOffer(Player me, bool ok)
	{
		return new BuySilver { price = 10, num = 10000, buyCount = me.silverBuys, totalCount = SilverBuys(me.info.VipLevel), success = ok,
			tenOldPrice = 100, tenPrice = 95, tenNum = 100000 };
	}

	[Cmd("BuySilver")]
	BuySilverResp BuySilver(BuyReq req)
	{
		Player me = Me;
		Today(me);
		int count = req.count == 10 ? 10 : 1;
		int price = count == 10 ? SilverOffer(me, true).tenPrice : SilverOffer(me, true).price;
		if (me.info.gold < price || me.silverBuys + count > SilverBuys(me.info.VipLevel))
			return Fill(new BuySilverResp { resp = SilverOffer(me, false), playerInfo = me.info });
		me.info.gold -= price;
		me.info.silver += 10000 * count;
		me.silverBuys += count;
		var resp = Fill(new BuySilverResp { resp = SilverOffer(me, true), multiple = 1, addSilver = 10000 * count, playerInfo = me.info });
		for (int i = 0; i < count; i++)
			resp.results.Add(new BuySilverResult { multiple = 1, addSilver = 10000 });
		return resp;
	}

	// Buying stamina: 60 stamina for 50 gold, and 25 gold more for each buy already made today; VIP 0 may buy once a
	// day, each VIP level once more.
	static int PowerBuys(int vip) { return 1 + vip; }

	static BuyResp PowerOffer(Player me, bool ok)
	{
		return new BuyResp { price = 50 + 25 * me.powerBuys, num = 60, buyCount = me.powerBuys, totalCount = PowerBuys(me.info.VipLevel), success = ok };
	}

	[Cmd("BuyPower")]
	BuyPowerResp BuyPower(BuyReq req)
	{
		Player me = Me;
		Today(me);
		BuyResp offer = PowerOffer(me, true);
		if (me.info.gold < offer.price || me.powerBuys >= offer.totalCount)
			return new BuyPowerResp { resp = PowerOffer(me, false), playerInfo = me.info };
		me.info.gold -= offer.price;
		me.info.power += offer.num;
		me.powerBuys++;
		return new BuyPowerResp { resp = PowerOffer(me, true), playerInfo = me.info };
	}

	[Cmd("GetTotalSignReward")]
	GetTotalSignRewardResp TotalSignReward(ServerAccept req)
	{
		Player me = Me;
		if (me.signCount < 7 || !me.rewarded.Add("totalSign"))
			return Rejected<GetTotalSignRewardResp>("NoSignReward");
		me.info.gold += 50;
		return Fill(new GetTotalSignRewardResp { success = true, playerInfo = me.info, totalSignReward = SignInit(me).totalSignReward });
	}

	// Free stamina at noon (12 to 14 o'clock: eating melons, type 1) and in the evening (18 to 20: sleeping, type 2),
	// once in each on the player's clock.
	static readonly int[][] freePowerHours = { new[] { 1, 12, 14, 1 }, new[] { 2, 18, 20, 2 } };

	string FreePowerKey(int id) { return "freePower" + PlayerNow.ToString("yyyyMMdd") + id; }

	FreePowerResp FreePowerOf(Player me)
	{
		var resp = new FreePowerResp { allCount = freePowerHours.Length };
		foreach (int[] hours in freePowerHours)
		{
			DateTime start = PlayerNow.Date.AddHours(hours[1]), end = PlayerNow.Date.AddHours(hours[2]);
			var time = new FreePowerTime { id = hours[0], freePowerType = hours[3], received = me.rewarded.Contains(FreePowerKey(hours[0])),
				startTime = Math.Max(0, (long)(start - PlayerNow).TotalMilliseconds), endTime = Math.Max(0, (long)(end - PlayerNow).TotalMilliseconds) };
			resp.times.Add(time);
			if (time.received)
				resp.usedCount++;
			else if (time.startTime == 0 && time.endTime > 0)
			{
				resp.id = time.id;
				resp.freePowerType = time.freePowerType;
				resp.timesup = true;
			}
			else if (time.startTime > 0 && (resp.nextTime == 0 || time.startTime < resp.nextTime))
				resp.nextTime = time.startTime;
		}
		return resp;
	}

	[Cmd("GetFreePower")]
	GetFreePowerResp FreePower(GetFreePowerReq req)
	{
		Player me = Me;
		FreePowerResp free = FreePowerOf(me);
		if (!free.timesup || free.id != req.id || !me.rewarded.Add(FreePowerKey(req.id)))
			return Fill(new GetFreePowerResp { freePowerResp = free, playerInfo = me.info });
		// Eating melons gives 30 and one more for each tap, up to 60; sleeping gives 60.
		int power = free.freePowerType == 1 ? 30 + Math.Min(30, req.clickCount) : 60;
		me.info.power += power;
		return Fill(new GetFreePowerResp { success = true, addPower = power, freePowerResp = FreePowerOf(me), playerInfo = me.info });
	}

	// Items used in the bag: a stamina pill gives 30 stamina.
	const string staminaPill = "item_xiaohao_tili";

	static void UseItem(Player me, string itemId, int count)
	{
		if (itemId == staminaPill)
			me.info.power += 30 * count;
	}

	[Cmd("BuySaodangling")]
	BuySaodanglingResp BuySweepTokens(BuySaodanglingReq req)
	{
		Player me = Me;
		if (req.count <= 0 || me.info.gold < req.count)
			return Rejected<BuySaodanglingResp>("NoGold");
		me.info.gold -= req.count;
		PackageItemInfo item = me.items.FirstOrDefault(i => i.itemId == "item_xiaohao_saodangling");
		if (item == null)
			me.items.Add(item = new PackageItemInfo { itemId = "item_xiaohao_saodangling", itemType = 1, price = 1 });
		item.count += req.count;
		return new BuySaodanglingResp { success = true, playerInfo = me.info, item = item };
	}
}
