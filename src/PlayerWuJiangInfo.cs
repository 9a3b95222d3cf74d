/*
 * Protobuf description of one wuJiang: name, weapon hand type and model names, stars, level, break
 * level and fight value; PVPOpponentWuJiangItem uses breakLevel to choose the name colour.
 */
using ProtoBuf;

[ProtoContract]
public sealed class PlayerWuJiangInfo
{
    [ProtoMember(1, IsRequired = true)]
    public string wuJiangName;
    [ProtoMember(2, IsRequired = true)]
    public int weaponHandType;
    [ProtoMember(3, IsRequired = true)]
    public string weaponModelName;
    [ProtoMember(4, IsRequired = true)]
    public string weaponAssistName;
    [ProtoMember(5, IsRequired = true)]
    public int star;
    [ProtoMember(6, IsRequired = true)]
    public int level;
    [ProtoMember(7, IsRequired = true)]
    public int breakLevel;
    [ProtoMember(8, IsRequired = true)]
    public int fight;
}
