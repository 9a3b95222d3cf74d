/*
 * Protobuf summary of a player: id, name, head texture, level, fight value, wuJiang list, VIP
 * level and army name.
 */
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public sealed class PlayerBaseInfo
{
    [ProtoMember(1, IsRequired = true)]
    public string playerID;
    [ProtoMember(2, IsRequired = true)]
    public string playerName;
    [ProtoMember(3, IsRequired = true)]
    public string headTexture;
    [ProtoMember(4, IsRequired = true)]
    public int level;
    [ProtoMember(5, IsRequired = true)]
    public int fight;
    [ProtoMember(6, IsRequired = true)]
    public List<PlayerWuJiangInfo> wuJiangs;
    [ProtoMember(7, IsRequired = true)]
    public int vipLevel;
    [ProtoMember(8, IsRequired = true)]
    public string armyName;

    /// <summary>
    /// Starts wuJiangs as an empty list so a new instance holds no null list.
    /// </summary>
    public PlayerBaseInfo()
    {
        wuJiangs = new List<PlayerWuJiangInfo>();
    }

    /// <summary>
    /// Replaces wuJiangs and armyName with the detail's values, sharing its list reference rather
    /// than copying; all other fields stay as they were.
    /// </summary>
    public void UpdatePlayerInfo(RankPlayerDetailResp detail)
    {
        wuJiangs = detail.wuJiangs;
        armyName = detail.armyName;
    }
}
