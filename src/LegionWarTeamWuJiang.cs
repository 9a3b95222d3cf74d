using System;
using ProtoBuf;

/// <summary>
/// 武将属性段
/// </summary>
[ProtoContract]
public sealed class LegionWarTeamWuJiang
{
    /// <summary>
    /// 武将名
    /// </summary>
    [ProtoMember(1, IsRequired = true)]
    public String name;

    /// <summary>
    /// 战斗力
    /// </summary>
    [ProtoMember(2, IsRequired = true)]
    public Int32 fight;

    /// <summary>
    /// 星级
    /// </summary>
    [ProtoMember(3, IsRequired = true)]
    public Int32 star;

    /// <summary>
    /// 突破等级
    /// </summary>
    [ProtoMember(4, IsRequired = true)]
    public Int32 breakLevel;

    /// <summary>
    /// 武将等级
    /// </summary>
    [ProtoMember(5, IsRequired = true)]
    public Int32 level;

    /// <summary>
    /// 是否死亡
    /// </summary>
    [ProtoMember(6, IsRequired = true)]
    public bool isDead;

    /// <summary>
    /// 武将当前剩余生命（为0不显示血量）
    /// </summary>
    [ProtoMember(7, IsRequired = true)]
    public Int64 life;

    /// <summary>
    /// 武将总生命
    /// </summary>
    [ProtoMember(8, IsRequired = true)]
    public Int64 totalLife;

    /// <summary>
    /// Debug text, for example "Guan--False--300--1000".
    /// </summary>
    public override String ToString()
    {
        return name + "--" + isDead + "--" + life + "--" + totalLife;
    }

}
