using ProtoBuf;


// 捐献请求
[ProtoContract]
public sealed class DonateReq {
    // 玩家ID
    [ProtoMember(1, IsRequired = true)]
    public string playerId;

    // 捐献类型
    [ProtoMember(2, IsRequired = true)]
    public int donateType;
    
    // 军团ID
    [ProtoMember(3, IsRequired = true)]
    public int armyId;
}
