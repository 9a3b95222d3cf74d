/*
 * Protobuf request naming an activity and one gift within it.
 */
using ProtoBuf;

[ProtoContract()]
public sealed class GetHuoDongGiftReq
{
    [ProtoMember(1, IsRequired = true)]
    public int activityID;
    [ProtoMember(2, IsRequired = true)]
    public int giftID;
}
