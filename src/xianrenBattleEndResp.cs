/*
 * Protobuf response to the battle-end call, carrying the outcome, total hurt, silver, a nested
 * XianRenResp and PlayerInfo, and three lists. The constructor creates all three lists so a fresh
 * instance has no null collection. infos and packageItems are optional on the wire, while items is
 * required. xianrenbattleendUIManager reads success, totalHurt, addSilver, items and
 * xianRenResp.formation.
 */
using UnityEngine;
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public sealed class XianRenBattleEndResp
{
    public XianRenBattleEndResp()
    {
        this.infos = new List<WuJiangBase>();
        this.packageItems = new List<PackageItemInfo>();
        this.items = new List<BattleDropItem>();
    }

    /// <summary>
    /// 是否成功
    /// </summary>
    [ProtoMember(1, IsRequired = true)]
    public bool success;

    /// <summary>
    /// 累计伤害
    /// </summary>
    [ProtoMember(2, IsRequired = true)]
    public int totalHurt;

    /// <summary>
    /// 前10名排名情况
    /// </summary>
    [ProtoMember(3, IsRequired = true)]
    public XianRenResp xianRenResp;

    /// <summary>
    /// 玩家详情
    /// </summary>
    [ProtoMember(4, IsRequired = true)]
    public PlayerInfo playerInfo;

    /// <summary>
    /// 奖励银币
    /// </summary>
    [ProtoMember(5, IsRequired = true)]
    public int addSilver;

    /// <summary>
    /// 血量变化信息
    /// </summary>
    [ProtoMember(6, IsRequired = false)]
    public List<WuJiangBase> infos;

    /// <summary>
    /// 所有包裹的物品信息
    /// </summary>
    [ProtoMember(7, IsRequired = false)]
    public List<PackageItemInfo> packageItems;

    /// <summary>
    /// 掉落物品
    /// </summary>
    [ProtoMember(8, IsRequired = true)]
    public List<BattleDropItem> items;
}
