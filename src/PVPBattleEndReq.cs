/*
 * Protobuf request reporting a finished PVP battle: opponent id and name, the win flag and a
 * HurtRecord.
 */
using ProtoBuf;

[ProtoContract]
public sealed class PVPBattleEndReq
{
    [ProtoMember(1, IsRequired = true)]
    public string opponentId;
    [ProtoMember(2, IsRequired = true)]
    public string opponentName;
    [ProtoMember(3, IsRequired = true)]
    public bool isWin;
    [ProtoMember(4, IsRequired = true)]
    public HurtRecord hurtRecord;

    /// <summary>
    /// Builds hurtRecord up front so a freshly created request does not carry a null record.
    /// </summary>
    public PVPBattleEndReq()
    {
        hurtRecord = new HurtRecord();
    }
}
