/*
 * Declares the protobuf-net messages for the liezhuan mode. Requests name a wuJiang and a stage;
 * responses carry stage state, buy results and battle results. LieZhuanXiaoGuan holds one stage's
 * counters, rewards and stars. LieZhuanItem groups a wuJiang's stages, can copy another item into
 * itself and can look up a stage by id.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public sealed class LieZhuanReq
{
    [ProtoMember(1, IsRequired = true)] public string wuJiangName;
}

[ProtoContract]
public sealed class LieZhuanXiaoGuan
{
    [ProtoMember(1, IsRequired = true)] public string wuJiang;
    [ProtoMember(2, IsRequired = true)] public int xiaoguanId;
    [ProtoMember(3, IsRequired = true)] public bool isPassed;
    [ProtoMember(4, IsRequired = true)] public int leaveCount;
    [ProtoMember(5, IsRequired = true)] public int totalCount;
    [ProtoMember(6, IsRequired = true)] public int unlockLevel;
    [ProtoMember(7, IsRequired = true)] public int power;
    [ProtoMember(8, IsRequired = true)] public int silver;
    [ProtoMember(9, IsRequired = true)] public int exp;
    [ProtoMember(10, IsRequired = true)] public List<string> dropItems;
    [ProtoMember(11, IsRequired = true)] public int buyMoney;
    [ProtoMember(12, IsRequired = true)] public int buyCount;
    [ProtoMember(13, IsRequired = true)] public int star;
    [ProtoMember(14, IsRequired = true)] public int fight;

    /// <summary>
    /// The list is created up front so CopyFrom can clear and refill dropItems without a null
    /// check.
    /// </summary>
    public LieZhuanXiaoGuan()
    {
        dropItems = new List<string>();
    }

    public void CopyFrom(LieZhuanXiaoGuan sou)
    {
        wuJiang = sou.wuJiang;
        xiaoguanId = sou.xiaoguanId;
        isPassed = sou.isPassed;
        leaveCount = sou.leaveCount;
        totalCount = sou.totalCount;
        unlockLevel = sou.unlockLevel;
        power = sou.power;
        silver = sou.silver;
        exp = sou.exp;
        // dropItems is refilled in place, so the copy keeps its own list instance rather than
        // sharing the source's.
        dropItems.Clear();
        dropItems.AddRange(sou.dropItems);
        buyMoney = sou.buyMoney;
        buyCount = sou.buyCount;
        star = sou.star;
    }
}

[ProtoContract]
public sealed class LieZhuanItem
{
    [ProtoMember(1, IsRequired = true)] public string wuJiang;
    [ProtoMember(2, IsRequired = true)] public List<LieZhuanXiaoGuan> xiaoGuans;

    public LieZhuanItem()
    {
        xiaoGuans = new List<LieZhuanXiaoGuan>();
    }

    public void CopyFrom(LieZhuanItem sou)
    {
        wuJiang = sou.wuJiang;
        // When the stage counts match, existing LieZhuanXiaoGuan objects are updated in place, so
        // any references already held to them see the new values. Otherwise the list is rebuilt
        // with fresh copies.
        if (xiaoGuans.Count == sou.xiaoGuans.Count)
        {
            for (var i = 0; i < sou.xiaoGuans.Count; i++)
            {
                xiaoGuans[i].CopyFrom(sou.xiaoGuans[i]);
            }
        }
        else
        {
            xiaoGuans.Clear();
            for (var i = 0; i < sou.xiaoGuans.Count; i++)
            {
                var val = new LieZhuanXiaoGuan();
                val.CopyFrom(sou.xiaoGuans[i]);
                xiaoGuans.Add(val);
            }
        }
    }

    /// <summary>
    /// Scans the stages in order and returns the first one whose id matches, or null when none
    /// does.
    /// </summary>
    public LieZhuanXiaoGuan FindXiaoGuan(int xiaoGuanId)
    {
        for (var i = 0; i < xiaoGuans.Count; i++)
        {
            if (xiaoGuans[i].xiaoguanId == xiaoGuanId)
            {
                return xiaoGuans[i];
            }
        }
        return null;
    }
}

[ProtoContract]
public sealed class LieZhuanInitResp
{
    [ProtoMember(1, IsRequired = true)] public List<WuJiangBase> wuJiangs;
    [ProtoMember(2, IsRequired = true)] public LieZhuanItem liezhuanDetail;

    public LieZhuanInitResp()
    {
        wuJiangs = new List<WuJiangBase>();
    }
}

[ProtoContract]
public sealed class StartLieZhuanReq
{
    [ProtoMember(1, IsRequired = true)] public string wuJiangName;
    [ProtoMember(2, IsRequired = true)] public int xiaoguanId;
    [ProtoMember(3, IsRequired = true)] public List<string> wuJiangs;

    /// <summary>
    /// The list starts empty for the caller to fill before sending.
    /// </summary>
    public StartLieZhuanReq()
    {
        wuJiangs = new List<string>();
    }
}

[ProtoContract]
public sealed class LieZhuanEndReq
{
    [ProtoMember(1, IsRequired = true)] public string wuJiangName;
    [ProtoMember(2, IsRequired = true)] public int xiaoguanId;
    [ProtoMember(3, IsRequired = true)] public bool isWin;
    [ProtoMember(4, IsRequired = true)] public int activeCount;
    [ProtoMember(5, IsRequired = true)] public List<KillWuJiangItem> killItems;
    [ProtoMember(6, IsRequired = true)] public int duration;

    /// <summary>
    /// killItems starts empty so entries can be added before sending.
    /// </summary>
    public LieZhuanEndReq()
    {
        killItems = new List<KillWuJiangItem>();
    }
}

[ProtoContract]
public sealed class BuyLieZhuanCountReq
{
    [ProtoMember(1, IsRequired = true)] public string wuJiangName;
    [ProtoMember(2, IsRequired = true)] public int xiaoguanId;
}

/// <summary>
/// Response to BuyLieZhuanCountReq, carrying the stage id, a success flag, the stage, player info
/// and a result code.
/// </summary>
[ProtoContract]
public sealed class BuyLieZhuanCountResp
{
    [ProtoMember(1, IsRequired = true)] public int xiaoguanId;
    [ProtoMember(2, IsRequired = true)] public bool success;
    [ProtoMember(3, IsRequired = true)] public LieZhuanXiaoGuan xiaoGuan;
    [ProtoMember(4, IsRequired = true)] public PlayerInfo playerInfo;
    [ProtoMember(5, IsRequired = true)] public int resultCode;
}

/// <summary>
/// Pairs the general battle-end response with the wuJiang's LieZhuanItem.
/// </summary>
[ProtoContract]
public sealed class LieZhuanBattleResp
{
    [ProtoMember(1, IsRequired = true)] public BattleEndRespExt battleEndResp;
    [ProtoMember(2, IsRequired = true)] public LieZhuanItem lieZhuan;
}
