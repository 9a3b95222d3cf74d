using ProtoBuf;

/// <summary>
/// 开始战斗，返回数据
/// </summary>
[ProtoContract]
public sealed class StartLegionWarResp
{
    /// <summary>
    /// <see cref="StartLegionWarStatus"/>
    /// </summary>
    [ProtoMember(1, IsRequired = true)]
    public int status;

    /// <summary>
    /// 副本信息，原PVE血量
    /// 新PVP副本，也封装成原PVE副本的信息
    /// </summary>
    [ProtoMember(2, IsRequired = true)]
    public LevelInfo levelInfo;

    /// <summary>
    /// 双方队伍情况（用于战斗完毕后，上传双方最终血量，以及回退时显示数值）
    /// </summary>
    [ProtoMember(3, IsRequired = true)]
    public LegionWarAllTeam allTeam;
}
