/*
 * Protobuf request with daGuan id, xiaoGuan id and wuJiangs list; the constructor starts wuJiangs
 * as an empty list rather than null.
 */
using ProtoBuf;
using System.Collections.Generic;

[ProtoContract]
public sealed class StartHengSaoReq
{
    [ProtoMember(1, IsRequired = true)]
    public int daGuanId;

    [ProtoMember(2, IsRequired = true)]
    public int xiaoGuanId;

    [ProtoMember(3, IsRequired = true)]
    public List<string> wuJiangs;

    public StartHengSaoReq()
    {
        this.wuJiangs = new List<string>();
    }
}
