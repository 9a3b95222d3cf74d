/*
 * Protobuf reply to a month card reward request: status flag, updated card state, player info,
 * WuJiangBase and package lists and a result code.
 */
using ProtoBuf;
using System.Collections.Generic;

[ProtoContract()]
public sealed class RewardMonthCardResp
{
    [ProtoMember(1, IsRequired = true)]
    public bool status;
    [ProtoMember(2, IsRequired = true)]
    public MonthCardResp monthCard;
    [ProtoMember(3, IsRequired = true)]
    public PlayerInfo playerInfo;
    [ProtoMember(4, IsRequired = true)]
    public List<WuJiangBase> infos;
    [ProtoMember(5, IsRequired = true)]
    public List<PackageItemInfo> packageItems;

    public RewardMonthCardResp()
    {
        infos = new List<WuJiangBase>();
        packageItems = new List<PackageItemInfo>();
    }
    /// <summary>
    /// Tag 6 fixes its field number even though it is declared last.
    /// </summary>
    [ProtoMember(6, IsRequired = true)] public int resultCode;
}
