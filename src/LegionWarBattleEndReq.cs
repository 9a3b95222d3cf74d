/*
 * Protobuf messages sent when a legion war battle ends. The request echoes the StartLegionWarReq
 * that began the fight, says whether it was won, and lists a result per general for each side:
 * name, total blood lost, death flag and anger.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public sealed class LegionWarBattleWuJiang
{
    /// <summary>
    /// 武将名
    /// </summary>
    [ProtoMember(1, IsRequired = true)]
    public string name;
    /// <summary>
    /// 总共的损失血量
    /// </summary>
    [ProtoMember(2, IsRequired = true)]
    public Int32 bloodLoss;
    /// <summary>
    /// 是否死亡
    /// </summary>
    [ProtoMember(3, IsRequired = true)]
    public bool isDead;
    /// <summary>
    /// 怒气，其他情况传 -1
    /// </summary>
    [ProtoMember(4, IsRequired = true)]
    public Single anger;

    /// <summary>
    /// Debug text joins name, death flag and blood loss with "--", for example "A--True--120";
    /// anger is left out.
    /// </summary>
    public override String ToString()
    {
        return name + "--" + isDead + "--" + bloodLoss;
    }
}

[ProtoContract]
public sealed class LegionWarBattleEndReq
{
    /// <summary>
    /// 请求战斗时传过来的请求
    /// </summary>
    [ProtoMember(1, IsRequired = true)]
    public StartLegionWarReq startReq;

    /// <summary>
    /// 是否胜利
    /// </summary>
    [ProtoMember(2, IsRequired = true)]
    public bool isWin;

    /// <summary>
    /// 我方武将情况
    /// </summary>
    [ProtoMember(3, IsRequired = true)]
    public List<LegionWarBattleWuJiang> wuJiangs;

    /// <summary>
    /// 敌方武将情况
    /// </summary>
    [ProtoMember(4, IsRequired = true)]
    public List<LegionWarBattleWuJiang> enemies;

    public LegionWarBattleEndReq()
    {
        // Both lists start empty, so results can be added straight away.
        wuJiangs = new List<LegionWarBattleWuJiang>();
        enemies = new List<LegionWarBattleWuJiang>();
    }
}
