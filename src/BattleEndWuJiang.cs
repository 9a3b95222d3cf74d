/*
 * Protobuf record of one hero's battle result: level and experience-rate before and after,
 * experience gained, star and break level, and kill counters. Every member is required. CopyFrom
 * overwrites an existing instance with another's values.
 */
using ProtoBuf;

[global::ProtoBuf.ProtoContract()]
public sealed class BattleEndWuJiang
{
    [global::ProtoBuf.ProtoMember(1, IsRequired = true)]
    public string name;
    [global::ProtoBuf.ProtoMember(2, IsRequired = true)]
    public int oldLevel;
    [global::ProtoBuf.ProtoMember(3, IsRequired = true)]
    public int newLevel;
    [global::ProtoBuf.ProtoMember(4, IsRequired = true)]
    public int expAdd;
    [global::ProtoBuf.ProtoMember(5, IsRequired = true)]
    public float oldExpRate;
    [global::ProtoBuf.ProtoMember(6, IsRequired = true)]
    public float newExpRate;

    [global::ProtoBuf.ProtoMember(7, IsRequired = true)]
    public int star;
    [global::ProtoBuf.ProtoMember(8, IsRequired = true)]
    public int breakLevel;
    [global::ProtoBuf.ProtoMember(9, IsRequired = true)]
    public int killNum;
    [global::ProtoBuf.ProtoMember(10, IsRequired = true)]
    public int addNum;
    [global::ProtoBuf.ProtoMember(11, IsRequired = true)]
    public int killLevel;

    /// <summary>
    /// Assigns all eleven members from sou one by one, so a new protobuf member must also be added
    /// here or copies will lose it. sou must not be null, or the first read throws
    /// NullReferenceException. name is a string, so both objects share the same immutable text.
    /// </summary>
    public void CopyFrom(BattleEndWuJiang sou)
    {
        this.name = sou.name;
        this.oldLevel = sou.oldLevel;
        this.newLevel = sou.newLevel;
        this.expAdd = sou.expAdd;
        this.oldExpRate = sou.oldExpRate;
        this.newExpRate = sou.newExpRate;

        this.star = sou.star;
        this.breakLevel = sou.breakLevel;

        this.killNum = sou.killNum;
        this.addNum = sou.addNum;
        this.killLevel = sou.killLevel;
    
    }
}
