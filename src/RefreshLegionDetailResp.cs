using ProtoBuf;

/// <summary>
/// 刷新军团数据
/// </summary>
[ProtoContract]
public sealed class RefreshLegionDetailResp
{
    /// <summary>
    /// 我方军团战数据
    /// </summary>
    [ProtoMember(1, IsRequired = true)]
    public LegionWarLegionDetail myLegionDetail;

    /// <summary>
    /// 敌方军团战数据
    /// </summary>
    [ProtoMember(2, IsRequired = true)]
    public LegionWarLegionDetail enemyLegionDetail;

    /// <summary>
    /// 双方战斗情况请求
    /// </summary>
    [ProtoMember(3, IsRequired = true)]
    public LegionWarAllTeam allTeam;

    /// <summary>
    /// Only myLegionDetail is created here; enemyLegionDetail and allTeam stay null unless the
    /// message sets them.
    /// </summary>
    public RefreshLegionDetailResp()
    {
        myLegionDetail = new LegionWarLegionDetail();
    }
}
