using UnityEngine;
using ProtoBuf;

/// <summary>
/// Buff request; uses the same type codes as XianRenResp.buffType.
/// </summary>
[ProtoContract]
public sealed class XianRenBuffReq
{
    /// <summary>
    /// 鼓舞类型 0 没有 1 增加攻击力 2 增加生命值
    /// </summary>
    [ProtoMember(1, IsRequired = true)]
    public int buffType;
}
