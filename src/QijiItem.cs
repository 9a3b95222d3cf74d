using ProtoBuf;

[ProtoContract]
public sealed class QijiItem
{
}
