using System.Collections.Generic;

/// <summary>
/// One of the player's own legion-war teams on the set-team screen; pos 0 means not placed in a
/// lane, 1 to 3 the lane.
/// </summary>
public sealed class UnAssignTeamFormation
{
	public List<WuJiangBase> wujiangs = new List<WuJiangBase>();
	public int pos;
	public int teamFight;
	public string name;
	public int frame;
}
