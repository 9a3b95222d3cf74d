/*
 * Protobuf message whose three required fields wuJiangName, star and tradeCount take tags 1 to 3.
 */
using ProtoBuf;

[ProtoContract]
public sealed class WuJiangTradeCount
{
    [ProtoMember(1, IsRequired = true)]
    public string wuJiangName;

    [ProtoMember(2, IsRequired = true)]
    public int star;

    [ProtoMember(3, IsRequired = true)]
    public int tradeCount;
}
