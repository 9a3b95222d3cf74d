/*
 * Protobuf contracts for a TongTian init reply: a TongTianInfo with the player's run state, and a
 * list of TongTianFloorItem floors, each with guard wuJiangs and drop item names. Every CopyFrom
 * clears and refills the target's existing lists with new entries, so a copy shares no list or
 * item with its source. TongTianInfo also derives the CanFight, CanSaoDang and CanRestart flags.
 * All three compare the VIP-level tongTianCount, read from HttpWrapper's SysInfo, against
 * todayCount.
 */
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public sealed class TongTianFloorItem
{
    [ProtoMember(1, IsRequired = true)]
    public int floorId;
    [ProtoMember(2, IsRequired = true)]
    public string guarderName;
    [ProtoMember(3, IsRequired = true)]
    public string guarderNickName;
    [ProtoMember(4, IsRequired = true)]
    public string headTexture;
    [ProtoMember(5, IsRequired = true)]
    public int fight;
    [ProtoMember(6, IsRequired = true)]
    public List<TongTianGuardWuJiang> wuJiangs; 
    [ProtoMember(7, IsRequired = true)]
    public List<string> dropItems;

    /// <summary>
    /// Lists are created here so CopyFrom can Clear them and callers can add to them without a null
    /// check.
    /// </summary>
    public TongTianFloorItem()
    {
        this.wuJiangs = new List<TongTianGuardWuJiang>();
        this.dropItems = new List<string>();
    }

    public void CopyFrom(TongTianFloorItem sou)
    {
        this.floorId = sou.floorId;
        this.guarderName = sou.guarderName;
        this.guarderNickName = sou.guarderNickName;
        this.headTexture = sou.headTexture;
        this.fight = sou.fight;
        // Guard entries are cloned through TongTianGuardWuJiang.CopyFrom rather than added by
        // reference, so later edits to sou cannot reach this copy.
        this.wuJiangs.Clear();
        for (int i = 0; i < sou.wuJiangs.Count; i++)
        {
            TongTianGuardWuJiang item = new TongTianGuardWuJiang();
            item.CopyFrom(sou.wuJiangs[i]);
            this.wuJiangs.Add(item);
        }
        this.dropItems.Clear();
        for (int i = 0; i < sou.dropItems.Count; i++)
            this.dropItems.Add(sou.dropItems[i]);

    }
}

[ProtoContract]
public sealed class TongTianWuJiangItem
{
    [ProtoMember(1, IsRequired = true)]
    public string name;
    [ProtoMember(2, IsRequired = true)]
    public bool isDead;

    public void CopyFrom(TongTianWuJiangItem sou)
    {
        this.name = sou.name;
        this.isDead = sou.isDead;
    }
}

[ProtoContract]
public sealed class TongTianInfo
{
    [ProtoMember(1, IsRequired = true)]
    public int todayCount;
    [ProtoMember(2, IsRequired = true)]
    public int totalCount;
    [ProtoMember(3, IsRequired = true)]
    public int currentFloor;
    [ProtoMember(4, IsRequired = true)]
    public int minWuJiangLevel;
    [ProtoMember(5, IsRequired = true)]
    public bool isStarted;
    [ProtoMember(6, IsRequired = true)]
    public bool isGameOver;
    [ProtoMember(7, IsRequired = true)]
    public bool passed;
    [ProtoMember(8, IsRequired = true)]
    public Formation formation;
    [ProtoMember(9, IsRequired = true)]
    public List<TongTianWuJiangItem> wuJiangs;

    public TongTianInfo()
    {
        // formation must exist before CopyFrom, which copies into this object instead of replacing
        // it.
        this.formation = new Formation();
        this.wuJiangs = new List<TongTianWuJiangItem>();
    }

    public void CopyFrom(TongTianInfo sou)
    {
        this.todayCount = sou.todayCount;
        this.totalCount = sou.totalCount;
        this.currentFloor = sou.currentFloor;
        this.minWuJiangLevel = sou.minWuJiangLevel;
        this.isStarted = sou.isStarted;
        this.isGameOver = sou.isGameOver;
        this.passed = sou.passed;
        // Copies into the formation this object already holds, so any outside reference to
        // this.formation stays valid.
        this.formation.CopyFrom(sou.formation);
        this.wuJiangs.Clear();
        for (int i = 0; i < sou.wuJiangs.Count; i++)
        {
            TongTianWuJiangItem item = new TongTianWuJiangItem();
            item.CopyFrom(sou.wuJiangs[i]);
            this.wuJiangs.Add(item);
        }
    }

    /// <summary>
    /// Linear search that returns the dead flag of the first entry whose name matches; a name not
    /// in wuJiangs counts as alive (false).
    /// </summary>
    public bool isDead(string wuJiangName)
    {
        for (int i = 0; i < wuJiangs.Count; i++)
        {
            if (wuJiangs[i].name == wuJiangName)
            {
                return wuJiangs[i].isDead;
            }
        }
        return false;
    }

    /// <summary>
    /// Attempts left today, e.g. a VIP tongTianCount of 3 with todayCount 1 gives 2; it can be zero
    /// or negative.
    /// </summary>
    private int LeaveCount
    {
        get
        {
            return SingletonBehaviour<HttpWrapper>.instance.SysInfo.CurrentVIPLevelInfo.tongTianCount - todayCount;
        }
    }

    public bool CanFight
    {
        get
        {
            // True while attempts remain, or while a started run is not yet over, even with no
            // attempts left.
            return LeaveCount > 0 || (isStarted && !isGameOver);
        }
    }

    public bool CanSaoDang
    {
        get
        {
            // Needs an attempt left, passed set, and no run in progress.
            return LeaveCount > 0 && passed && !isStarted;
        }
    }

    public bool CanRestart
    {
        get
        {
            // Needs an attempt left and a run already started.
            return LeaveCount > 0 && isStarted;
        }
    }
}

[ProtoContract]
public sealed class TongTianInitResp
{
    [ProtoMember(1, IsRequired = true)]
    public TongTianInfo info;
    [ProtoMember(2, IsRequired = true)]
    public List<TongTianFloorItem> floorItems;

    /// <summary>
    /// Only floorItems is created; info stays null until deserialisation or assignment fills it.
    /// </summary>
    public TongTianInitResp()
    {
        this.floorItems = new List<TongTianFloorItem>();
    }
}
