/*
 * Protobuf message holding the teams of both legion war sides as two required lists.
 */
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public sealed class LegionWarAllTeam
{
    /// <summary>
    /// 双方军团的队伍，可以进攻的队伍
    /// </summary>
    [ProtoMember(1, IsRequired = true)]
    public List<LegionWarTeam> myTeams;

    /// <summary>
    /// 双方军团的队伍，可以进攻的队伍
    /// </summary>
    [ProtoMember(2, IsRequired = true)]
    public List<LegionWarTeam> enemyTeams;

    public LegionWarAllTeam()
    {
        // Both lists start empty rather than null.
        myTeams = new List<LegionWarTeam>();
        enemyTeams = new List<LegionWarTeam>();
    }
}
