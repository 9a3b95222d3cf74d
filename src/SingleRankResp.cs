/*
 * Protobuf message with a list of RankPlayerInfo as field 1; the constructor starts it as an empty
 * list rather than null.
 */
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public sealed class SingleRankResp
{
    [ProtoMember(1, IsRequired = true)]
    public List<RankPlayerInfo> players;

    public SingleRankResp()
    {
        players = new List<RankPlayerInfo>();
    }
}
