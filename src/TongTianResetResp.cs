/*
 * Protobuf reply with a success flag, a TongTianInfo and a PlayerInfo, both null until set.
 */
using ProtoBuf;

[ProtoContract]
public sealed class TongTianResetResp
{
    [ProtoMember(1, IsRequired = true)]
    public bool success;
    [ProtoMember(2, IsRequired = true)]
    public TongTianInfo info;
    [ProtoMember(3, IsRequired = true)]
    public PlayerInfo playerInfo;
}
