/*
 * Protobuf-net response with a success flag and an ExploreResp.
 */
using ProtoBuf;

[ProtoContract()]
public sealed class StartExploreResp
{

    [ProtoMember(1, IsRequired = true)]
    public bool success;

    [ProtoMember(2, IsRequired = true)]
    public ExploreResp resp;
}
