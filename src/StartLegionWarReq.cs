/*
 * Protobuf request that starts a legion war fight, naming the legion, the caller's formation, and
 * the enemy player and formation to attack.
 */
using ProtoBuf;

[ProtoContract]
public sealed class StartLegionWarReq
{
    [ProtoMember(1, IsRequired = true)]
    public int legionId;

    /// <summary>
    /// 我的阵型名
    /// </summary>
    [ProtoMember(2, IsRequired = true)]
    public string myFormationName;

    /// <summary>
    /// 敌方玩家ID
    /// </summary>
    [ProtoMember(3, IsRequired = true)]
    public string enemyPlayerId;

    /// <summary>
    /// 敌方阵型名
    /// </summary>
    [ProtoMember(4, IsRequired = true)]
    public string enemyFormationName;
}
