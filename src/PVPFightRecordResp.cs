/*
 * Protobuf response holding a list of FightRecord entries, created empty by the constructor.
 */
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public sealed class PVPFightRecordResp
{
    [ProtoMember(1, IsRequired = true)]
    public List<FightRecord> records;

    public PVPFightRecordResp()
    {
        records = new List<FightRecord>();
    }
}
