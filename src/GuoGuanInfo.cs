/*
 * Defines the protobuf messages exchanged with the server for GuoGuan, plus the column names of
 * the guoguanzhanjiang table. GuoGuanInfo is the top-level state and nests a list of
 * GuoGuanGuanQiaInfo, each holding its own GuoGuanEnemy list and drops. Each CopyFrom clears the
 * target's lists and refills them, building new element objects for the enemy, guanQia and reward
 * lists rather than adding the source's elements. Request types carry a wuJiangs list or battle
 * results, and response types return updated info, drops, player info and items.
 */
using UnityEngine;
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public sealed class GuoGuanEnemy
{
    /// <summary>
    /// IsRequired makes protobuf-net write each field even when it holds its default value.
    /// </summary>
    [ProtoMember(1,IsRequired = true)]
    public string name;
    [ProtoMember(2,IsRequired = true)]
    public int totalBlood;
    [ProtoMember(3,IsRequired = true)]
    public int bloodLoss;
    [ProtoMember(4,IsRequired = true)]
    public bool isDead;
    [ProtoMember(5,IsRequired = true)]
    public int anger;
    [ProtoMember(6,IsRequired = true)]
    public int maxAnger;
    [ProtoMember(7,IsRequired = true)]
    public int star;
    [ProtoMember(8,IsRequired = true)]
    public int breakLevel;
    
    /// <summary>
    /// A field-by-field copy of all eight members, so a member added to the contract needs a line
    /// here as well.
    /// </summary>
    public void CopyFrom(GuoGuanEnemy sou)
    {
        this.name = sou.name;
        this.totalBlood = sou.totalBlood;
        this.bloodLoss = sou.bloodLoss;
        this.isDead = sou.isDead;
        this.anger = sou.anger;
        this.maxAnger = sou.maxAnger;
        this.star = sou.star;
        this.breakLevel = sou.breakLevel;
    }
}

[ProtoContract]
public sealed class GuoGuanGuanQiaInfo
{
    [ProtoMember(1, IsRequired = true)]
    public int GuanQia;
    [ProtoMember(2, IsRequired = true)]
    public List<GuoGuanEnemy> enemies;
    [ProtoMember(3, IsRequired = true)]
    public List<RewardItem> drops;
    
    /// <summary>
    /// Lists start empty so CopyFrom can Clear and refill them. The source's lists must not be
    /// null, because CopyFrom reads their Count.
    /// </summary>
    public GuoGuanGuanQiaInfo()
    {
        this.enemies = new List<GuoGuanEnemy>();
        this.drops = new List<RewardItem>();
    }

    /// <summary>
    /// Rebuilds enemies and drops from new GuoGuanEnemy and RewardItem objects filled by their own
    /// CopyFrom, so this instance holds none of the source's element objects.
    /// </summary>
    public void CopyFrom(GuoGuanGuanQiaInfo sou)
    {
        this.GuanQia = sou.GuanQia;
        this.enemies.Clear();
        for (int i = 0; i < sou.enemies.Count; ++i)
        {
            GuoGuanEnemy enemy = new GuoGuanEnemy();
            enemy.CopyFrom(sou.enemies[i]);
            this.enemies.Add(enemy);
        }
        this.drops.Clear();
        for (int i = 0; i < sou.drops.Count; ++i)
        {
            RewardItem item = new RewardItem();
            item.CopyFrom(sou.drops[i]);
            this.drops.Add(item);
        }
    }
}

[ProtoContract]
public sealed class GuoGuanInfo
{
    /// <summary>
    /// GuoGuanUIManager compares this with each GuanQia number to pick the active entry, and a
    /// value of 0 blocks the gift reward.
    /// </summary>
    [ProtoMember(1, IsRequired = true)]
    public int current;
    [ProtoMember(2,IsRequired = true)]
    public int minWuJiangLevel;
    [ProtoMember(3, IsRequired = true)]
    public List<string> deadWuJs;
    [ProtoMember(4, IsRequired = true)]
    public bool todayRewarded;
    [ProtoMember(5,IsRequired = true)]
    public List<RewardItem> rewards;
    [ProtoMember(6,IsRequired = true)]
    public List<GuoGuanGuanQiaInfo> guanQias;

    public GuoGuanInfo()
    {
        this.deadWuJs = new List<string>();
        this.rewards = new List<RewardItem>();
        this.guanQias = new List<GuoGuanGuanQiaInfo>();
    }

    /// <summary>
    /// deadWuJs is refilled with the same strings. The rewards and guanQias lists are rebuilt
    /// through nested CopyFrom calls, so a whole GuoGuanInfo tree is copied in one call.
    /// </summary>
    public void CopyFrom(GuoGuanInfo sou)
    {
        this.current = sou.current;
        this.minWuJiangLevel = sou.minWuJiangLevel;
        this.todayRewarded = sou.todayRewarded;
        this.deadWuJs.Clear();
        for (int i = 0;i < sou.deadWuJs.Count;++i)
        {
            this.deadWuJs.Add(sou.deadWuJs[i]);
        }
        this.rewards.Clear();
        for (int i = 0; i < sou.rewards.Count; ++i)
        {
            RewardItem item = new RewardItem();
            item.CopyFrom(sou.rewards[i]);
            this.rewards.Add(item);
        }
        this.guanQias.Clear();
        for (int i = 0; i < sou.guanQias.Count; ++i)
        {
            GuoGuanGuanQiaInfo guanQia = new GuoGuanGuanQiaInfo();
            guanQia.CopyFrom(sou.guanQias[i]);
            this.guanQias.Add(guanQia);
        }
    }
    
    /// <summary>
    /// Checks the dead list for an exact, case-sensitive string match.
    /// </summary>
    public bool isDead(string wuJ)
    {
        return this.deadWuJs.Contains(wuJ);
    }
}

[ProtoContract]
public sealed class GuoGuanBattleReq
{
    [ProtoMember(1,IsRequired = true)]
    public string playerId;
    [ProtoMember(2, IsRequired = true)]
    public List<string> wuJiangs;

    public GuoGuanBattleReq()
    {
        this.wuJiangs = new List<string>();
    }
}

[ProtoContract]
public sealed class GuoGuanBattleEndReq
{
    [ProtoMember(1, IsRequired = true)]
    public bool isWin;
    [ProtoMember(2,IsRequired = true)]
    public List<string> deadWuJs;
    [ProtoMember(3,IsRequired = true)]
    public List<GuoGuanEnemy> enemies;

    public GuoGuanBattleEndReq()
    {
        this.deadWuJs = new List<string>();
        this.enemies = new List<GuoGuanEnemy>();
    }
}

[ProtoContract]
public sealed class GuoGuanBattleEndResp
{
    [ProtoMember(1,IsRequired = true)]
    public bool isWin;
    [ProtoMember(2, IsRequired = true)]
    public GuoGuanInfo info;
    [ProtoMember(3, IsRequired = true)]
    public List<RewardItem> drops;
    [ProtoMember(4,IsRequired = true)]
    public PlayerInfo playerInfo;
    [ProtoMember(5,IsRequired = true)]
    public List<PackageItemInfo> items;

    public GuoGuanBattleEndResp()
    {
        this.drops = new List<RewardItem>();
        this.items = new List<PackageItemInfo>();
    }
}

[ProtoContract]
public sealed class RewardGuoGuanResp
{
    /// <summary>
    /// GuoGuanUIManager treats 0 as a successful claim and 1 as already claimed, and reloads the
    /// view whatever the value.
    /// </summary>
    [ProtoMember(1, IsRequired = true)]
    public int status;
    [ProtoMember(2, IsRequired = true)]
    public List<RewardItem> drops;
    [ProtoMember(3, IsRequired = true)]
    public PlayerInfo playerInfo;
    [ProtoMember(4, IsRequired = true)]
    public List<PackageItemInfo> items;
    
    public RewardGuoGuanResp()
    {
        this.drops = new List<RewardItem>();
        this.items = new List<PackageItemInfo>();
    }
}

/// <summary>
/// Column keys for ResTableContainer lookups. GuoGuanGuanQia requests enableicon, disableicon and
/// title, using the GuanQia number as the row key.
/// </summary>
public sealed class GuoGuanTbl
{
    public const string tblName = "guoguanzhanjiang";

    public const string id = "id";
    public const string enableicon = "enableicon";
    public const string disableicon = "disableicon";
    public const string title = "title";
}
