/*
 * Protobuf message types for a timed boss event. LimitBossResp carries the event window, myRank,
 * attempt counts, a Formation, a list of LimitBossTime sub-windows and maxWuJiangCount.
 * StartLimitBossReq sends a list of wuJiang names and LimitBossBattleEndReq sends a hurt value.
 * LimitBossBattleEndResp returns success, totalHurt, a fresh LimitBossResp, player data, wuJiang
 * data and item lists. The open-window checks test the outer window first and then its
 * sub-windows.
 */
using System.Collections.Generic;
using ProtoBuf;

// 下面是协议
[ProtoContract]
public sealed class LimitBossResp 
{
    [ProtoMember(1, IsRequired = true)]
    public long startTime;
    [ProtoMember(2, IsRequired = true)]
    public long endTime;
    [ProtoMember(3, IsRequired = true)]
    public string bossName;
    [ProtoMember(4, IsRequired = true)]
    public int myRank;
    [ProtoMember(5, IsRequired = true)]
    public int leaveCount;
    [ProtoMember(6, IsRequired = true)]
    public int totalCount;
    [ProtoMember(7, IsRequired = true)]
    public Formation formation;
    [ProtoMember(8, IsRequired = true)]
    public string startTimeStr;
    [ProtoMember(9, IsRequired = true)]
    public string endTimeStr;
    [ProtoMember(10, IsRequired = true)]
    public List<LimitBossTime> times;
    [ProtoMember(11, IsRequired = true)]
    public int maxWuJiangCount;	// 上阵武将数目

    /// <summary>
    /// Creates formation and times as non-null, which CopyFrom and both properties rely on.
    /// </summary>
    public LimitBossResp()
    {
        this.formation = new Formation();
        this.times = new List<LimitBossTime>();
    }
    
    public void CopyFrom(LimitBossResp sou)
    {
        startTime = sou.startTime;
        endTime = sou.endTime;
        bossName = sou.bossName;
        myRank = sou.myRank;
        leaveCount = sou.leaveCount;
        totalCount = sou.totalCount;
        // formation is copied member by member through Formation.CopyFrom, so this.formation must
        // be non-null. times below is only a list reference, so afterwards both objects share one
        // list and changes to sou.times show up here too.
        formation.CopyFrom(sou.formation);
        startTimeStr = sou.startTimeStr;
        endTimeStr = sou.endTimeStr;
        times = sou.times;
        maxWuJiangCount = sou.maxWuJiangCount;
    }

    /// <summary>
    /// True only when this outer window passes its own test (startTime &lt;= 0 and endTime &gt;= 0)
    /// and at least one entry in times passes the same test. An empty times list gives false.
    /// </summary>
    public bool TimesUp
    {
        get
        {
            return startTime <= 0 && endTime >= 0 
                && times.Exists(delegate(LimitBossTime t) { return t.TimesUp; });
        }
    }

    public int TimesUpId
    {
        get
        {
            // Example: startTime -5, endTime 100, and times holding id 3 (startTime 20) then id 7
            // (startTime -1, endTime 30) gives 7, the first open entry in list order. The result
            // is -1 when the outer window fails its test or no entry is open.
            if (startTime <= 0 && endTime >= 0)
            {
                LimitBossTime time = times.Find(delegate(LimitBossTime t) { return t.TimesUp; });
                if (time != null)
                    return time.id;
            }
            return -1;
        }
    }
}

[ProtoContract]
public sealed class LimitBossTime 
{
    [ProtoMember(1, IsRequired = true)]
    public int id;
    [ProtoMember(2, IsRequired = true)]
    public long startTime;
    [ProtoMember(3, IsRequired = true)]
    public long endTime;
    [ProtoMember(4, IsRequired = true)]
    public string startTimeStr;
    [ProtoMember(5, IsRequired = true)]
    public string endTimeStr;

    /// <summary>
    /// Both bounds are inclusive, so startTime 0 with endTime 0 still counts as open.
    /// </summary>
    public bool TimesUp
    {
        get
        {
            return startTime <= 0 && endTime >= 0;
        }
    }
}

[ProtoContract]
public sealed class StartLimitBossReq 
{
    [ProtoMember(1, IsRequired = true)]
    public List<string> wuJiangs;

    public StartLimitBossReq()
    {
        wuJiangs = new List<string>();
    }
}

[ProtoContract]
public sealed class LimitBossBattleEndReq 
{
    [ProtoMember(1, IsRequired = true)]
    public int hurt;
}

[ProtoContract]
public sealed class LimitBossBattleEndResp 
{
    [ProtoMember(1, IsRequired = true)]
    public bool success;	// 是否成功
    [ProtoMember(2, IsRequired = true)]
    public int totalHurt;
    [ProtoMember(3, IsRequired = true)]
    public LimitBossResp limitBossResp;
    [ProtoMember(4, IsRequired = true)]
    public PlayerInfo playerInfo;
    [ProtoMember(5, IsRequired = true)]
    public List<WuJiangBase> infos;
    [ProtoMember(6, IsRequired = true)]
    public List<PackageItemInfo> packageItems;
    [ProtoMember(7, IsRequired = true)]
    public List<RewardItem> rewardItems;	// 掉落物品，此次战斗结果所得

    /// <summary>
    /// The lists start empty, so code reading a newly constructed instance finds empty lists rather
    /// than null.
    /// </summary>
    public LimitBossBattleEndResp()
    {
        this.infos = new List<WuJiangBase>();
        this.packageItems = new List<PackageItemInfo>();
        this.rewardItems = new List<RewardItem>();
    }
}
