/*
 * Protobuf request to start a PVP fight with the opponent's id and name and the chosen wuJiang
 * names; the list starts empty.
 */
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public sealed class StartPVPReq
{
    [ProtoMember(1, IsRequired = true)]
    public string oppId;
    [ProtoMember(2, IsRequired = true)]
    public string oppName;
    [ProtoMember(3, IsRequired = true)]
    public List<string> wuJiangs;

    public StartPVPReq()
    {
        wuJiangs = new List<string>();
    }
}
