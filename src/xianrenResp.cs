/*
 * Protobuf state message for the mode: timing, unlock state, rank and attempt counts, formation,
 * buff type and costs, and the stage list. The constructor pre-creates the formation and both
 * lists. CopyFrom overwrites an existing instance field by field instead of replacing it, so code
 * holding this same object sees the new values.
 */
using UnityEngine;
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public sealed class XianRenResp
{
    /// <summary>
    /// formation has to exist before CopyFrom is called, because CopyFrom updates it in place
    /// rather than assigning a new reference.
    /// </summary>
    public XianRenResp()
    {
        this.formation = new Formation();
        this.unlockLevels = new List<int>();
        this.xiaoguans = new List<XianRenXiaoGuan>();
    }

    /// <summary>
    /// 是否正在进行中
    /// </summary>
    /// <value><c>true</c> if timesup; otherwise, <c>false</c>.</value>
    [ProtoMember(1, IsRequired = true)]
    public bool timesup;
    /// <summary>
    /// 开始时间
    /// </summary>
    [ProtoMember(2, IsRequired = true)]
    public long startTime;
    /// <summary>
    /// 结束时间
    /// </summary>
    [ProtoMember(3, IsRequired = true)]
    public long endTime;
    /// <summary>
    /// 军团结算时间
    /// </summary>
    [ProtoMember(4, IsRequired = true)]
    public long checkOutTime;
    /// <summary>
    /// 是否解锁了
    /// </summary>
    [ProtoMember(5, IsRequired = true)]
    public bool isunlocked;

    /// <summary>
    /// 当前排名
    /// </summary>
    [ProtoMember(6, IsRequired = true)]
    public int myRank;
    /// <summary>
    /// 剩余次数
    /// </summary>
    [ProtoMember(7, IsRequired = true)]
    public int leaveCount;
    /// <summary>
    /// 最大挑战次数
    /// </summary>
    [ProtoMember(8, IsRequired = true)]
    public int totalCount;

    /// <summary>
    /// 阵容信息
    /// </summary>
    [ProtoMember(9, IsRequired = true)]
    public Formation formation;
    /// <summary>
    /// 鼓舞类型 0 没有 1 增加攻击力 2 增加生命值
    /// </summary>
    [ProtoMember(10, IsRequired = true)]
    public int buffType;
    /// <summary>
    /// 鼓舞增加值
    /// </summary>
    [ProtoMember(11, IsRequired = true)]
    public double buffValue;

    /// <summary>
    /// 攻击力鼓舞花费最小值
    /// </summary>
    [ProtoMember(12, IsRequired = true)]
    public int attackLowerLimit;
    /// <summary>
    /// 攻击力鼓舞花费最大值
    /// </summary>
    [ProtoMember(13, IsRequired = true)]
    public int attackHigherLimit;
    /// <summary>
    /// 增加攻击力鼓舞花费
    /// </summary>
    [ProtoMember(14, IsRequired = true)]
    public int attackMoney;

    /// <summary>
    /// 生命值鼓舞花费最小值
    /// </summary>
    [ProtoMember(15, IsRequired = true)]
    public int lifeLowerLimit;
    /// <summary>
    /// 生命值鼓舞花费最大值
    /// </summary>
    [ProtoMember(16, IsRequired = true)]
    public int lifeHigherLimit;
    /// <summary>
    /// 增加生命值鼓舞花费
    /// </summary>
    [ProtoMember(17, IsRequired = true)]
    public int lifeMoney;

    /// <summary>
    /// 开始时间，格式：10:00　
    /// </summary>
    [ProtoMember(18, IsRequired = true)]
    public string startTimeStr;
    /// <summary>
    /// 结束时间，格式：10:30　
    /// </summary>
    [ProtoMember(19, IsRequired = true)]
    public string endTimeStr;

    /// <summary>
    /// 排名解锁的所需的主角等级
    /// </summary>
    [ProtoMember(20, IsRequired = true)]
    public int unlockLevelId;
    /// <summary>
    /// 当前能够挑战的流寇关卡
    /// </summary>
    [ProtoMember(21, IsRequired = true)]
    public int currentLevelId;

    /// <summary>
    /// 流寇解锁所需的等级
    /// </summary>
    [ProtoMember(22, IsRequired = true)]
    public List<int> unlockLevels;
    /// <summary>
    /// 流寇信息
    /// </summary>
    [ProtoMember(23, IsRequired = true)]
    public List<XianRenXiaoGuan> xiaoguans;

    /// <summary>
    /// Mirrors all 23 protobuf fields from sou, which must be non-null. Scalars and strings are
    /// assigned, formation is updated through its own CopyFrom, and the two lists are taken by
    /// reference.
    /// </summary>
    public void CopyFrom(XianRenResp sou)
    {
        this.timesup = sou.timesup;
        this.startTime = sou.startTime;
        this.endTime = sou.endTime;
        this.checkOutTime = sou.checkOutTime;
        this.myRank = sou.myRank;
        this.isunlocked = sou.isunlocked;
        this.leaveCount = sou.leaveCount;
        this.totalCount = sou.totalCount;
        // Updating through Formation.CopyFrom keeps the existing formation object, so other
        // references to this.formation still point at it.
        this.formation.CopyFrom(sou.formation);
        this.buffType = sou.buffType;
        this.buffValue = sou.buffValue;

        this.attackLowerLimit = sou.attackLowerLimit;
        this.attackHigherLimit = sou.attackHigherLimit;
        this.attackMoney = sou.attackMoney;

        this.lifeLowerLimit = sou.lifeLowerLimit;
        this.lifeHigherLimit = sou.lifeHigherLimit;
        this.lifeMoney = sou.lifeMoney;

        this.startTimeStr = sou.startTimeStr;
        this.endTimeStr = sou.endTimeStr;

        this.unlockLevelId = sou.unlockLevelId;
        this.currentLevelId = sou.currentLevelId;
        // Lists are shared, not copied: later changes to sou's lists show up here too, and a null
        // list in sou becomes null here.
        this.unlockLevels = sou.unlockLevels;
        this.xiaoguans = sou.xiaoguans;
    }
}
