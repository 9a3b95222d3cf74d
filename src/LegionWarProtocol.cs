/*
 * Defines the protobuf-net message types the client exchanges with the server for the legion war:
 * a request by legion id, the initial war state, registration, formation changes and rank rows.
 * Requests carry a legion id and, for formation changes, the player's own teams with their
 * assigned positions. Responses return LegionWarAllFormation, which holds the player's own
 * formations plus other members' placements, and LegionWarLegionDetail, which holds per-position
 * team counts. Result codes and war stages are plain int constants kept in separate classes and
 * compared against the int status or step fields. Most constructors create their lists up front so
 * a new instance starts with empty collections instead of null.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;
using Pathfinding.Serialization.JsonFx;
using Hashtable = System.Collections.Hashtable;
using ProtoBuf;

[ProtoContract]
public sealed class LegionWarChangeFormationReq
{
    /// <summary>
    /// The ProtoMember number is the wire tag that both sides match on, so renumbering breaks
    /// compatibility; IsRequired = true makes protobuf-net write the field even when it holds its
    /// default value.
    /// </summary>
    [ProtoMember(1, IsRequired = true)]
    public int legionId;

    [ProtoMember(2, IsRequired = true)]
    public List<LegionWarFormation> formations;

    public LegionWarChangeFormationReq()
    {
        // Pre-created so callers can Add formations straight away; the setup screen later replaces
        // this list with its own working list.
        formations = new List<LegionWarFormation>();
    }
}

[ProtoContract]
public sealed class LegionWarChangeFormationResp
{
    [ProtoMember(1, IsRequired = true)]
    public LegionWarAllFormation allFormation;

    [ProtoMember(2, IsRequired = true)]
    public LegionWarLegionDetail myLegionDetail;

    [ProtoMember(3, IsRequired = true)]
    public int status;

    /// <summary>
    /// Only myLegionDetail is pre-created; allFormation stays null unless the response sets it.
    /// </summary>
    public LegionWarChangeFormationResp()
    {
        myLegionDetail = new LegionWarLegionDetail();
    }
}

/// <summary>
/// Codes for LegionWarChangeFormationResp.status.
/// </summary>
public sealed class LegionWarChangeFormationStatus
{
    public const int Success = 0;
    public const int WrongDate = 1;
}

/// <summary>
/// Holds the player's own teams in myformations and other members' per-position entries in
/// memberFormations; the setup screen copies the former and builds its view lists from the whole
/// object.
/// </summary>
[ProtoContract]
public sealed class LegionWarAllFormation
{
    [ProtoMember(1, IsRequired = true)]
    public List<LegionWarFormation> myformations;

    [ProtoMember(2, IsRequired = true)]
    public List<LegionWarMemberFormation> memberFormations;

    public LegionWarAllFormation()
    {
        myformations = new List<LegionWarFormation>();
        memberFormations = new List<LegionWarMemberFormation>();
    }
}

/// <summary>
/// The setup screen treats an entry whose nickName is null as an empty slot at a position and
/// counts only entries with a non-null name.
/// </summary>
[ProtoContract]
public sealed class LegionWarMemberFormation
{
    [ProtoMember(1, IsRequired = true)]
    public string nickName;

    [ProtoMember(2, IsRequired = true)]
    public int pos;

    [ProtoMember(3, IsRequired = true)]
    public List<LegionWarWuJiangBase> wuJiangs;

    public LegionWarMemberFormation()
    {
        wuJiangs = new List<LegionWarWuJiangBase>();
    }
}

[ProtoContract]
public sealed class LegionWarWuJiangBase
{
    [ProtoMember(1, IsRequired = true)]
    public string name;

    [ProtoMember(2, IsRequired = true)]
    public int star;

    [ProtoMember(3, IsRequired = true)]
    public int breakLevel;

    [ProtoMember(4, IsRequired = true)]
    public int level;
}

[ProtoContract]
public sealed class LegionWarFormation
{
    [ProtoMember(1, IsRequired = true)]
    public int pos;

    [ProtoMember(2, IsRequired = true)]
    public Formation formation;

    public LegionWarFormation()
    {
        formation = new Formation();
    }

    /// <summary>
    /// pos is copied by value, so a later change to this copy's pos leaves sou untouched, which
    /// lets the setup screen edit positions without altering the incoming data; formation is copied
    /// by plain assignment.
    /// </summary>
    public void CopyFrom(LegionWarFormation sou)
    {
        this.pos = sou.pos;
        this.formation = sou.formation;
    }
}

//请求联盟跨服战数据
[ProtoContract]
public sealed class LegionWarReq
{
    [ProtoMember(1, IsRequired = true)]
    public int legionId;
}

//返回联盟跨服战数据
[ProtoContract]
public sealed class InitLegionWarResp
{
    //出战部队数据
    [ProtoMember(1, IsRequired = true)]
    public LegionWarAllFormation allFormation;

    //赛程信息
    [ProtoMember(2, IsRequired = true)]
    public LegionWarScheduleResp schedule;

    //我方联盟信息
    [ProtoMember(3, IsRequired = true)]
    public LegionWarLegionDetail myLegionDetail;

    //敌方联盟信息
    [ProtoMember(4, IsRequired = true)]
    public LegionWarLegionDetail enemyLegionDetail;

    //步骤
    [ProtoMember(5, IsRequired = true)]
    public int step;

    //当前是否报名
    [ProtoMember(6, IsRequired = true)]
    public bool registered;

    //连胜次数
    [ProtoMember(7, IsRequired = true)]
    public int winCount;

    //是否匹配成功
    [ProtoMember(8, IsRequired = true)]
    public bool matched;

    [ProtoMember(9, IsRequired = true)]
    public bool canFight;

    /// <summary>
    /// Only myLegionDetail is pre-created; allFormation, schedule and enemyLegionDetail stay null
    /// until deserialization or a caller sets them.
    /// </summary>
    public InitLegionWarResp()
    {
        myLegionDetail = new LegionWarLegionDetail();
    }
}

[ProtoContract]
public sealed class LegionWarScheduleResp
{
    [ProtoMember(1, IsRequired = true)]
    public List<LegionWarSchedule> schedules;

    [ProtoMember(2, IsRequired = true)]
    public List<LegionWarStepTime> stepTimes;

    [ProtoMember(3, IsRequired = true)]
    public long leaveTime;

    [ProtoMember(4, IsRequired = true)]
    public long leaveFightTime;

    [ProtoMember(5, IsRequired = true)]
    public long leaveRegisterTime;

    /// <summary>
    /// Both lists start empty, so a response without schedule or step entries reads as zero items.
    /// </summary>
    public LegionWarScheduleResp()
    {
        schedules = new List<LegionWarSchedule>();
        stepTimes = new List<LegionWarStepTime>();
    }

}

[ProtoContract]
public sealed class LegionWarSchedule
{
    [ProtoMember(1, IsRequired = true)]
    public int round;

    [ProtoMember(2, IsRequired = true)]
    public int step;

    [ProtoMember(3, IsRequired = true)]
    public string startTimeStr;

    [ProtoMember(4, IsRequired = true)]
    public bool win;

    [ProtoMember(5, IsRequired = true)]
    public string zone;

    [ProtoMember(6, IsRequired = true)]
    public string legionName;
}

[ProtoContract]
public sealed class LegionWarStepTime
{
    [ProtoMember(1, IsRequired = true)]
    public int step;

    [ProtoMember(2, IsRequired = true)]
    public string startTimeStr;
}

/// <summary>
/// Stage codes run in order from 0 (not started) to 4 (ended); the class holds constants only and
/// no serialized members.
/// </summary>
[ProtoContract]
public sealed class LegionWarStep
{
    public const int NotStart = 0;
    public const int Register = 1;
    public const int Prepare = 2;
    public const int Fight = 3;
    public const int End = 4;
}

[ProtoContract]
public sealed class LegionWarLegionDetail
{
    [ProtoMember(1, IsRequired = true)]
    public string zone;

    [ProtoMember(2, IsRequired = true)]
    public string legionName;

    [ProtoMember(3, IsRequired = true)]
    public int level;

    [ProtoMember(4, IsRequired = true)]
    public string icon;

    [ProtoMember(5, IsRequired = true)]
    public int score;

    [ProtoMember(6, IsRequired = true)]
    public List<LegionWarPosDetail> posDetails;

    /// <summary>
    /// Starting with an empty list makes both team-count totals return 0 for a fresh detail.
    /// </summary>
    public LegionWarLegionDetail()
    {
        posDetails = new List<LegionWarPosDetail>();
    }

    /// <summary>
    /// Sums totalAttackCount over every position; for example, positions with 2, 3 and 1 give 6. An
    /// empty list gives 0, but a null posDetails would throw when iterated.
    /// </summary>
    public int allAttackTeamCount
    {
        get
        {
            int count = 0;
            foreach (LegionWarPosDetail detail in posDetails)
            {
                count += detail.totalAttackCount;
            }

            return count;
        }
    }

    /// <summary>
    /// Same summation as allAttackTeamCount, using totalDefenseCount.
    /// </summary>
    public int allDefenseTeamCount
    {
        get
        {
            int count = 0;
            foreach (LegionWarPosDetail detail in posDetails)
            {
                count += detail.totalDefenseCount;
            }
            return count;
        }
    }

    /// <summary>
    /// Refreshes only score and posDetails; zone, legionName, level and icon keep their current
    /// values. posDetails is assigned by reference, so this detail and the argument share one list
    /// afterwards.
    /// </summary>
    public void UpdateLegionDetail(LegionWarLegionDetail detail)
    {
        this.score = detail.score;
        this.posDetails = detail.posDetails;
    }
}

[ProtoContract]
public sealed class LegionWarPosDetail
{
    [ProtoMember(1, IsRequired = true)]
    public int pos;

    [ProtoMember(2, IsRequired = true)]
    public int totalAttackCount;

    [ProtoMember(3, IsRequired = true)]
    public int totalDefenseCount;

    [ProtoMember(4, IsRequired = true)]
    public int leaveAttackCount;

    [ProtoMember(5, IsRequired = true)]
    public int leaveDefenseCount;

    [ProtoMember(6, IsRequired = true)]
    public int aliveAttackWuJiangCount;

    [ProtoMember(7, IsRequired = true)]
    public int aliveDefenseWuJiangCount;
}

/// <summary>
/// status holds one of the LegionWarRegisterStatus codes.
/// </summary>
[ProtoContract]
public sealed class LegionWarRegisterResp
{
    [ProtoMember(1, IsRequired = true)]
    public int status;
}

/// <summary>
/// Codes for LegionWarRegisterResp.status; 3 marks a legion that is already registered.
/// </summary>
[ProtoContract]
public sealed class LegionWarRegisterStatus
{
    public const int Success = 0;
    public const int NoAuthority = 1;
    public const int WrongDate = 2;
    public const int Registered = 3;
}

[ProtoContract]
public sealed class LegionWarRankItem
{
    [ProtoMember(1, IsRequired = true)]
    public string zone;

    [ProtoMember(2, IsRequired = true)]
    public int legionId;

    [ProtoMember(3, IsRequired = true)]
    public string legionName;

    [ProtoMember(4, IsRequired = true)]
    public string icon;

    [ProtoMember(5, IsRequired = true)]
    public int winCount;

    [ProtoMember(6, IsRequired = true)]
    public int rank;
}
