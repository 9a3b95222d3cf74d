/*
 * Protobuf request naming the two heroes of an inherit; both fields are required.
 */
using ProtoBuf;

[ProtoContract]
public sealed class WuJiangInheritReq
{
    [ProtoMember(1, IsRequired = true)]
    public string leftWuJiangName;
    [ProtoMember(2, IsRequired = true)]
    public string rightWuJiangName;
}
