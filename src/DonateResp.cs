using ProtoBuf;

// 捐献状态
public sealed class DonateStatus {
    // 捐献成功
    public const int status_Success = 0;
    // 今日已捐献
    public const int status_Donated = 1;
    // 不在军团中
    public const int status_NotInArmy = 2;
}

// 捐献返回
[ProtoContract]
public sealed class DonateResp {
    // 捐献状态
    [ProtoMember(1, IsRequired = true)]
    public int status;

    // 军团信息
    [ProtoMember(2, IsRequired = true)]
    public LegionInfo legionInfo;

    // 玩家个人信息
    [ProtoMember(3, IsRequired = true)]
    public SelfInfo selfInfo;

    // 当前成员信息
    [ProtoMember(4, IsRequired = true)]
    public LegionMember member;

    // 玩家信息
    [ProtoMember(5, IsRequired = true)]
    public PlayerInfo playerInfo;
}
