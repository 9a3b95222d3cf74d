using System;
using System.Collections.Generic;
using ProtoBuf;
using UnityEngine;


/// <summary>
/// Server reply to the battle-end report; only status equal to LegionWarBattleEndStatus.Success
/// counts as success.
/// </summary>
[ProtoContract]
public sealed class LegionWarBattleEndResp
{
    /// <summary>
    /// 见<see cref="LegionWarBattleEndStatus"/>
    /// 当为 <see cref="LegionWarBattleEndStatus.Success"/>才是成功，其他都进行错误处理
    /// </summary>
    [ProtoMember(1, IsRequired = true)]
    public Int32 status;

    /// <summary>
    /// 是否胜利
    /// </summary>
    [ProtoMember(2, IsRequired = true)]
    public bool isWin;

    /// <summary>
    /// 我方武将情况
    /// </summary>
    [ProtoMember(3, IsRequired = true)]
    public List<LegionWarTeamWuJiang> wuJiangs;

    /// <summary>
    /// 敌方武将情况
    /// </summary>
    [ProtoMember(4, IsRequired = true)]
    public List<LegionWarTeamWuJiang> enemies;

    /// <summary>
    /// Lists start empty so a freshly built response never has null lists.
    /// </summary>
    public LegionWarBattleEndResp()
    {
        wuJiangs = new List<LegionWarTeamWuJiang>();
        enemies = new List<LegionWarTeamWuJiang>();
    }
}

/// <summary>
/// Plain integer codes compared against the status field; the values are part of the wire contract
/// and must match the server.
/// </summary>
public sealed class LegionWarBattleEndStatus
{
    /// <summary>
    /// 成功的军团
    /// </summary>
    public const Int32 Success = 0;

    /// <summary>
    /// 没有相匹配的军团
    /// </summary>
    public const Int32 NoMatchLegion = 1;

    /// <summary>
    /// 无效的请求
    /// </summary>
    public const Int32 AttackInvalid = 2;

    /// <summary>
    /// 军团此时已死亡
    /// </summary>
    public const Int32 AlreadyDead = 3;

    /// <summary>
    /// 日期错误，进入的时候是7,8,9，出去的时候死亡时间已经推到成10,11,12，战斗结束时无法验证锁
    /// </summary>
    public const Int32 WrongDate = 4;
}
