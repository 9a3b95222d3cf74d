// Stand-in for the game's server: the main screen's sync, guide progress, time, notices and chat.
using System;
using System.Linq;
using ProtoTest;

public sealed partial class GameServer
{
	static long Now { get { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); } }

	// The game's VipRight table runs to VIP 5.
	const int maxVipLevel = 5;

	// What the stand-in announces: the notice and activity pages after login, the system notices that scroll
	// over the main screen and the centre notices, each shown for its seconds.
	const string notice = "Welcome, my lord. Zones 1 and 2 are open.";
	const string activity = "Sign in every day for gold and items.";
	static readonly string[] sysNotices = { "Zone 2 is open to new players.", "Win campaign stages to raise your level." };
	static readonly CenterNoticeItem[] centerNotices = { new CenterNoticeItem { content = "The arena is open: challenge the players above you.", seconds = 3 },
		new CenterNoticeItem { content = "Recruit generals in the tavern.", seconds = 3 } };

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

	// Whether the main sync has the main screen open the event window: the GAMESERVER_HUODONG setting (1), or a test's own call.
	public bool MainHuoDong = Environment.GetEnvironmentVariable("GAMESERVER_HUODONG") == "1";

	// Answered with today's tasks too (DailyTasks.cs).
	[Cmd("syncMainInfo")]
	ObjPackage<MainPBRespExt> SyncMainInfo(MainPBReq req)
	{
		Player me = Me;
		RecoverSkillNum(me);
		var resp = Fill(new MainPBRespExt { lookForInit = LookForInit(me), huntSoulInitResp = HuntSoulPrices() });
		resp.resp.playerInfo = me.info;
		resp.resp.formation = me.formation;
		resp.wuJiangs.AddRange(me.wuJiangs);
		resp.packageItems.AddRange(me.items);
		resp.fightSouls.AddRange(me.fightSouls);
		resp.yaoShuis.AddRange(yaoShuiKinds);
		resp.wuJiangKillItems.AddRange(killItemKinds);
		resp.sysInfo.maxWuJiangLevel = maxWuJiangLevel;
		resp.sysInfo.maxKillLevel = maxKillLevel;
		resp.sysInfo.maxEquipLevel = maxEquipLevel;
		resp.sysInfo.maxEquipStar = maxEquipStar;
		resp.sysInfo.unlockBookTechLevel = 1;
		resp.sysInfo.unlockExclusiveForgeLevel = 1;
		// Biographies open as the playerCourse table's row says: at level 1, once stage 1-1 is won (level id 1).
		resp.sysInfo.unlockLiezhuanLevel = 1;
		resp.sysInfo.unlockLiezhuanLevelId = 1;
		resp.sysInfo.inheritItemId = "item_chuanchengling";
		resp.sysInfo.wuJiangInheritCostArr.AddRange(Enumerable.Range(0, maxEquipStar + 1));
		resp.storeRefreshItems.AddRange(StoreRefreshTimes());
		resp.showGoalTask = GoalTasks(null).tasks.Any(t => t.status != 3);
		resp.sysInfo.maxWuJiangStar = maxWuJiangStar;
		resp.sysInfo.maxSkillLevel = maxSkillLevel;
		SoulLimits(resp.sysInfo);
		int stage = CurrentStage(me);
		resp.currentDaGuanID = stage / 100;
		resp.currentXiaoGuanID = stage % 100;
		for (int c = 1; c <= chapters; c++)
			resp.pveDaGuanIndex.Add(ChapterIndex(me, c));
		resp.pveDaGuanDetails.Add(Chapter(me, stage / 100));
		CampaignSync(me, resp);
		LieZhuanSync(me, resp);
		ExploreSync(me, resp);
		resp.signInitResp = SignInit(me);
		resp.mowang = MoWang(me);
		resp.mowangRewards.AddRange(LadderRewards());
		resp.xianren = XianRen(me);
		resp.limitBossResp = LimitBoss(me);
		resp.initHuBaoResp = InitHuBao(me);
		resp.mails = MailsOf(me);
		resp.serverTime = Now;
		AlwaysAttackSync(me, resp);
		resp.hengSaoInitPb = HengSaoOf(me);
		resp.qunxiong = QunXiongOf(me);
		resp.tongTianInitResp = TongTianOf(me);
		resp.pvpInfo = PvpInfo(me);
		resp.rewards.AddRange(LadderRewards());
		resp.wangZheInfo = WangZhePb(me);
		resp.refreshTime = refreshSeconds;
		resp.showMainHuoDong = MainHuoDong;
		resp.sysInfo.maxVipLevel = maxVipLevel;
		for (int vip = 0; vip <= maxVipLevel; vip++)
		{
			resp.sysInfo.buyCountList.Add(BuyCounts(vip));
			resp.sysInfo.vipLevelInfos.Add(new VIPLevelInfo { vip = vip, alwaysAttackCount = 3 + vip / 3, tongTianCount = 1 + vip / 5 });
		}
		ShopAndGiftsSync(me, resp);
		EventsSync(me, resp);
		return WithTasks(me, resp);
	}

	// Seconds between the client's time syncs (loadTime).
	const int refreshSeconds = 5;

	// Answered with today's tasks (DailyTasks.cs).
	[Cmd("loadTime")]
	ObjPackage<LoadTimeResp> LoadTime(ServerAccept req)
	{
		var resp = Fill(new LoadTimeResp());
		Player me = Me;
		RecoverSkillNum(me);
		resp.playerInfo = me.info;
		resp.nextFreeTime = LookForInit(me).nextFreeTime;
		resp.hasMail = me.mails.Any(m => m.status == PlayerMailDetail.Status_New);
		resp.mails = MailsOf(me);
		resp.serverTime = Now;
		resp.refreshTime = refreshSeconds;
		resp.freePowerTimes.AddRange(FreePowerOf(me).times);
		EventTimes(resp);
		return WithTasks(me, resp);
	}

	[Cmd("syncSysInfo")]
	SysNoticeEx SyncSysInfo(ServerAccept req)
	{
		var resp = Fill(new SysNoticeEx());
		resp.playerInfo = Me.info;
		resp.notice.noticeList.AddRange(sysNotices);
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
		LoggedIn();
		var resp = Fill(new CenterNotice());
		resp.noticeList.AddRange(centerNotices);
		return resp;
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
