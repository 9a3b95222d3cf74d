/*
 * Protobuf message holding a player's PVP state: rank, remaining and total counts, buy count and
 * cost, formation, next-fight countdown and cooldown reset cost.
 */
using ProtoBuf;

[ProtoContract]
public sealed class PVPInfo
{
    [ProtoMember(1, IsRequired = true)]
    public int rank;
    [ProtoMember(2, IsRequired = true)]
    public int leaveCount;
    [ProtoMember(3, IsRequired = true)]
    public int totalCount;
    [ProtoMember(4, IsRequired = true)]
    public int buyCount;
    [ProtoMember(5, IsRequired = true)]
    public int buyMoney;
    [ProtoMember(6, IsRequired = true)]
    public Formation formation;
    [ProtoMember(7, IsRequired = true)]
    public long nextFightTime;
    [ProtoMember(8, IsRequired = true)]
    public int resetCDMoney;

    /// <summary>
    /// Creates formation here so that CopyFrom has an existing instance to copy into.
    /// </summary>
    public PVPInfo()
    {
        formation = new Formation();
    }

    /// <summary>
    /// Copies field by field from sou in place; formation goes through Formation.CopyFrom, so this
    /// object keeps its own formation reference instead of taking sou's.
    /// </summary>
    public void CopyFrom(PVPInfo sou)
    {
        rank = sou.rank;
        leaveCount = sou.leaveCount;
        totalCount = sou.totalCount;
        buyCount = sou.buyCount;
        buyMoney = sou.buyMoney;
        formation.CopyFrom(sou.formation);
        nextFightTime = sou.nextFightTime;
        resetCDMoney = sou.resetCDMoney;
    }
}
