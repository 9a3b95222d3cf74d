using UnityEngine;
using ProtoBuf;

/// <summary>
/// Battle result sent to the server; hurt is zero when the enemy was killed.
/// </summary>
[ProtoContract]
public sealed class XianRenBattleEndReq
{
    /// <summary>
    /// 是否杀完
    /// </summary>
    [ProtoMember(1, IsRequired = true)]
    public bool isWin;

    /// <summary>
    /// 对对方造成的伤害值
    /// </summary>
    [ProtoMember(2, IsRequired = true)]
    public int hurt;
}
