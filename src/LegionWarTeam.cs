using System;
using System.Collections.Generic;
using ProtoBuf;
using UnityEngine;

/// <summary>
/// 军团战队伍
/// </summary>
[ProtoContract]
public sealed class LegionWarTeam
{
    /// <summary>
    /// 该队伍在军团的位置
    /// </summary>
    [ProtoMember(1, IsRequired = true)]
    public Int32 pos;

    /// <summary>
    /// 阵型名
    /// </summary>
    [ProtoMember(2, IsRequired = true)]
    public String formationName;

    /// <summary>
    /// 玩家ID
    /// </summary>
    [ProtoMember(3, IsRequired = true)]
    public string playerId;

    /// <summary>
    /// 昵称
    /// </summary>
    [ProtoMember(4, IsRequired = true)]
    public String nickName;

    /// <summary>
    /// 玩家头像
    /// </summary>
    [ProtoMember(5, IsRequired = true)]
    public String headTexture;

    /// <summary>
    /// 脱离战斗剩余时间（没有脱离的为0）
    /// </summary>
    [ProtoMember(6, IsRequired = true)]
    public Int64 leaveFightTime;

    /// <summary>
    /// 正在和哪个玩家战斗
    /// </summary>
    [ProtoMember(7, IsRequired = true)]
    public String attackPlayerId;

    /// <summary>
    /// 正在和哪个玩家战斗的昵称
    /// </summary>
    [ProtoMember(8, IsRequired = true)]
    public String attackNickName;

    /// <summary>
    /// 是否显示武将
    /// </summary>
    [ProtoMember(9, IsRequired = true)]
    public bool showWuJiang;

    /// <summary>
    /// 武将列表
    /// </summary>
    [ProtoMember(10, IsRequired = true)]
    public List<LegionWarTeamWuJiang> wuJiangs;

    public LegionWarTeam()
    {
        wuJiangs = new List<LegionWarTeamWuJiang>();
    }

    /// <summary>
    /// Sum of the fighters' power; an empty team gives 0.
    /// </summary>
    public Int32 Fight
    {
        get
        {
            var fight = 0;
            wuJiangs.ForEach(w => fight += w.fight);
            return fight;
        }
    }

    /// <summary>
    /// 阵型是否都死光了
    /// </summary>
    public bool AllDead
    {
        // TrueForAll returns true on an empty list, so a team with no fighters counts as all dead.
        get { return wuJiangs.TrueForAll(w => w.isDead); }
    }

    /// <summary>
    /// 能不能点击
    /// </summary>
    public bool CanSelect
    {
        // A team can be picked only once its leave-fight countdown is zero or below.
        get { return leaveFightTime <= 0; }
    }

    /// <summary>
    /// 第一个武将
    /// </summary>
    public LegionWarTeamWuJiang FirstWuJiang
    {
        // Throws when the team has no fighters.
        get { return wuJiangs[0]; }
    }

}
