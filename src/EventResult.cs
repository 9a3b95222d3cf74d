/*
 * Protobuf-net message holding one event's id, index, city, reward name and count, seconds and
 * comboWuJiang.
 */
using ProtoBuf;

[ProtoContract()]
public sealed class EventResult
{

    [ProtoMember(1, IsRequired = true)]
    public int eventId;

    [ProtoMember(2, IsRequired = true)]
    public int index;

    [ProtoMember(3, IsRequired = true)]
    public string city;

    [ProtoMember(4, IsRequired = true)]
    public string rewardName;

    [ProtoMember(5, IsRequired = true)]
    public int rewardCount;

    [ProtoMember(6, IsRequired = true)]
    public int seconds;

    [ProtoMember(7, IsRequired = true)]
    public string comboWuJiang;

    /// <summary>
    /// Has no ProtoMember attribute, so protobuf-net neither writes nor reads it.
    /// </summary>
    public string wuJiang;
}
