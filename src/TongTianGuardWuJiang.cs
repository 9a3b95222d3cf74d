/*
 * Protobuf record for one guard wuJiang of a floor: its name, star, level, breakLevel and a dead
 * flag.
 */
using ProtoBuf;

[ProtoContract]
public sealed class TongTianGuardWuJiang
{
    [ProtoMember(1, IsRequired = true)]
    public string wuJiangName;
    [ProtoMember(2, IsRequired = true)]
    public int star;
    [ProtoMember(3, IsRequired = true)]
    public int level;
    [ProtoMember(4, IsRequired = true)]
    public int breakLevel;
    [ProtoMember(5, IsRequired = true)]
    public bool isDead;

    /// <summary>
    /// Copies each field from sou; they are all a string or value types, so no mutable object ends
    /// up shared with the source.
    /// </summary>
    public void CopyFrom(TongTianGuardWuJiang sou)
    {
        this.wuJiangName = sou.wuJiangName;
        this.star = sou.star;
        this.level = sou.level;
        this.breakLevel = sou.breakLevel;
        this.isDead = sou.isDead;
    }
}
