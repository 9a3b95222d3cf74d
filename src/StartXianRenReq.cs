/*
 * Protobuf request holding a level id and a string list; the constructor starts the list empty, so
 * a fresh request never carries null.
 */
using UnityEngine;
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public sealed class StartXianRenReq
{
    public StartXianRenReq()
    {
        this.wuJiangs = new List<string>();
    }

    /// <summary>
    /// 挑战的关卡
    /// </summary>
    [ProtoMember(1, IsRequired = true)]
    public int levelId;

    /// <summary>
    /// 出战五个武将
    /// </summary>
    [ProtoMember(2, IsRequired = true)]
    public List<string> wuJiangs;
}
