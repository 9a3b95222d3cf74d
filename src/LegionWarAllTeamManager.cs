using System.Collections.Generic;

/// <summary>
/// 军团战布阵: 把所有队伍按路分开 (1 上路, 2 中路, 3 下路), 并列出玩家自己的队伍.
/// A member formation with a null nickName is an empty slot of its lane.
/// </summary>
public sealed class LegionWarAllTeamManager
{
	public List<LegionWarMemberFormation> topLegionTeam = new List<LegionWarMemberFormation>();
	public List<LegionWarMemberFormation> middleLegionTeam = new List<LegionWarMemberFormation>();
	public List<LegionWarMemberFormation> bottomLegionTeam = new List<LegionWarMemberFormation>();

	public List<UnAssignTeamFormation> myUnAssignTeam = new List<UnAssignTeamFormation>();

	public int topMyAssignTeamCount;
	public int middleMyAssignTeamCount;
	public int bottomMyAssignTeamCount;

	public LegionWarAllTeamManager(LegionWarAllFormation info)
	{
		foreach (LegionWarMemberFormation member in info.memberFormations)
		{
			List<LegionWarMemberFormation> lane = Lane(member.pos);
			if (lane != null)
			{
				lane.Add(member);
			}
		}
		HttpWrapper wrapper = SingletonBehaviour<HttpWrapper>.instance;
		// The team list pads the player's teams with empty places (pos -1): those are no teams.
		foreach (LegionWarFormation mine in info.myformations.FindAll(f => f.pos >= 0))
		{
			UnAssignTeamFormation team = new UnAssignTeamFormation();
			team.pos = mine.pos;
			foreach (string name in mine.formation.wuJiangs)
			{
				WuJiangBase wj = wrapper.GetWuJiang(name);
				if (team.wujiangs.Count == 0)
				{
					team.name = name;
					team.frame = wj.breakLevel;
				}
				team.wujiangs.Add(wj);
				team.teamFight += wj.Fight;
			}
			myUnAssignTeam.Add(team);
			switch (mine.pos)
			{
				case 1: topMyAssignTeamCount++; break;
				case 2: middleMyAssignTeamCount++; break;
				case 3: bottomMyAssignTeamCount++; break;
			}
		}
	}

	private List<LegionWarMemberFormation> Lane(int pos)
	{
		switch (pos)
		{
			case 1: return topLegionTeam;
			case 2: return middleLegionTeam;
			case 3: return bottomLegionTeam;
		}
		return null;
	}
}
