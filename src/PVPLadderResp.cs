/*
 * Protobuf response carrying a list of ranked players, created empty by the constructor.
 */
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public sealed class PVPLadderResp
{
    [ProtoMember(1, IsRequired = true)]
    public List<RankPlayerInfo> first20;

    public PVPLadderResp()
    {
        first20 = new List<RankPlayerInfo>();
    }
}
