/*
 * Protobuf message for one stage: its id, lock flag, required level and drop item names. The
 * constructor gives dropItems an empty list, so a new instance starts non-null.
 */
using UnityEngine;
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public sealed class XianRenXiaoGuan
{
    public XianRenXiaoGuan()
    {
        this.dropItems = new List<string>();
    }

    /// <summary>
    /// 流寇关卡ID
    /// </summary>
    [ProtoMember(1, IsRequired = true)]
    public int xiaoguanId;
    /// <summary>
    /// 是否锁定
    /// </summary>
    [ProtoMember(2, IsRequired = true)]
    public bool isLocked;
    /// <summary>
    /// 解锁需要的等级
    /// </summary>
    [ProtoMember(3, IsRequired = true)]
    public int unlockLevel;
    /// <summary>
    /// 掉落物品
    /// </summary>
    [ProtoMember(4, IsRequired = true)]
    public List<string> dropItems;
}
