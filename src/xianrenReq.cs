/*
 * Protobuf request carrying one required player id string.
 */
using UnityEngine;
using ProtoBuf;

[ProtoContract]
public sealed class XianRenReq
{
    [ProtoMember(1, IsRequired = true)]
    public string playerId;
}
