/*
 * Protobuf-net message pairing a wuJiang string with its list of EventResult entries, which starts
 * empty.
 */
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract()]
public sealed class ExploreItem
{

    [ProtoMember(1, IsRequired = true)]
    public string wuJiang;

    [ProtoMember(2, IsRequired = true)]
    public List<EventResult> results;

    public ExploreItem()
    {
        this.results = new List<EventResult>();
    }
}
