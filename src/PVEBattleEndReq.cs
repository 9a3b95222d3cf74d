/*
 * Protobuf request sent when a PVE battle ends. It names the stage by its two IDs and gives the
 * win flag, the active player count, the kill items and the duration. All six members are
 * required.
 */
using System.Collections.Generic;
using ProtoBuf;

[global::ProtoBuf.ProtoContract()]
public sealed class PVEBattleEndReq
{
    [global::ProtoBuf.ProtoMember(1, IsRequired = true)]
    public int daguanID;
    [global::ProtoBuf.ProtoMember(2, IsRequired = true)]
    public int xiaoguanID;
    [global::ProtoBuf.ProtoMember(3, IsRequired = true)]
    public bool isWin;
    [global::ProtoBuf.ProtoMember(4, IsRequired = true)]
    public int activePlayerCount;
    [global::ProtoBuf.ProtoMember(5, IsRequired = true)]
    public List<KillWuJiangItem> killItems=new List<KillWuJiangItem>();
    [global::ProtoBuf.ProtoMember(6, IsRequired = true)]
    public int duration;    
}
