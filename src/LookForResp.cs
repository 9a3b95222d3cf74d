/*
 * Protobuf message contracts for recruiting warriors with gold or silver: LookForReq asks for a
 * draw, LookForInitResp carries the price, free-draw and first-draw state of each currency, and
 * LookForResp returns a result code, the drawn warriors and updated currency and cooldown values.
 * LookForRespExt wraps a LookForResp together with a LookForInitResp and lists of warriors,
 * package items and player info, so one message can hold both the draw result and refreshed state.
 * IsRequired on every member makes protobuf-net write each field even when it holds its default
 * value.
 */
using ProtoBuf;
using System.Collections.Generic;

[ProtoContract]
public sealed class LookForInitResp
{
    /// <summary>
    /// Fields 1 to 6 describe the gold draw and mirror the silver fields 7 to 12, so any new field
    /// for one currency usually needs its counterpart.
    /// </summary>
    [ProtoMember(1, IsRequired = true)]
    //金币捞武将
    public bool isFree;
    [ProtoMember(2, IsRequired = true)]
    public long nextFreeTime;
    [ProtoMember(3, IsRequired = true)]
    public int money;
    [ProtoMember(4, IsRequired = true)]
    public int tenMoney;
    [ProtoMember(5, IsRequired = true)]
    public bool isFirstMoneyOne;
    [ProtoMember(6, IsRequired = true)]
    public bool isFirstTen;

    //银币*****银币捞武将
    [ProtoMember(7, IsRequired = true)]
    public bool isSilverFree;
    [ProtoMember(8, IsRequired = true)]
    public long nextSilverFreeTime;
    [ProtoMember(9, IsRequired = true)]
    public int silverMoney;
    [ProtoMember(10, IsRequired = true)]
    public int silverTenMoney;
    [ProtoMember(11, IsRequired = true)]
    public bool isFirstSilverMoneyOne;
    [ProtoMember(12, IsRequired = true)]
    public bool isFirstSilverTen;
    /// <summary>
    /// Only the silver draw has these free-draw counters; the gold side has just isFree and
    /// nextFreeTime.
    /// </summary>
    [ProtoMember(13, IsRequired = true)]
    public int silverFreeCount;
    [ProtoMember(14, IsRequired = true)]
    public int silverFreeTotalCount;

    /// <summary>
    /// Copies all fourteen fields one by one, so a new ProtoMember must be added here too or it
    /// will keep its old value after a copy; sou must not be null.
    /// </summary>
    public void CopyFrom(LookForInitResp sou)
    {
        this.isFree = sou.isFree;
        this.nextFreeTime = sou.nextFreeTime;
        this.money = sou.money;
        this.tenMoney = sou.tenMoney;
        this.isFirstMoneyOne = sou.isFirstMoneyOne;
        this.isFirstTen = sou.isFirstTen;

        this.isSilverFree = sou.isSilverFree;
        this.nextSilverFreeTime = sou.nextSilverFreeTime;
        this.silverMoney = sou.silverMoney;
        this.silverTenMoney = sou.silverTenMoney;
        this.isFirstSilverMoneyOne = sou.isFirstSilverMoneyOne;
        this.isFirstSilverTen = sou.isFirstSilverTen;
        this.silverFreeCount = sou.silverFreeCount;
        this.silverFreeTotalCount = sou.silverFreeTotalCount;
    }
}

[ProtoContract]
public sealed class LookForReq
{
    /// <summary>
    /// The number of draws requested; LookForInitResp prices only a single draw (money) and a
    /// ten-draw (tenMoney).
    /// </summary>
    [ProtoMember(1, IsRequired = true)]
    public int count;

    /// <summary>
    /// Chooses the silver draw when true, otherwise the gold draw.
    /// </summary>
    [ProtoMember(2, IsRequired = true)]
    public bool isSilverLookFor;
}

[ProtoContract]
public sealed class LookForRespItem
{
    [ProtoMember(1, IsRequired = true)]
    public string name;
    [ProtoMember(2, IsRequired = true)]
    public int weaponHandType;
    [ProtoMember(3, IsRequired = true)]
    public string weaponModelName;
    [ProtoMember(4, IsRequired = true)]
    public string assistWeapon;
    [ProtoMember(5, IsRequired = true)]
    public int count;
    [ProtoMember(6, IsRequired = true)]
    public int star;
    [ProtoMember(7, IsRequired = true)]
    public bool isNew;
}

[ProtoContract]
public sealed class LookForResp
{
    /// <summary>
    /// These constants are plain ints and are not referenced anywhere in this class; the type field
    /// is also an int.
    /// </summary>
    public const int Result_success = 1;
    //货币不足，不能捞武将
    public const int Result_noMoney = 2;
    //捉取武将失败
    public const int Result_fail = 3;

    [ProtoMember(1, IsRequired = true)]
    public int type;
    [ProtoMember(2, IsRequired = true)]
    public List<LookForRespItem> wuJiangs;
    [ProtoMember(3, IsRequired = true)] public FreePowerResp freePowerInfo;
    [ProtoMember(4, IsRequired = true)] public long coolDown;
    [ProtoMember(5, IsRequired = true)] public long silverCoolDown;
    [ProtoMember(6, IsRequired = true)] public long silver;
    [ProtoMember(7, IsRequired = true)] public long levelSilver;
    [ProtoMember(8, IsRequired = true)] public int gold;
    [ProtoMember(9, IsRequired = true)] public int exp;

    /// <summary>
    /// Creates wuJiangs so that a response built in code starts with an empty list rather than
    /// null.
    /// </summary>
    public LookForResp()
    {
        this.wuJiangs = new List<LookForRespItem>();
    }
}

[ProtoContract]
public sealed class LookForRespExt
{
    [ProtoMember(1, IsRequired = true)]
    public LookForResp resp;
    [ProtoMember(2, IsRequired = true)]
    public LookForInitResp initResp;
    [ProtoMember(3, IsRequired = true)]
    public List<WuJiangBase> infos;
    [ProtoMember(4, IsRequired = true)]
    public List<PackageItemInfo> packageItems;
    [ProtoMember(5, IsRequired = true)]
    public PlayerInfo playerInfo;
    [ProtoMember(6, IsRequired = true)]
    public int totalGoldLookForCount;

    /// <summary>
    /// Both lists start empty so a response built in code can be filled with Add without a null
    /// check.
    /// </summary>
    public LookForRespExt()
    {
        this.infos = new List<WuJiangBase>();
        this.packageItems = new List<PackageItemInfo>();
    }
}
