using UnityEngine;
using ProtoBuf;

/// <summary>
/// Buff reply returning the refreshed event state and player details.
/// </summary>
[ProtoContract]
public sealed class XianRenBuffResp
{
    /// <summary>
    /// 是否成功
    /// </summary>
    [ProtoMember(1, IsRequired = true)]
    public bool success;
    /// <summary>
    /// 仙仁
    /// </summary>
    [ProtoMember(2, IsRequired = true)]
    public XianRenResp xianRenResp;
    /// <summary>
    /// 玩家详情
    /// </summary>
    [ProtoMember(3, IsRequired = true)]
    public PlayerInfo playerInfo;
}
