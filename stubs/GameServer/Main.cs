// Stand-in for the game's server: the main screen's sync, guide progress, time, notices and chat.
using System;
using System.Linq;
using ProtoTest;

public sealed partial class GameServer
{
	static long Now { get { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); } }

	[Cmd("CheckGuide")]
	GuideListPB CheckGuide(GuideListPB req)
	{
		Player me = Me;
		return Guides(me, me.guides ?? req);
	}

	[Cmd("GuideStepFinished")]
	GuideListPB GuideStepFinished(GuideFinishReq req)
	{
		return Guides(Me, req.guideList);
	}

	// The player's guide progress, with playerGuides[0] telling whether every guide is finished.
	static GuideListPB Guides(Player me, GuideListPB list)
	{
		me.guides = Fill(list ?? new GuideListPB());
		me.guides.playerGuides.Clear();
		me.guides.playerGuides.Add(Fill(new GuidePB { finished = me.guides.guides.All(g => g.finished) }));
		return me.guides;
	}

	[Cmd("syncMainInfo")]
	MainPBRespExt SyncMainInfo(MainPBReq req)
	{
		Player me = Me;
		var resp = Fill(new MainPBRespExt { lookForInit = LookForPrices(), huntSoulInitResp = HuntSoulPrices() });
		resp.resp.playerInfo = me.info;
		resp.resp.formation = me.formation;
		resp.wuJiangs.AddRange(me.wuJiangs);
		resp.packageItems.AddRange(me.items);
		resp.fightSouls.AddRange(me.fightSouls);
		resp.yaoShuis.AddRange(yaoShuiKinds);
		resp.sysInfo.maxWuJiangLevel = maxWuJiangLevel;
		resp.sysInfo.maxKillLevel = maxKillLevel;
		resp.storeRefreshItems.AddRange(StoreRefreshTimes());
		int[] golds = { 60, 300, 980, 1980, 3280, 6480 };
		for (int i = 0; i < golds.Length; i++)
			resp.gifts.Add(new GiftItem { id = i + 1, itemId = "gold", price = golds[i] / 10f, giftType = (int)GiftType.GT_COMMON,
				isCanBuy = true, isFirstPay = !me.orders.ContainsValue(true), count = golds[i], addCount = golds[i] / 10, firstAddCount = golds[i] });
		resp.showGoalTask = GoalTasks(null).tasks.Any(t => t.status != 3);
		resp.sysInfo.maxWuJiangStar = maxWuJiangStar;
		resp.sysInfo.maxSkillLevel = maxSkillLevel;
		int stage = CurrentStage(me);
		resp.currentDaGuanID = stage / 100;
		resp.currentXiaoGuanID = stage;
		for (int c = 1; c <= chapters; c++)
			resp.pveDaGuanIndex.Add(ChapterIndex(me, c));
		resp.pveDaGuanDetails.Add(Chapter(me, stage / 100));
		resp.signInitResp = SignInit(me);
		resp.mowang = MoWang(me);
		resp.xianren = XianRen(me);
		resp.limitBossResp = LimitBoss(me);
		resp.initHuBaoResp = InitHuBao(me);
		resp.mails = MailsOf(me);
		resp.serverTime = Now;
		for (int vip = 0; vip <= 15; vip++)
		{
			resp.sysInfo.vipLevelInfos.Add(new VIPLevelInfo { vip = vip, alwaysAttackCount = 3 + vip / 3, tongTianCount = 1 + vip / 5 });
			if (vip > 0)
				resp.vipLevelGiftResp.items.Add(Fill(new VIPLevelGiftItem { vipLevel = vip, status = 0, oriPrice = 100 * vip, nowPrice = 50 * vip,
					rewardItems = { new RewardItem { itemName = "item_gold", count = 100 * vip } } }));
		}
		return resp;
	}

	[Cmd("loadTime")]
	LoadTimeResp LoadTime(ServerAccept req)
	{
		var resp = Fill(new LoadTimeResp());
		Player me = Me;
		resp.playerInfo = me.info;
		resp.hasMail = me.mails.Any(m => m.status == PlayerMailDetail.Status_New);
		resp.mails = MailsOf(me);
		resp.serverTime = Now;
		return resp;
	}

	[Cmd("syncSysInfo")]
	SysNoticeEx SyncSysInfo(ServerAccept req)
	{
		var resp = Fill(new SysNoticeEx());
		resp.playerInfo = Me.info;
		resp.success = true;
		return resp;
	}

	[Cmd("getPlayerLevelUp")]
	PlayerLevelupInfoExt PlayerLevelUp(ServerAccept req)
	{
		var resp = Fill(new PlayerLevelupInfoExt());
		resp.power = Me.info.power;
		return resp;
	}

	[Cmd("getCenterNotice")]
	CenterNotice CenterNotice(ServerAccept req)
	{
		return Fill(new CenterNotice());
	}

	[Cmd("syncMainChatInfo")]
	MainChatInfo MainChat(MainChatReq req)
	{
		LoggedIn();
		var resp = Fill(new MainChatInfo());
		for (int i = req.requireOne ? Math.Max(0, chat.Count - 1) : 0; i < chat.Count; i++)
			resp.detailList.Add(new MainChatDetail { sender = chat[i].sender, context = chat[i].context, time = chat[i].time });
		return resp;
	}
}
