// Stand-in for the game's server: recruiting, chat, friends, bag, sign-in and pay.
using System;
using System.Collections.Generic;
using System.Linq;

public sealed partial class GameServer
{
	static readonly string[] recruitPool = { "wujiang_liubei", "wujiang_zhangfei", "wujiang_sunjian", "wujiang_sunshangxiang", "wujiang_guanyu" };
	readonly Random random = new Random(1);
	readonly List<ChatDetail> chat = new List<ChatDetail>();
	readonly List<Tuple<string, string, ChatDetail>> singleChat = new List<Tuple<string, string, ChatDetail>>();
	int orderSerial;

	// Paid by a test's own call: CheckOrder answers success for this order from then on.
	public void SetOrderPaid(string serialNum)
	{
		lock (commands)
			foreach (var p in accounts.Values.SelectMany(a => a.players.Values).Where(p => p.orders.ContainsKey(serialNum)))
				p.orders[serialNum] = true;
	}

	// The prices that recruiting and hunting souls announce (the client checks gold against them) and charge.
	static LookForInitResp LookForPrices()
	{
		return new LookForInitResp { money = 100, tenMoney = 900, silverMoney = 10000, silverTenMoney = 90000 };
	}

	sealed partial class Player
	{
		public DateTime freeDrawAt;
		public readonly Dictionary<string, int> orderPacks = new Dictionary<string, int>();
	}

	// The prices, and the day's free gold draw: whether it is there and the milliseconds left to it (once drawn, the next
	// day's; a new player's first comes on its second day).
	LookForInitResp LookForInit(Player me)
	{
		if (me.freeDrawAt == default(DateTime))
			me.freeDrawAt = PlayerNow.Date.AddDays(1);
		LookForInitResp init = LookForPrices();
		init.nextFreeTime = Math.Max(0, (long)(me.freeDrawAt - PlayerNow).TotalMilliseconds);
		init.isFree = init.nextFreeTime == 0;
		return init;
	}

	static HuntSoulInitResp HuntSoulPrices()
	{
		return new HuntSoulInitResp { money = 100, tenMoney = 900, silverMoney = 10000, silverTenMoney = 90000 };
	}

	bool Pay(Player me, bool silver, int count)
	{
		LookForInitResp price = LookForPrices();
		int cost = silver ? (count >= 10 ? price.silverTenMoney : price.silverMoney * count) : (count >= 10 ? price.tenMoney : price.money * count);
		if (silver ? me.info.silver < cost : me.info.gold < cost)
			return false;
		if (silver)
			me.info.silver -= cost;
		else
			me.info.gold -= cost;
		me.info.todaySpendGold += silver ? 0 : cost;
		return true;
	}

	[Cmd("DoLookFor")]
	LookForRespExt LookFor(LookForReq req)
	{
		Player me = Me;
		var resp = Fill(new LookForRespExt());
		resp.resp.type = LookForResp.Result_noMoney;
		bool free = !req.isSilverLookFor && req.count == 1 && LookForInit(me).isFree;
		if (free || Pay(me, req.isSilverLookFor, req.count))
		{
			if (free)
				me.freeDrawAt = PlayerNow.Date.AddDays(1);
			resp.resp.type = LookForResp.Result_success;
			Recruited(me, req, resp);
			for (int i = 0; i < req.count; i++)
			{
				string name = recruitPool[random.Next(recruitPool.Length)];
				WuJiangBase owned = me.wuJiangs.FirstOrDefault(w => w.name == name);
				if (owned == null)
					me.wuJiangs.Add(NewGeneral(name));
				else
					owned.soulCount += 10;
				resp.resp.wuJiangs.Add(Fill(new LookForRespItem { name = owned == null ? name : "soul_" + name, count = owned == null ? 1 : 10, star = 1, isNew = owned == null }));
			}
		}
		resp.initResp = LookForInit(me);
		resp.resp.coolDown = resp.initResp.nextFreeTime;
		resp.infos.AddRange(me.wuJiangs);
		resp.playerInfo = me.info;
		return resp;
	}

	[Cmd("DoHuntSoul")]
	HuntSoulResp HuntSoul(HuntSoulReq req)
	{
		Player me = Me;
		// coolDown is the time to the next free draw, which the client keeps as the recruit's.
		var resp = Fill(new HuntSoulResp { type = HuntSoulResp.Result_noMoney, playerInfo = me.info, resp = HuntSoulPrices(), coolDown = LookForInit(me).nextFreeTime });
		if (!Pay(me, req.isSilverHuntSoul, req.count))
			return resp;
		resp.type = HuntSoulResp.Result_success;
		resp.hasMoney = true;
		Hunted(me, req, resp);
		for (int i = 0; i < req.count; i++)
		{
			var soul = NewSoul(me, random.Next(1, 5), 1);
			me.fightSouls.Add(soul);
			resp.addFightSouls.Add(soul);
			resp.items.Add(new HuntSoulRespItem { name = "fightsoul_" + soul.type + "_" + soul.star, count = 1 });
		}
		return resp;
	}

	[Cmd("doChat")]
	ChatInfo DoChat(DoChatReq req)
	{
		Player me = Me;
		PackageItemInfo horn = me.items.FirstOrDefault(i => i.itemId == "item_xiaohao_xiaolaba" && i.count > 0);
		if (string.IsNullOrEmpty(req.content) || horn == null)
			Reject("EmptyChat");
		horn.count--;
		chat.Add(new ChatDetail { sender = me.info.nickName, context = req.content, time = Now.ToString(), senderId = me.info.playerId, textureName = me.info.headTexture });
		ChatInfo resp = ChatAnswer(me);
		resp.num_xiaolaba = horn.count;
		return resp;
	}

	[Cmd("syncChatInfo")]
	ChatInfo SyncChat(SysChatReq req)
	{
		return ChatAnswer(Me);
	}

	ChatInfo ChatAnswer(Player me, string friendId = null)
	{
		var resp = Fill(new ChatInfo { time = Now.ToString(), headTex = me.info.headTexture });
		var lines = friendId == null ? chat.Where(c => !me.blocked.Contains(c.senderId))
			: singleChat.Where(c => c.Item1 == me.info.playerId && c.Item2 == friendId || c.Item1 == friendId && c.Item2 == me.info.playerId).Select(c => c.Item3);
		foreach (var c in lines)
			resp.detailList.Add(new ChatDetail { sender = c.sender, context = c.context, time = c.time, senderId = c.senderId, textureName = c.textureName,
				isMy = c.senderId == me.info.playerId, isFriend = me.friends.Contains(c.senderId) });
		return resp;
	}

	[Cmd("DoSingleChat")]
	ChatInfo DoSingleChat(SingleChatReq req)
	{
		Player me = Me, friend = Find(req.friendId);
		if (friend == null || string.IsNullOrEmpty(req.content) || friend.blocked.Contains(me.info.playerId))
			Reject("ChatNotAllowed");
		singleChat.Add(Tuple.Create(me.info.playerId, req.friendId, new ChatDetail { sender = me.info.nickName, context = req.content, time = Now.ToString(),
			senderId = me.info.playerId, textureName = me.info.headTexture }));
		return ChatAnswer(me, req.friendId);
	}

	[Cmd("SysSingleChat")]
	ChatInfo SyncSingleChat(SysSingleChatReq req)
	{
		return ChatAnswer(Me, req.friendId);
	}

	[Cmd("chooseChatHead")]
	ChatInfo ChooseHead(ChooseHeadReq req)
	{
		Player me = Me;
		if (me.wuJiangs.All(w => w.name != req.wuJiangId))
			Reject("NoWuJiang");
		me.info.headTexture = req.wuJiangId;
		return ChatAnswer(me);
	}

	[Cmd("BlockPlayer")]
	BlockPlayerResp Block(BlockPlayerReq req)
	{
		Player me = Me;
		if (Find(req.playerId) != null && !me.blocked.Contains(req.playerId))
			me.blocked.Add(req.playerId);
		return Blocked(me);
	}

	[Cmd("UnBlockPlayer")]
	BlockPlayerResp Unblock(BlockPlayerReq req)
	{
		Player me = Me;
		me.blocked.Remove(req.playerId);
		return Blocked(me);
	}

	BlockPlayerResp Blocked(Player me)
	{
		var resp = Fill(new BlockPlayerResp());
		resp.blockPlayers.AddRange(me.blocked.Select(id => BaseInfoOf(Find(id))));
		return resp;
	}

	[Cmd("CheckFriends")]
	InitFriendResp CheckFriends(ServerAccept req)
	{
		Player me = Me;
		var resp = Fill(new InitFriendResp { hasApply = me.applies.Count > 0, maxCount = 50 });
		resp.friends.AddRange(me.friends.Select(id => FriendOf(Find(id))));
		resp.myInfo = BaseInfoOf(me);
		return resp;
	}

	[Cmd("CheckApplies")]
	InitApplyResp CheckApplies(ServerAccept req)
	{
		var resp = Fill(new InitApplyResp());
		resp.applies.AddRange(Me.applies.Select(id => RecordOf(Find(id))));
		return resp;
	}

	[Cmd("RefreshFriend")]
	RefreshFriendResp RefreshFriend(ServerAccept req)
	{
		Player me = Me;
		var resp = Fill(new RefreshFriendResp());
		resp.players.AddRange(ZonePlayers.Where(p => p != me && !me.friends.Contains(p.info.playerId)).Take(10).Select(RecordOf));
		return resp;
	}

	[Cmd("SearchFriend")]
	SearchResult SearchFriend(SingleReq req)
	{
		Player p = Find(req.playerId);
		return Fill(new SearchResult { status = p == null ? 1 : 0, record = p == null ? null : RecordOf(p) });
	}

	[Cmd("SingleApply")]
	SingleApplyResp SingleApply(SingleReq req)
	{
		Player me = Me, p = Find(req.playerId);
		if (p == null || p == me || me.friends.Contains(p.info.playerId))
			return new SingleApplyResp { status = 1 };
		if (!p.applies.Contains(me.info.playerId))
			p.applies.Add(me.info.playerId);
		return new SingleApplyResp { status = 0 };
	}

	[Cmd("SingleAgree")]
	SingleAgreeResp SingleAgree(SingleReq req)
	{
		Player me = Me, p = Find(req.playerId);
		if (p == null || !me.applies.Remove(p.info.playerId))
			return new SingleAgreeResp();
		me.friends.Add(p.info.playerId);
		p.friends.Add(me.info.playerId);
		return new SingleAgreeResp { friend = FriendOf(p) };
	}

	[Cmd("AgreeAll")]
	AllAgreeResp AgreeAll(ServerAccept req)
	{
		Player me = Me;
		var resp = Fill(new AllAgreeResp());
		foreach (var p in me.applies.Select(Find).Where(p => p != null))
		{
			me.friends.Add(p.info.playerId);
			p.friends.Add(me.info.playerId);
			resp.friends.Add(FriendOf(p));
		}
		me.applies.Clear();
		return resp;
	}

	[Cmd("RefuseOnce")]
	ServerAccept Refuse(ServerAccept req)
	{
		Player me = Me;
		if (string.IsNullOrEmpty(req.accStr))
			me.applies.Clear();
		else
			me.applies.Remove(req.accStr);
		return Fill(new ServerAccept());
	}

	[Cmd("DeleteFriend")]
	ServerAccept DeleteFriend(DeleteFriendReq req)
	{
		Player me = Me;
		foreach (var id in req.ids)
		{
			me.friends.Remove(id);
			Find(id)?.friends.Remove(me.info.playerId);
		}
		return Fill(new ServerAccept());
	}

	static PlayerRecord RecordOf(Player p)
	{
		return new PlayerRecord { playerId = p.info.playerId, nickName = p.info.nickName, headTexture = p.info.headTexture, level = p.info.Level, vipLevel = p.info.VipLevel, loginTime = "" };
	}

	static FriendRecord FriendOf(Player p)
	{
		return new FriendRecord { playerId = p.info.playerId, nickName = p.info.nickName, headTexture = p.info.headTexture, level = p.info.Level, vipLevel = p.info.VipLevel, loginTime = "" };
	}

	[Cmd("useItem")]
	PackageResp UseItem(PackageUseItem req)
	{
		Player me = Me;
		PackageItemInfo item = me.items.FirstOrDefault(i => i.itemId == req.itemId && i.count > 0);
		if (item == null)
			return Rejected<PackageResp>("NoItem");
		int used = req.isBatchUse ? item.count : 1;
		item.count -= used;
		UseItem(me, item.itemId, used);
		return Bag(me);
	}

	[Cmd("sellItem")]
	PackageResp SellItem(PackageSellItem req)
	{
		Player me = Me;
		PackageItemInfo item = me.items.FirstOrDefault(i => i.itemId == req.itemId);
		if (item == null || req.sellCount <= 0 || item.count < req.sellCount)
			return Rejected<PackageResp>("NoItem");
		item.count -= req.sellCount;
		me.info.silver += (long)item.price * req.sellCount;
		return Bag(me);
	}

	[Cmd("sellItems")]
	PackageResp SellItems(PackageSellItems req)
	{
		Player me = Me;
		foreach (var item in me.items.Where(i => req.itemIds.Contains(i.itemId)))
		{
			me.info.silver += (long)item.price * item.count;
			item.count = 0;
		}
		return Bag(me);
	}

	PackageResp Bag(Player me)
	{
		var resp = Fill(new PackageResp { success = true, playerInfo = me.info });
		resp.items.AddRange(me.items);
		me.items.RemoveAll(i => i.count <= 0);
		resp.infos.AddRange(me.wuJiangs);
		return resp;
	}

	[Cmd("SignToday")]
	SignResp SignToday(SignReq req)
	{
		Player me = Me;
		if (me.signedDay == PlayerNow.Date)
			return Rejected<SignResp>("AlreadySigned");
		if (req.day != me.signCount + 1)
			return Rejected<SignResp>("NotSignDay");
		me.signedDay = PlayerNow.Date;
		me.signCount++;
		RewardItem reward = SignRewardOf(req.day);
		var resp = new SignResp { success = true, signStatus = 2, monthSignTotal = me.signCount, playerInfo = me.info,
			totalSignReward = SignInit(me).totalSignReward };
		if (reward.itemName == "money_silver")
			me.info.silver += reward.count;
		else
		{
			resp.info = me.wuJiangs.First(w => "soul_" + w.name == reward.itemName);
			resp.info.soulCount += reward.count;
		}
		return Fill(resp);
	}

	static RewardItem SignRewardOf(int day)
	{
		return day % 7 == 0 ? new RewardItem { itemName = "soul_wujiang_zhangfei", count = 5 } : new RewardItem { itemName = "money_silver", count = 1000 };
	}

	// The month's sign-in rewards: signed days 2, the day that can be signed today (on the player's clock) 1, later days 0.
	SignInitResp SignInit(Player me)
	{
		var resp = Fill(new SignInitResp { monthSignTotal = me.signCount, month = PlayerNow.Month });
		bool canSign = me.signedDay != PlayerNow.Date;
		for (int day = 1; day <= 30; day++)
			resp.signRewards.Add(new SignReward { day = day, signStatus = day <= me.signCount ? 2 : day == me.signCount + 1 && canSign ? 1 : 0,
				rewardItem = SignRewardOf(day) });
		resp.totalSignReward = new TotalSignReward { currentDay = me.signCount, needDay = 7,
			status = me.rewarded.Contains("totalSign") ? 2 : me.signCount >= 7 ? 1 : 0 };
		resp.totalSignReward.rewarItemList.Add(new RewardItem { itemName = "item_gold", count = 50 });
		return resp;
	}

	[Cmd("CreateOnlyOrder")]
	CreateOrderResp CreateOrder(CreateOrderReq req)
	{
		string serial = "order" + (++orderSerial);
		Me.orders[serial] = false;
		Me.orderPacks[serial] = req.productId;
		return new CreateOrderResp { created = true, serialNum = serial };
	}

	// A paid order of a listed pack credits its gold (with the first top-up's bonus, or a later one's extra) and its price
	// towards the VIP levels; the answer carries the pay gifts, cards and top-up events as they then stand.
	[Cmd("CheckOrder", "checkOrder")]
	CheckOrderResp CheckOrder(CheckOrderReq req)
	{
		Player me = Me;
		var resp = Fill(new CheckOrderResp { success = false, playerInfo = me.info, oldLevel = me.info.VipLevel });
		string paid = me.orders.Where(o => o.Value).Select(o => o.Key).FirstOrDefault();
		if (paid != null)
		{
			var state = new MainPBRespExt();
			PayState(me, state);
			GiftItem pack = state.gifts.Find(g => g.id == me.orderPacks[paid]);
			me.orders.Remove(paid);
			if (pack != null)
			{
				me.info.gold += pack.count + (pack.isFirstPay ? pack.firstAddCount : pack.addCount);
				me.info.currentMoney += (int)pack.price;
			}
			while (me.info.currentMoney >= me.info.nextVipNeedMoney)
			{
				me.info.VipLevel++;
				me.info.nextVipNeedMoney *= 10;
			}
			resp.success = true;
			state = new MainPBRespExt();
			PayState(me, state);
			EventsSync(me, state);
			resp.giftItems = state.gifts;
			resp.firstPay = state.firstPayGift;
			resp.monthCard = state.monthCard;
			resp.lifeTimeCardResp = state.lifeTimeCardResp;
			resp.vipGiftResp = state.vipGiftResp;
			resp.vipLevelGiftResp = state.vipLevelGiftResp;
			resp.growthFundResp = state.growthFundResps[0];
			resp.payGiftResp = state.payGiftResp;
			resp.payDayGiftResp = state.payDayGiftResp;
			resp.dailyPayGiftResp = state.dailyPayGiftResp;
		}
		return resp;
	}
}
