/*
 * Protobuf reply carrying the left and right heroes and a success flag; all three fields are
 * marked required.
 */
using ProtoBuf;

[ProtoContract]
public sealed class WuJiangInheritResp
{
    [ProtoMember(1, IsRequired = true)]
    public WuJiang leftWuJiang;
    [ProtoMember(2, IsRequired = true)]
    public WuJiang rightWuJiang;
    [ProtoMember(3, IsRequired = true)]
    public bool success;
}
