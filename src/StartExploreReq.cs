/*
 * Protobuf-net request listing the chosen wuJiang names and an integer grade; the list starts
 * empty.
 */
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract()]
public sealed class StartExploreReq
{

    [ProtoMember(1, IsRequired = true)]
    public List<string> wuJiangs;

    [ProtoMember(2, IsRequired = true)]
    public int grade;

    public StartExploreReq()
    {
        this.wuJiangs = new List<string>();
    }
}
