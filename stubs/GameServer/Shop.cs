// Stand-in for the game's server: formation, store, buying silver and stamina, task and sign rewards.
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

	[Cmd("BuySilver")]
	BuySilverResp BuySilver(BuyReq req)
	{
		Player me = Me;
		int count = req.count < 1 ? 1 : req.count;
		if (me.info.gold < 10 * count)
			return Fill(new BuySilverResp { playerInfo = me.info });
		me.info.gold -= 10 * count;
		me.info.silver += 10000 * count;
		me.silverBuys += count;
		var resp = Fill(new BuySilverResp { multiple = 1, addSilver = 10000 * count, playerInfo = me.info });
		resp.resp = new BuySilver { price = 10, num = 10000, buyCount = me.silverBuys, totalCount = 20, success = true, tenPrice = 100, tenNum = 100000, tenOldPrice = 100 };
		resp.results.Add(new BuySilverResult { multiple = 1, addSilver = 10000 * count });
		return resp;
	}

	[Cmd("BuyPower")]
	BuyPowerResp BuyPower(BuyReq req)
	{
		Player me = Me;
		bool ok = me.info.gold >= 50;
		if (ok)
		{
			me.info.gold -= 50;
			me.info.power += 60;
			me.powerBuys++;
		}
		return new BuyPowerResp { resp = new BuyResp { price = 50, num = 60, buyCount = me.powerBuys, totalCount = 10, success = ok }, playerInfo = me.info };
	}

	[Cmd("clickReward")]
	DailyTaskResp TaskReward(ServerAccept req)
	{
		Player me = Me;
		if (string.IsNullOrEmpty(req.accStr) || !me.rewarded.Add(req.accStr))
			return Rejected<DailyTaskResp>("AlreadyRewarded");
		int level = me.info.Level;
		me.info.silver += 1000;
		AddExp(me, 50);
		return Fill(new DailyTaskResp { success = true, levelup = me.info.Level > level, playerInfo = me.info });
	}

	[Cmd("GetTotalSignReward")]
	GetTotalSignRewardResp TotalSignReward(ServerAccept req)
	{
		Player me = Me;
		if (me.signCount < 7 || !me.rewarded.Add("totalSign"))
			return Rejected<GetTotalSignRewardResp>("NoSignReward");
		me.info.gold += 50;
		return Fill(new GetTotalSignRewardResp { success = true, playerInfo = me.info });
	}

	[Cmd("GetFreePower")]
	GetFreePowerResp FreePower(GetFreePowerReq req)
	{
		Player me = Me;
		if (!me.rewarded.Add("freePower" + System.DateTime.UtcNow.ToString("yyyyMMdd") + req.id))
			return Rejected<GetFreePowerResp>("FreePowerReceived");
		me.info.power += 60;
		return Fill(new GetFreePowerResp { success = true, addPower = 60, playerInfo = me.info });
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
