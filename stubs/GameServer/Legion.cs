// Stand-in for the game's server: legions (join, create, apply, approve, duties, settings, log, mail, quit,
// donations and red packets, tech).
using System;
using System.Collections.Generic;
using System.Linq;
using ProtoTest;

public sealed partial class GameServer
{
	sealed partial class LegionRec
	{
		public int id, level = 1, exp, needLevel = 1, addCond = 1, packetSerial;
		public string zone, name, flag, declaration = "";
		public bool mailSent;
		public readonly List<string> members = new List<string>();
		public readonly Dictionary<string, string> duties = new Dictionary<string, string>();
		public readonly List<string> applies = new List<string>();
		public readonly List<LegionLogVal> logs = new List<LegionLogVal>();
		public readonly List<PacketRec> packets = new List<PacketRec>();
		public readonly Dictionary<string, int[]> techs = new Dictionary<string, int[]>();

		public string Chief { get { return duties.First(d => d.Value == "Chief").Key; } }
	}

	// A red packet: the gold a member gave, shared out in equal parts to the first members who pick it.
	sealed class PacketRec
	{
		public int id, gold, parts;
		public string owner;
		public readonly List<LegionPacketLog> picks = new List<LegionPacketLog>();
	}

	sealed partial class Player
	{
		public DateTime donatedDay;
		public int todayDonate, weekDonate;
		public readonly Dictionary<string, int> researchCount = new Dictionary<string, int>();
		public DateTime sparredDay;
		public int sparCount;
	}

	readonly List<LegionRec> allLegions = new List<LegionRec>();
	const int legionCost = 50, maxSpar = 3, maxMember = 20, maxApply = 3, maxSubChief = 2, packetParts = 5, researchPerDay = 5;
	// Per donation kind: its price (silver, silver, gold), the contribution it gives and the legion exp it adds.
	static readonly int[] donatePrice = { 1000, 10000, 50 }, donateVal = { 10, 60, 100 }, donateExp = { 10, 50, 100 };
	static readonly string[] techTypes = { LegionTechType.FrontLife, LegionTechType.BackLife, LegionTechType.FrontHurt, LegionTechType.BackHurt };
	int legionSerial;

	IEnumerable<LegionRec> Legions { get { return allLegions.Where(l => l.zone == Zone); } }

	LegionRec LegionOf(Player p)
	{
		return Legions.FirstOrDefault(l => l.members.Contains(p.info.playerId));
	}

	static bool Today(DateTime day)
	{
		return day.Date == DateTime.Now.Date;
	}

	static void Log(LegionRec legion, string text)
	{
		string day = DateTime.Now.ToString("yyyy-MM-dd");
		if (!legion.logs.Any(l => l.content == "" && l.date == day))
			legion.logs.Insert(0, new LegionLogVal { date = day, content = "" });
		legion.logs.Insert(1, new LegionLogVal { date = DateTime.Now.ToString("HH:mm"), content = text });
	}

	static void AddLegionExp(LegionRec legion, int exp)
	{
		legion.exp += exp;
		while (legion.level < 10 && legion.exp >= 1000 * legion.level)
			legion.exp -= 1000 * legion.level++;
	}

	[Cmd("IsInLgeion")]
	IsInLegionResp IsInLegion(ServerAccept req)
	{
		return new IsInLegionResp { isInLegion = LegionOf(Me) != null };
	}

	Legion LegionItem(LegionRec l)
	{
		return new Legion { id = l.id, name = l.name, level = l.level, member = l.members.Count, maxMember = maxMember, cheifId = l.Chief, cheifName = Find(l.Chief).info.nickName };
	}

	LegionDetail DetailOf(LegionRec l)
	{
		return new LegionDetail { legion = LegionItem(l), needLevel = l.needLevel, cond = l.addCond, flag = l.flag, declaration = l.declaration };
	}

	AddLegionInfo AddInfo(Player me)
	{
		LegionRec legion = LegionOf(me);
		var info = new AddLegionInfo { maxApplyCount = maxApply, createMoney = legionCost, legionId = legion == null ? 0 : legion.id, legionName = legion == null ? "" : legion.name };
		info.appliedIds.AddRange(Legions.Where(l => l.applies.Contains(me.info.playerId)).Select(l => l.id));
		return info;
	}

	LegionInfo InfoOf(LegionRec l)
	{
		return Fill(new LegionInfo { id = l.id, name = l.name, flag = l.flag, member = l.members.Count, maxMember = maxMember, needLevel = l.needLevel, level = l.level,
			maxLevel = 10, currentExp = l.exp, nextExp = 1000 * l.level, declaration = l.declaration, hasApply = l.applies.Count > 0, hasSendMail = l.mailSent,
			addLegionCond = l.addCond, donate1SilverCount = donatePrice[0], donate2SilverCount = donatePrice[1], donate3GoldCount = donatePrice[2],
			donate1Val = donateVal[0], donate2Val = donateVal[1], donate3Val = donateVal[2], donate1Exp = donateExp[0], donate2Exp = donateExp[1], donate3Exp = donateExp[2] });
	}

	static SelfInfo SelfOf(LegionRec l, Player me)
	{
		bool donated = Today(me.donatedDay);
		return new SelfInfo { enableBattle = true, enableBoss = true, enableStore = true, enableDonate = true, enableTech = true, memberType = l.duties[me.info.playerId],
			hasDonate = donated, todayDonate = donated ? me.todayDonate : 0, todayBattleCount = Today(me.sparredDay) ? me.sparCount : 0, maxBattleCount = maxSpar };
	}

	[Cmd("InitLegion")]
	InitLegionResp InitLegion(ServerAccept req)
	{
		Player me = Me;
		LegionRec legion = LegionOf(me);
		var resp = Fill(new InitLegionResp { isLegion = legion != null });
		if (legion == null)
		{
			resp.addLegion.legionInfo = AddInfo(me);
			resp.addLegion.legions.AddRange(Legions.Select(LegionItem));
			if (Legions.Any())
				resp.addLegion.detail = DetailOf(Legions.First());
			return resp;
		}
		var info = resp.legionInfo;
		info.legionInfo = InfoOf(legion);
		info.selfInfo = SelfOf(legion, me);
		info.myInfo = BaseInfoOf(me);
		info.members.AddRange(legion.members.Select(id => MemberOf(legion, Find(id), me)));
		return resp;
	}

	// A member as the viewer sees it: with the red packets the viewer may still pick.
	static LegionMember MemberOf(LegionRec legion, Player p, Player viewer)
	{
		bool donated = Today(p.donatedDay);
		var m = Fill(new LegionMember { playerId = p.info.playerId, nickName = p.info.nickName, level = p.info.Level, headTexture = p.info.headTexture,
			memberType = legion.duties[p.info.playerId], loginTime = "today", todayDonate = donated ? p.todayDonate : 0, weekDonate = p.weekDonate });
		foreach (var packet in legion.packets.Where(k => k.owner == p.info.playerId && k.picks.Count < k.parts && !k.picks.Any(x => x.playerId == viewer.info.playerId)))
			m.packets.Add(new Packet { id = packet.id });
		return m;
	}

	// Sparring with a member, three times a day: the formations of both fight (a PVP level), nothing is at stake.
	[Cmd("LegionBattle")]
	LegionBattleResp LegionBattle(LegionBattleReq req)
	{
		Player me = Me;
		LegionRec legion = LegionOf(me);
		Player opp = legion == null || !legion.members.Contains(req.oppId) ? null : Find(req.oppId);
		if (opp == null)
			return new LegionBattleResp { status = LegionBattleStatus.status_NotInArmy };
		if (Today(me.sparredDay) && me.sparCount >= maxSpar)
			return new LegionBattleResp { status = LegionBattleStatus.status_NoCount };
		me.sparCount = Today(me.sparredDay) ? me.sparCount + 1 : 1;
		me.sparredDay = DateTime.Now;
		var info = new LevelInfo { mode = (int)LevelBehaviour.Mode.PVP, randomSeed = me.sparCount };
		info.map.roadLength = 10;
		foreach (var w in me.wuJiangs.Where(w => me.formation.wuJiangs.Contains(w.name)))
			info.playerWarrior.Add(Warrior(w.name, true, 1000 * w.level + 500 * w.star));
		foreach (var w in opp.wuJiangs.Where(w => opp.formation.wuJiangs.Contains(w.name)))
			info.enemyWarrior.Add(Warrior(w.name, true, 1000 * w.level + 500 * w.star));
		return new LegionBattleResp { status = LegionBattleStatus.status_success, selfInfo = SelfOf(legion, me), playerInfo = me.info, levelInfo = info };
	}

	[Cmd("legionDetail")]
	LegionDetailResp LegionDetail(LegionDetailReq req)
	{
		Player me = Me;
		LegionRec legion = Legions.FirstOrDefault(l => l.id == req.legionId);
		return new LegionDetailResp { detail = legion == null ? null : DetailOf(legion), info = AddInfo(me) };
	}

	[Cmd("CreateLegion")]
	CreateLegionResp CreateLegion(CreateLegionReq req)
	{
		Player me = Me;
		if (LegionOf(me) != null || string.IsNullOrEmpty(req.name))
			return new CreateLegionResp { status = 1 };
		if (Legions.Any(l => l.name == req.name))
			return new CreateLegionResp { status = 2 };
		if (me.info.gold < legionCost)
			return new CreateLegionResp { status = 3 };
		me.info.gold -= legionCost;
		var legion = new LegionRec { zone = Zone, id = ++legionSerial, name = req.name, flag = req.flag ?? "" };
		legion.members.Add(me.info.playerId);
		legion.duties[me.info.playerId] = "Chief";
		foreach (var l in Legions)
			l.applies.Remove(me.info.playerId);
		allLegions.Add(legion);
		Log(legion, me.info.nickName + " founded the legion");
		return new CreateLegionResp { status = 0 };
	}

	void Join(LegionRec legion, Player p)
	{
		foreach (var l in Legions)
			l.applies.Remove(p.info.playerId);
		legion.members.Add(p.info.playerId);
		legion.duties[p.info.playerId] = "Soldier";
		Log(legion, p.info.nickName + " joined the legion");
	}

	[Cmd("addLegion")]
	LegionAddResp AddLegion(LegionAddReq req)
	{
		Player me = Me;
		LegionRec legion = Legions.FirstOrDefault(l => l.id == req.legionId);
		var resp = new LegionAddResp { level = legion == null ? 0 : legion.needLevel };
		if (LegionOf(me) != null)
			resp.status = AddLegionStatus.status_isMember;
		else if (legion == null)
			resp.status = AddLegionStatus.status_noLegion;
		else if (legion.members.Count >= maxMember)
			resp.status = AddLegionStatus.status_isFull;
		else if (me.info.Level < legion.needLevel)
			resp.status = AddLegionStatus.status_needLevel;
		else if (legion.addCond == 2)
			resp.status = AddLegionStatus.status_Nobody;
		else if (legion.addCond == 0)
		{
			Join(legion, me);
			resp.status = AddLegionStatus.status_success;
		}
		else if (Legions.Count(l => l.applies.Contains(me.info.playerId)) >= maxApply)
			resp.status = AddLegionStatus.status_maxApplied;
		else
		{
			legion.applies.Add(me.info.playerId);
			resp.status = AddLegionStatus.status_WaitApproval;
		}
		resp.info = AddInfo(me);
		return resp;
	}

	[Cmd("cancelAddLegion")]
	AddLegionInfo CancelAddLegion(LegionAddReq req)
	{
		Player me = Me;
		foreach (var l in Legions.Where(l => l.id == req.legionId))
			l.applies.Remove(me.info.playerId);
		return AddInfo(me);
	}

	// The legion of the request's army if the player is in it, with the player's duty; null otherwise.
	LegionRec MyLegion(Player me, int armyId, out string duty)
	{
		LegionRec legion = LegionOf(me);
		duty = legion == null || legion.id != armyId ? null : legion.duties[me.info.playerId];
		return duty == null ? null : legion;
	}

	static bool Officer(string duty)
	{
		return duty == "Chief" || duty == "SubChief";
	}

	[Cmd("CheckLegionApply")]
	LegionApplyResp CheckApply(LegionApplyReq req)
	{
		string duty;
		LegionRec legion = MyLegion(Me, req.armyId, out duty);
		var resp = Fill(new LegionApplyResp { status = legion == null ? ApplyStatus.NoSuchArmy : Officer(duty) ? ApplyStatus.Pass : ApplyStatus.NoAuthority });
		if (resp.status == ApplyStatus.Pass)
			resp.records.AddRange(legion.applies.Select(Find).Select(p => new ApplyRecord { playerId = p.info.playerId, nickName = p.info.nickName, level = p.info.Level, headTexture = p.info.headTexture }));
		return resp;
	}

	[Cmd("ApprovalApply")]
	ApprovalApplyResp Approve(ApprovalApplyReq req)
	{
		Player me = Me;
		string duty;
		LegionRec legion = MyLegion(me, req.armyId, out duty);
		if (legion == null)
			return new ApprovalApplyResp { status = ApplyStatus.NoSuchArmy };
		if (!Officer(duty))
			return new ApprovalApplyResp { status = ApplyStatus.NoAuthority };
		Player p = Find(req.playerId);
		if (!legion.applies.Remove(req.playerId) || p == null)
			return new ApprovalApplyResp { status = ApplyStatus.ApplyCanceled };
		if (LegionOf(p) != null)
			return new ApprovalApplyResp { status = ApplyStatus.JoinedOther };
		if (!req.accept)
			return new ApprovalApplyResp { status = ApplyStatus.Deny };
		if (legion.members.Count >= maxMember)
			return new ApprovalApplyResp { status = ApplyStatus.Full };
		Join(legion, p);
		return new ApprovalApplyResp { status = ApplyStatus.Pass, member = MemberOf(legion, p, me) };
	}

	[Cmd("Appoint")]
	AppointResp Appoint(AppointReq req)
	{
		Player me = Me;
		string duty;
		LegionRec legion = MyLegion(me, req.armyId, out duty);
		if (legion == null)
			return new AppointResp { status = AppointStatus.status_NoSuchArmy };
		if (duty != "Chief" || (req.duty != "Chief" && req.duty != "SubChief"))
			return new AppointResp { status = AppointStatus.status_NoAuthority };
		if (!legion.members.Contains(req.memberId))
			return new AppointResp { status = AppointStatus.status_NoSuchMember };
		Player p = Find(req.memberId);
		if (req.duty == "SubChief" && legion.duties.Count(d => d.Value == "SubChief") >= maxSubChief)
			return new AppointResp { status = AppointStatus.status_MaxCount, member = MemberOf(legion, p, me), memberType = duty };
		if (req.duty == "Chief")
			legion.duties[me.info.playerId] = "Soldier";
		legion.duties[req.memberId] = req.duty;
		Log(legion, p.info.nickName + " was made " + req.duty);
		return new AppointResp { status = AppointStatus.status_Success, member = MemberOf(legion, p, me), memberType = legion.duties[me.info.playerId] };
	}

	[Cmd("Demote")]
	DemoteResp Demote(DemoteReq req)
	{
		Player me = Me;
		string duty;
		LegionRec legion = MyLegion(me, req.armyId, out duty);
		if (legion == null)
			return new DemoteResp { status = DemoteStatus.status_NoSuchArmy };
		if (duty != "Chief")
			return new DemoteResp { status = DemoteStatus.status_NoAutority };
		Player p = Find(req.memberId);
		if (!legion.members.Contains(req.memberId) || legion.duties[req.memberId] != "SubChief")
			return new DemoteResp { status = DemoteStatus.status_TargetIsNotSubChief, member = p == null ? null : MemberOf(legion, p, me) };
		legion.duties[req.memberId] = "Soldier";
		return new DemoteResp { status = DemoteStatus.status_Success, member = MemberOf(legion, p, me) };
	}

	void Leave(LegionRec legion, string playerId)
	{
		legion.members.Remove(playerId);
		legion.duties.Remove(playerId);
	}

	[Cmd("Dimiss")]
	DimissResp Dismiss(DimissReq req)
	{
		Player me = Me;
		string duty;
		LegionRec legion = MyLegion(me, req.armyId, out duty);
		if (legion == null)
			return new DimissResp { status = DimissStatus.status_NoSuchArmy };
		if (!Officer(duty))
			return new DimissResp { status = DimissStatus.status_NoAuthority };
		if (!legion.members.Contains(req.memberId))
			return new DimissResp { status = DimissStatus.status_TargetNotInTheArmy };
		if (req.memberId == me.info.playerId || (duty == "SubChief" && legion.duties[req.memberId] != "Soldier"))
			return new DimissResp { status = DimissStatus.status_CanNotDismissTarget };
		Leave(legion, req.memberId);
		Log(legion, Find(req.memberId).info.nickName + " was dismissed");
		return new DimissResp { status = DimissStatus.status_Success };
	}

	[Cmd("quitLegion")]
	QuitResp QuitLegion(QuitReq req)
	{
		Player me = Me;
		string duty;
		LegionRec legion = MyLegion(me, req.armyId, out duty);
		if (legion == null)
			return new QuitResp { status = QuitStatus.status_NotInTheArmy };
		if (duty == "Chief" && legion.members.Count > 1)
			return new QuitResp { status = QuitStatus.status_ChiefCanNotQuit };
		Leave(legion, me.info.playerId);
		if (legion.members.Count == 0)
			allLegions.Remove(legion);
		else
			Log(legion, me.info.nickName + " left the legion");
		return new QuitResp { status = QuitStatus.status_Success };
	}

	[Cmd("legionSet")]
	LegionSetResp LegionSet(LegionSetReq req)
	{
		string duty;
		LegionRec legion = MyLegion(Me, req.armyId, out duty);
		if (legion == null)
			return new LegionSetResp { status = LegionSetStatus.status_NoArmy };
		if (!Officer(duty))
			return new LegionSetResp { status = LegionSetStatus.status_NoAuth };
		legion.flag = req.flag ?? legion.flag;
		legion.addCond = Math.Max(0, Math.Min(2, req.addCond));
		legion.needLevel = Math.Max(1, req.needLevel);
		return new LegionSetResp { status = LegionSetStatus.status_success, legion = InfoOf(legion) };
	}

	[Cmd("ChangeDec")]
	ChangeDecResp ChangeDec(ChangeDecReq req)
	{
		string duty;
		LegionRec legion = MyLegion(Me, req.armyId, out duty);
		if (legion == null)
			return new ChangeDecResp { status = LegionDecStatus.status_NoArmy };
		if (!Officer(duty))
			return new ChangeDecResp { status = LegionDecStatus.status_NoAuth };
		legion.declaration = req.decalaration ?? "";
		return new ChangeDecResp { status = LegionDecStatus.status_success, legionInfo = InfoOf(legion) };
	}

	[Cmd("CheckLegionLog")]
	LegionLogResp CheckLog(LegionLogReq req)
	{
		string duty;
		LegionRec legion = MyLegion(Me, req.armyId, out duty);
		var resp = Fill(new LegionLogResp { success = legion != null });
		if (legion != null)
			resp.logs.AddRange(legion.logs);
		return resp;
	}

	// The legion mail: once a day, from the chief, into every member's mailbox.
	[Cmd("SendLegionMail")]
	SendMailResp SendLegionMail(SendMailReq req)
	{
		string duty;
		LegionRec legion = MyLegion(Me, req.armyId, out duty);
		if (legion == null)
			return new SendMailResp { status = SendMailStatus.status_NoArmy };
		if (duty != "Chief")
			return new SendMailResp { status = SendMailStatus.status_NoAuth };
		if (legion.mailSent)
			return new SendMailResp { status = SendMailStatus.status_hasSend };
		legion.mailSent = true;
		foreach (Player p in legion.members.Select(Find))
			p.mails.Insert(0, Fill(new PlayerMailDetail { id = p.mails.Select(m => m.id).DefaultIfEmpty(0).Max() + 1, mailType = (int)EmailType.Announce,
				isPersonal = true, status = PlayerMailDetail.Status_New, title = req.title, abs = req.abs, content = req.content, sender = req.sender,
				sendTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm") }));
		return new SendMailResp { status = SendMailStatus.status_success };
	}

	// A donation, once a day: silver or gold for contribution (the player's jt) and legion exp; a gold one leaves a red packet.
	[Cmd("donate")]
	DonateResp Donate(DonateReq req)
	{
		Player me = Me;
		string duty;
		LegionRec legion = MyLegion(me, req.armyId, out duty);
		if (legion == null)
			return new DonateResp { status = DonateStatus.status_NotInArmy };
		int type = Math.Max(0, Math.Min(2, req.donateType));
		if (Today(me.donatedDay) || (type == 2 ? me.info.gold : me.info.silver) < donatePrice[type])
			return new DonateResp { status = DonateStatus.status_Donated, legionInfo = InfoOf(legion), selfInfo = SelfOf(legion, me), member = MemberOf(legion, me, me) };
		if (type == 2)
		{
			me.info.gold -= donatePrice[type];
			legion.packets.Add(new PacketRec { id = ++legion.packetSerial, owner = me.info.playerId, gold = donatePrice[type], parts = packetParts });
		}
		else
			me.info.silver -= donatePrice[type];
		me.donatedDay = DateTime.Now;
		me.todayDonate = donateVal[type];
		me.weekDonate += donateVal[type];
		me.info.jt += donateVal[type];
		AddLegionExp(legion, donateExp[type]);
		Log(legion, me.info.nickName + " donated and gave the legion " + donateExp[type] + " exp");
		return new DonateResp { status = DonateStatus.status_Success, legionInfo = InfoOf(legion), selfInfo = SelfOf(legion, me), member = MemberOf(legion, me, me), playerInfo = me.info };
	}

	[Cmd("pickPacket")]
	LegionPacketResp PickPacket(LegionPacketReq req)
	{
		Player me = Me;
		string duty;
		LegionRec legion = MyLegion(me, req.armyId, out duty);
		var resp = Fill(new LegionPacketResp { playerInfo = me.info });
		if (legion == null)
		{
			resp.status = LegionPacketStatus.Status_NotInArmy;
			return resp;
		}
		Player owner = legion.members.Contains(req.memberId) ? Find(req.memberId) : null;
		resp.member = owner == null ? null : MemberOf(legion, owner, me);
		PacketRec packet = legion.packets.FirstOrDefault(k => k.id == req.packetId && k.owner == req.memberId);
		if (packet == null || packet.picks.Count >= packet.parts)
			resp.status = LegionPacketStatus.Status_PacketIsEmpty;
		else if (packet.picks.Any(x => x.playerId == me.info.playerId))
			resp.status = LegionPacketStatus.Status_GotBefore;
		else
		{
			int gold = packet.gold / packet.parts;
			me.info.gold += gold;
			packet.picks.Add(new LegionPacketLog { playerId = me.info.playerId, nickName = me.info.nickName, gold = gold });
			resp.status = LegionPacketStatus.Status_Success;
			resp.gold = gold;
			resp.member = MemberOf(legion, owner, me);
		}
		if (packet != null)
		{
			resp.pickedCount = packet.picks.Count;
			resp.allCount = packet.parts;
			resp.totalGold = packet.gold;
			resp.logs.AddRange(packet.picks);
		}
		return resp;
	}

	// Tech: each kind levels up with research exp; its level is capped by the legion's level.
	LegionTech TechOf(LegionRec legion, Player me, string type)
	{
		int[] t;
		if (!legion.techs.TryGetValue(type, out t))
			legion.techs[type] = t = new int[2];
		int used;
		me.researchCount.TryGetValue(DateTime.Now.ToString("yyyyMMdd") + type, out used);
		var tech = new LegionTech { techType = type, level = t[0], maxLevel = 10, needLegionLevel = 1, exp = t[1], needExp = 100 * (t[0] + 1),
			addVal = 0.01 * t[0], nextAddVal = 0.01 * (t[0] + 1), currentLegionMaxTechLevel = 2 * legion.level };
		tech.researchs.Add(new LegionResearch { researchType = LegionResearchType.Contribution, leaveCount = researchPerDay - used, totalCount = researchPerDay, needVal = 10 });
		tech.researchs.Add(new LegionResearch { researchType = LegionResearchType.Gold, leaveCount = researchPerDay - used, totalCount = researchPerDay, needVal = 20 });
		tech.researchs.Add(new LegionResearch { researchType = LegionResearchType.Token, leaveCount = researchPerDay - used, totalCount = -1, needVal = 1 });
		return tech;
	}

	[Cmd("InitLegionTech")]
	LegionTechResp InitLegionTech(ServerAccept req)
	{
		Player me = Me;
		LegionRec legion = LegionOf(me);
		var resp = Fill(new LegionTechResp());
		if (legion != null)
			resp.techs.AddRange(techTypes.Select(t => TechOf(legion, me, t)));
		return resp;
	}

	// One research: its price spent, 10 exp (doubled by chance) added to the tech, a level when the exp is full.
	LegionResearchResult Research(Player me, LegionResearchReq req)
	{
		LegionRec legion = LegionOf(me);
		if (legion == null || !techTypes.Contains(req.techType))
			return new LegionResearchResult { status = LegionResearchStatus.NotInLegion };
		LegionTech tech = TechOf(legion, me, req.techType);
		LegionResearch research = tech.researchs.FirstOrDefault(r => r.researchType == req.researchType);
		PackageItemInfo token = me.items.FirstOrDefault(i => i.itemId == LegionTechTbl.Token_Key);
		if (research == null || research.leaveCount <= 0)
			return new LegionResearchResult { status = LegionResearchStatus.NoCount };
		if (tech.level >= tech.maxLevel)
			return new LegionResearchResult { status = LegionResearchStatus.MaxTechLevel };
		if (tech.level >= tech.currentLegionMaxTechLevel)
			return new LegionResearchResult { status = LegionResearchStatus.CurrentLegionMaxTechLevel };
		int have = research.researchType == LegionResearchType.Contribution ? me.info.jt : research.researchType == LegionResearchType.Gold ? me.info.gold : token == null ? 0 : token.count;
		if (have < research.needVal)
			return new LegionResearchResult { status = LegionResearchStatus.MoneyNotEnough };
		if (research.researchType == LegionResearchType.Contribution)
			me.info.jt -= research.needVal;
		else if (research.researchType == LegionResearchType.Gold)
			me.info.gold -= research.needVal;
		else
			token.count -= research.needVal;
		string day = DateTime.Now.ToString("yyyyMMdd") + req.techType;
		me.researchCount[day] = researchPerDay - research.leaveCount + 1;
		int multiple = legion.exp % 3 == 0 ? 2 : 1;
		int[] t = legion.techs[req.techType];
		t[1] += 10 * multiple;
		bool up = t[1] >= 100 * (t[0] + 1);
		if (up)
			t[1] -= 100 * ++t[0];
		return new LegionResearchResult { status = up ? LegionResearchStatus.LevelUp : LegionResearchStatus.AddExp, multiple = multiple, addExp = 10 * multiple };
	}

	[Cmd("LegionResearch")]
	LegionResearchResp LegionResearch(LegionResearchReq req)
	{
		Player me = Me;
		var resp = new LegionResearchResp { result = Research(me, req), playerInfo = me.info, packageItem = me.items.FirstOrDefault(i => i.itemId == LegionTechTbl.Token_Key) };
		LegionRec legion = LegionOf(me);
		resp.tech = legion == null ? null : TechOf(legion, me, req.techType);
		return resp;
	}

	[Cmd("LegionResearchten")]
	ListLegionResearchResp LegionResearchTen(LegionResearchtenReq req)
	{
		Player me = Me;
		var resp = Fill(new ListLegionResearchResp { playerInfo = me.info });
		for (int i = 0; i < Math.Max(1, req.techcount); i++)
		{
			resp.results.Add(Research(me, req.req));
			if (resp.results[i].status > LegionResearchStatus.LevelUp)
				break;
		}
		LegionRec legion = LegionOf(me);
		resp.tech = legion == null ? null : TechOf(legion, me, req.req.techType);
		resp.packageItem = me.items.FirstOrDefault(i => i.itemId == LegionTechTbl.Token_Key);
		return resp;
	}
}
