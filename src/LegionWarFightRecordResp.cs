using ProtoBuf;

[ProtoContract]
public sealed class LegionWarFightRecordResp
{
}
