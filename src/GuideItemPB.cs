/*
 * Protobuf message holding a step number and a finished flag, both required.
 */
using ProtoBuf;

[ProtoContract]
public sealed class GuideItemPB
{
    [ProtoMember(1, IsRequired = true)]
    public int step;

    [ProtoMember(2, IsRequired = true)]
    public bool finished;
}
