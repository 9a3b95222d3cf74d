/*
 * Protobuf reply to a lifetime card reward request: status flag, updated card state, player info,
 * WuJiangBase and package item lists, and a result code.
 */
using ProtoBuf;
using System.Collections.Generic;

[ProtoContract()]
public sealed class RewardLifeTimeCardResp
{
    [ProtoMember(1, IsRequired = true)]
    public bool status;
    [ProtoMember(2, IsRequired = true)]
    public LifeTimeCardResp lifeTimeCard;
    [ProtoMember(3, IsRequired = true)]
    public PlayerInfo playerInfo;
    [ProtoMember(4, IsRequired = true)]
    public List<WuJiangBase> infos;
    [ProtoMember(5, IsRequired = true)]
    public List<PackageItemInfo> packageItems;

    public RewardLifeTimeCardResp()
    {
        infos = new List<WuJiangBase>();
        packageItems = new List<PackageItemInfo>();
    }
    /// <summary>
    /// Field number 6 comes from the tag, whatever its position in the class.
    /// </summary>
    [ProtoMember(6, IsRequired = true)] public int resultCode;
}
