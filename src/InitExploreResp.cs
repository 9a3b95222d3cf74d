/*
 * Protobuf-net response with an ExploreResp, a weekly wuJiang name, a list of daily wuJiang names,
 * two integer visit settings and a level id.
 */
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract()]
public sealed class InitExploreResp
{

    [ProtoMember(1, IsRequired = true)]
    public ExploreResp resp;

    [ProtoMember(2, IsRequired = true)]
    public string weeklyWuJiang;

    [ProtoMember(3, IsRequired = true)]
    public List<string> dailyWuJiangs;

    [ProtoMember(4, IsRequired = true)]
    public int exploreVisitMoney;

    [ProtoMember(5, IsRequired = true)]
    public int exploreVisitVIP;

    [ProtoMember(6, IsRequired = true)]
    public int levelId;

    public InitExploreResp()
    {
        // Starts empty so the list exists before any entries are added.
        this.dailyWuJiangs = new List<string>();
    }
}
