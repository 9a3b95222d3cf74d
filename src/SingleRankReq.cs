/*
 * Protobuf message with one required field, count, serialized as field 1.
 */
using System;
using ProtoBuf;

[ProtoContract]
public sealed class SingleRankReq
{
    [ProtoMember(1, IsRequired = true)]
    public Int32 count;
}
