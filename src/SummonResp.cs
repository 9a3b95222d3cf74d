/*
 * Protobuf response message with a required success flag and a required WuJiangBase payload.
 */
using ProtoBuf;
[ProtoContract]
public sealed class SummonResp
{
    [ProtoMember(1, IsRequired = true)]
    public bool success;
    [ProtoMember(2, IsRequired = true)]
    public WuJiangBase wuJiangBase;
}
