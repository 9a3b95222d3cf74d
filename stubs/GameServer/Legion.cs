// Stand-in for the game's server: legions (create, apply, approve, quit).
using System.Collections.Generic;
using System.Linq;

public sealed partial class GameServer
{
	sealed class LegionRec
	{
		public int id;
		public string zone, name, flag, chief;
		public readonly List<string> members = new List<string>();
		public readonly List<string> applies = new List<string>();
	}

	readonly List<LegionRec> allLegions = new List<LegionRec>();
	const int legionCost = 100;
	int legionSerial;

	IEnumerable<LegionRec> Legions { get { return allLegions.Where(l => l.zone == Zone); } }

	LegionRec LegionOf(Player p)
	{
		return Legions.FirstOrDefault(l => l.members.Contains(p.info.playerId));
	}

	[Cmd("IsInLgeion")]
	IsInLegionResp IsInLegion(ServerAccept req)
	{
		return new IsInLegionResp { isInLegion = LegionOf(Me) != null };
	}

	[Cmd("InitLegion")]
	InitLegionResp InitLegion(ServerAccept req)
	{
		Player me = Me;
		LegionRec legion = LegionOf(me);
		var resp = Fill(new InitLegionResp { isLegion = legion != null });
		if (legion == null)
		{
			resp.addLegion.legionInfo.maxApplyCount = 3;
			resp.addLegion.legionInfo.createMoney = legionCost;
			resp.addLegion.legionInfo.appliedIds.AddRange(Legions.Where(l => l.applies.Contains(me.info.playerId)).Select(l => l.id));
			resp.addLegion.legions.AddRange(Legions.Select(l => new Legion { id = l.id, name = l.name, level = 1, member = l.members.Count, maxMember = 20, cheifId = l.chief, cheifName = Find(l.chief).info.nickName }));
			return resp;
		}
		var info = resp.legionInfo;
		info.legionInfo = Fill(new LegionInfo { id = legion.id, name = legion.name, flag = legion.flag, member = legion.members.Count, maxMember = 20, level = 1, maxLevel = 10, nextExp = 1000, hasApply = legion.applies.Count > 0 });
		info.selfInfo.memberType = legion.chief == me.info.playerId ? "chief" : "member";
		info.myInfo = BaseInfoOf(me);
		info.members.AddRange(legion.members.Select(id => MemberOf(legion, Find(id))));
		return resp;
	}

	static LegionMember MemberOf(LegionRec legion, Player p)
	{
		return Fill(new LegionMember { playerId = p.info.playerId, nickName = p.info.nickName, level = p.info.Level, headTexture = p.info.headTexture, memberType = legion.chief == p.info.playerId ? "chief" : "member" });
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
		var legion = new LegionRec { zone = Zone, id = ++legionSerial, name = req.name, flag = req.flag ?? "", chief = me.info.playerId };
		legion.members.Add(me.info.playerId);
		allLegions.Add(legion);
		return new CreateLegionResp { status = 0 };
	}

	[Cmd("addLegion")]
	LegionAddResp AddLegion(LegionAddReq req)
	{
		Player me = Me;
		LegionRec legion = Legions.FirstOrDefault(l => l.id == req.legionId);
		var resp = Fill(new LegionAddResp { level = me.info.Level });
		if (LegionOf(me) != null)
			resp.status = AddLegionStatus.status_isMember;
		else if (legion == null)
			resp.status = AddLegionStatus.status_noLegion;
		else if (legion.members.Count >= 20)
			resp.status = AddLegionStatus.status_isFull;
		else
		{
			if (!legion.applies.Contains(me.info.playerId))
				legion.applies.Add(me.info.playerId);
			resp.status = AddLegionStatus.status_success;
		}
		resp.info.appliedIds.AddRange(Legions.Where(l => l.applies.Contains(me.info.playerId)).Select(l => l.id));
		return resp;
	}

	[Cmd("ApprovalApply")]
	ApprovalApplyResp Approve(ApprovalApplyReq req)
	{
		Player me = Me;
		LegionRec legion = LegionOf(me);
		if (legion == null || legion.chief != me.info.playerId || !legion.applies.Remove(req.playerId) || Find(req.playerId) == null)
			return new ApprovalApplyResp { status = 1 };
		Player p = Find(req.playerId);
		if (!req.accept || LegionOf(p) != null)
			return new ApprovalApplyResp { status = 0 };
		legion.members.Add(req.playerId);
		return new ApprovalApplyResp { status = 0, member = MemberOf(legion, p) };
	}

	[Cmd("quitLegion")]
	QuitResp QuitLegion(QuitReq req)
	{
		Player me = Me;
		LegionRec legion = LegionOf(me);
		if (legion == null)
			return new QuitResp { status = 1 };
		legion.members.Remove(me.info.playerId);
		if (legion.members.Count == 0)
			allLegions.Remove(legion);
		else if (legion.chief == me.info.playerId)
			legion.chief = legion.members[0];
		return new QuitResp { status = 0 };
	}
}
