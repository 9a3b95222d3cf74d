/*
 * Protobuf response to a cooldown reset with success flag, refreshed PVP state, player data and
 * result code.
 */
using ProtoBuf;

[ProtoContract]
public sealed class PVPResetCDResp
{
    [ProtoMember(1, IsRequired = true)]
    public bool success;
    [ProtoMember(2, IsRequired = true)]
    public PVPInfo info;
    [ProtoMember(3, IsRequired = true)]
    public PlayerInfo playerInfo;
    [ProtoMember(4, IsRequired = true)] public int resultCode;
}
