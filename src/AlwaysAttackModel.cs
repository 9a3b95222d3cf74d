/*
 * Defines the protobuf-net messages for the always-attack mode, plus a class of table key
 * constants. An init response carries the shared AlwaysAttackInfo state and the
 * AlwaysAttackDaGuanItem entries. Battle, SaoDang and restart requests and responses carry updated
 * copies of that state, which callers can merge into an existing instance with CopyFrom.
 * AlwaysAttackInfo combines the server's counters with the current VIP level's alwaysAttackCount,
 * read from the HttpWrapper singleton, to decide whether fighting, SaoDang or restarting is
 * allowed.
 */
using UnityEngine;
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public sealed class AlwaysAttackDaGuanItem
{
    /// <summary>
    /// IsRequired = true makes protobuf-net write each of these fields even when it holds its
    /// default value.
    /// </summary>
    [ProtoMember(1, IsRequired = true)]
  public int id;
    [ProtoMember(2, IsRequired = true)]
  public int silver;
    [ProtoMember(3, IsRequired = true)]
  public List<BattleDropItem> rewards;

  public AlwaysAttackDaGuanItem()
  {
    // Starts with an empty list, so code that reads rewards after default construction finds no
    // entries rather than null.
    this.rewards = new List<BattleDropItem>();
  }

  /// <summary>
  /// Maps reward names that contain '[' to one of two fixed item names and picks the first when the
  /// name also contains 'wujiang'. For example, '[wujiang]' gives item_suijiwujiang1, '[x]' gives
  /// item_tongyongcailiao1, and names without '[' are returned unchanged. rewardName must not be
  /// null, since Contains is called on it.
  /// </summary>
  public string ConvertDropItem(string rewardName)
  {
    if (rewardName.Contains("["))
    {
      if (rewardName.Contains("wujiang"))
        return "item_suijiwujiang1";
      else
        return "item_tongyongcailiao1";
    }
    else
    {
      return rewardName;
    }
  }
}

[ProtoContract]
public sealed class AlwaysAttackInfo
{
    [ProtoMember(1, IsRequired = true)]
    public int currentDaGuan;
    [ProtoMember(2, IsRequired = true)]
    public int status;
    [ProtoMember(3, IsRequired = true)]
    public bool passed;
    [ProtoMember(4, IsRequired = true)]
    public int todayCount;
    [ProtoMember(5, IsRequired = true)]
    public int totalCount;
    [ProtoMember(6, IsRequired = true)]
    public int minWuJiangLevel;
    [ProtoMember(7, IsRequired = true)]
    public List<string> wuJiangs;

  public AlwaysAttackInfo()
  {
    this.wuJiangs = new List<string>();
  }

  /// <summary>
  /// Copies every field from sou. wuJiangs is assigned by reference, so both instances then share
  /// one list and later changes to it show in both.
  /// </summary>
  public void CopyFrom(AlwaysAttackInfo sou)
  {
    this.currentDaGuan = sou.currentDaGuan;
    this.status = sou.status;
    this.passed = sou.passed;
    this.todayCount = sou.todayCount;
    this.totalCount = sou.totalCount;
    this.minWuJiangLevel = sou.minWuJiangLevel;
    this.wuJiangs = sou.wuJiangs;
  }

  private int LeaveCount
  {
    get
    {
            // Attempts left today are the VIP level's alwaysAttackCount minus todayCount, which
            // goes negative when todayCount exceeds the allowance.
            return SingletonBehaviour<HttpWrapper>.instance.SysInfo.CurrentVIPLevelInfo.alwaysAttackCount - this.todayCount;
    }
  }

  public bool CanFight
  {
    get
    {
      // With status 1, a count of zero left still allows fighting, while status 0 needs at least
      // one left. For example, allowance 3 and todayCount 3 give LeaveCount 0, so this is true for
      // status 1 and false for status 0.
      if (this.LeaveCount >= 0 && this.status == 1 || this.LeaveCount > 0 && this.status == 0)
        return true;
      return false;
    }
  }

  public bool CanSaoDang
  {
    get
    {
      // Requires at least one attempt left, status 0 and passed set; status 1 always returns false
      // here.
      if (this.LeaveCount > 0 && this.status == 0 && this.passed)
        return true;
      return false;
    }
  }

  public bool CanRestart
  {
    get
    {
      // True only when LeaveCount is above zero and status is nonzero.
      if (this.LeaveCount <= 0 || this.status == 0)
        return false;
      return true;
    }
  }
}


[ProtoContract]
public sealed class AlwaysAttackInitResp
{
    [ProtoMember(1, IsRequired = true)]
    public AlwaysAttackInfo alwaysAttackInfo;
    [ProtoMember(2, IsRequired = true)]
    public List<AlwaysAttackDaGuanItem> daguans;

  public AlwaysAttackInitResp()
  {
    this.daguans = new List<AlwaysAttackDaGuanItem>();
  }
}

[ProtoContract]
public sealed class AlwaysAttackWuJiang
{
    [ProtoMember(1, IsRequired = true)]
    public string name;
    [ProtoMember(2, IsRequired = true)]
    public bool isDead;
    [ProtoMember(3, IsRequired = true)]
    public int bloodLoss;
    [ProtoMember(4, IsRequired = true)]
    public int killNum;
    [ProtoMember(5, IsRequired = true)]
    public int addNum;
    [ProtoMember(6, IsRequired = true)]
    public int killLevel;

  public void CopyFrom(AlwaysAttackWuJiang sou)
  {
    this.name = sou.name;
    this.isDead = sou.isDead;
    this.bloodLoss = sou.bloodLoss;
    this.killNum = sou.killNum;
    this.addNum = sou.addNum;
    this.killLevel = sou.killLevel;
  }
}

[ProtoContract]
public sealed class AlwaysAttackBattleReq
{
    [ProtoMember(1, IsRequired = true)]
    public List<string> wuJiangs;

  public AlwaysAttackBattleReq()
  {
    this.wuJiangs = new List<string>();
  }
}

[ProtoContract]
public sealed class AlwaysAttackSaoDangReq
{
    [ProtoMember(1, IsRequired = true)]
    public int val;
}

[ProtoContract]
public sealed class AlwaysAttackSaoDangResp
{
    [ProtoMember(1, IsRequired = true)]
    public bool success;
    [ProtoMember(2, IsRequired = true)]
    public AlwaysAttackInfo info;
    [ProtoMember(3, IsRequired = true)]
    public PlayerInfo playerInfo;
    [ProtoMember(4, IsRequired = true)]
    public List<WuJiangBase> infos;
    [ProtoMember(5, IsRequired = true)]
    public List<PackageItemInfo> packageItems;
    [ProtoMember(6, IsRequired = true)]
    public List<BattleDropItem> rewardItems;
    [ProtoMember(7, IsRequired = true)]
    public List<BattleEndWuJiang> wuJiangs;
    [ProtoMember(8, IsRequired = true)]
    public int silver;

  public AlwaysAttackSaoDangResp()
  {
    this.infos = new List<WuJiangBase>();
    this.packageItems = new List<PackageItemInfo>();
    this.rewardItems = new List<BattleDropItem>();
    this.wuJiangs = new List<BattleEndWuJiang>();
  }
}

[ProtoContract]
public sealed class AlwaysAttackRestartResp
{
    [ProtoMember(1, IsRequired = true)]
    public bool success;
    [ProtoMember(2, IsRequired = true)]
    public AlwaysAttackInfo info;
    [ProtoMember(3, IsRequired = true)]
    public PlayerInfo playerInfo;
}
public sealed class AlwaysAttackTbl
{
    public const string tblName = "alwaysAttack";
    public const string idKey = "id";
    public const string titleKey = "title";
    public const string despKey = "desp";
    public const string iconKey = "icon";
    public const string posX = "x";
    public const string posY = "y";
    public const string idPre = "AlwaysAttack_";
}
