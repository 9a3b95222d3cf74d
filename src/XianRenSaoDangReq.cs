/*
 * Protobuf request whose single required field is a level id.
 */
using UnityEngine;
using ProtoBuf;

[ProtoContract]
public sealed class XianRenSaoDangReq
{
    /// <summary>
    /// 扫荡关卡ID
    /// </summary>
    [ProtoMember(1, IsRequired = true)]
    public int levelId;
}
